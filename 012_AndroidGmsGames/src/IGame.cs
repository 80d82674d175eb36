using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games
{
	/// <summary>
	/// A game of Play Games, as snapshot metadata names it.
	/// </summary>
	[Register ("com/google/android/gms/games/Game", DoNotGenerateAcw=true)]
	public interface IGame : IJavaObject, IJavaPeerable
	{
	}
}
