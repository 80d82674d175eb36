// Stands in for the Android host: the AndroidX activity base class.
namespace AndroidX.Activity
{
	public class ComponentActivity : Android.App.Activity
	{
	}
}
