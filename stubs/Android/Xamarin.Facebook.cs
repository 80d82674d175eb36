// Stands in for the Android host: the Facebook session type the game names; no Facebook sign-in is reachable here.
namespace Xamarin.Facebook
{
	public class Session : Java.Lang.Object
	{
	}
}
