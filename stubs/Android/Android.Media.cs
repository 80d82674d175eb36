// Stands in for the Android host: android.media; no sound is played here.
namespace Android.Media
{
	public enum Stream
	{
		Music = 3,
	}

	/// <summary>
	/// The device's volume controls, with the music stream at its full volume of 15 steps.
	/// </summary>
	public class AudioManager : Java.Lang.Object
	{
		private const int MaxVolume = 15;

		public int GetStreamVolume(Stream streamType) { return MaxVolume; }

		public int GetStreamMaxVolume(Stream streamType) { return MaxVolume; }
	}
}
