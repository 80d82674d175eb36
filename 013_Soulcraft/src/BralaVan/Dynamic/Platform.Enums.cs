/*
 * Int-backed option sets for platform type, device, build mode, quality, anti-aliasing and setting
 * modules. Every member has an explicit value, so an int that was stored earlier casts back to the
 * same member even if the declarations are reordered.
 */
namespace BralaVan.Dynamic
{
	public enum PlatformAntiAliasing : int
	{
		None = 0,
		AA2x = 2,
		AA4x = 4,
		AA8x = 8,
		AA16x = 16,
		AA32x = 32,
		/// <summary>
		/// 62 is 2|4|8|16|32, so a bitwise AND with it keeps only the sample-count bits. For
		/// example, AA4x|MSAA is 516, and 516 &amp; 62 gives 4.
		/// </summary>
		AALevel = 62,
		/// <summary>
		/// FSAA, MSAA and CSAA sit on single bits above every AALevel bit, so one of them can be
		/// OR-ed with a sample count without the two overlapping.
		/// </summary>
		FSAA = 256,
		MSAA = 512,
		CSAA = 1024,
	}

	public enum PlatformDevice : int
	{
		None = 0,
		WindowsXP = 1,
		WindowsVista = 2,
		Windows7 = 3,
		WindowsMetro = 4,
		WindowsPowerVREmulator = 5,
		WindowsTegraEmulator = 6,
		WindowsMaliEmulator = 7,
		WindowsQualcommEmulator = 8,
		LinuxUbuntu = 9,
		LinuxDebian = 10,
		LinuxGentoo = 11,
		LinuxFedora = 12,
		LinuxOpenSuse = 13,
		LinuxRedHat = 14,
		LinuxOther = 15,
		MacMacOSX_10_5_Leopard = 16,
		MacMacOSX_10_6_SnowLeopard = 17,
		MacMacOSX_10_7_Lion = 18,
		iOSiPhone2G = 19,
		iOSiPhone3G = 20,
		iOSiPhone3GS = 21,
		iOSiPhone4 = 22,
		iOSiPad = 23,
		AndroidLow = 24,
		AndroidHQ = 25,
		AndroidTegra = 26,
		AndroidPvr = 27,
		AndroidAti = 28,
		AndroidEtc = 29,
		AndroidPng = 30,
		WindowsPhone7 = 31,
		Xbox360 = 32,
		PlayStation3 = 33,
	}

	public enum PlatformMode : int
	{
		Debug = 0,
		Release = 1,
	}

	public enum PlatformQuality : int
	{
		Low = 0,
		Medium = 1,
		High = 2,
		Best = 3,
	}

	public enum PlatformType : int
	{
		Windows = 0,
		Linux = 1,
		Mac = 2,
		iOS = 3,
		Android = 4,
		WindowsPhone7 = 5,
		Xbox360 = 6,
		PlayStation3 = 7,
		Wii = 8,
	}

	public enum SettingItems : int
	{
		GraphicModule = 0,
		InputModule = 1,
		AudioModule = 2,
		VideoModule = 3,
		PhysicsModule = 4,
	}
}
