using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games
{
	/// <summary>
	/// A player of Play Games, as the other interfaces hand it on.
	/// </summary>
	[Register ("com/google/android/gms/games/Player", DoNotGenerateAcw=true)]
	public interface IPlayer : IJavaObject, IJavaPeerable
	{
	}
}
