// Stands in for the Android host: android.database as the Play Games binding names it.
namespace Android.Database
{
	public sealed class CharArrayBuffer : Java.Lang.Object
	{
	}
}
