/*
 * Values index PlatformHelper's data array directly; Last, one past Amazon, sets that array's
 * length.
 */
namespace SoulcraftVersionInfo
{
	/// <summary>
	/// An enumerable for the platform this application/package is built for or running on.
	/// </summary>
	public enum Platform
	{
		Undefined = 0,
		Windows = 1,
		Android = 2,
		Metro = 5,
		iOS = 14,
		WP8 = 16,
		Amazon = 17,
		Last
	}
}
