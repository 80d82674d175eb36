using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Delta.Platforms.MonoDroid;

// Warning: Don't move this class or update the namespace!
// This code is used by the build server to be able to run a program without a main method...

namespace Soulcraft
{
    ///<summary>
    ///   The (android) start-up Activity.
    ///</summary>
    [Activity(MainLauncher = true, Theme = "@android:style/Theme.NoTitleBar", ScreenOrientation = ScreenOrientation.SensorLandscape,
              ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleInstance)]
    public class AndroidLauncher : MonoDroidMainStarter
    {
        /// <summary>
        /// The build server depends on this class name and namespace, so neither may change;
        /// startup runs through the game's own Main with the arguments the process was started
        /// with.
        /// </summary>
        public override void StartMainMethod()
        {
            Program.Main(System.Environment.GetCommandLineArgs().Skip(1).ToArray());
        }
    }
}
