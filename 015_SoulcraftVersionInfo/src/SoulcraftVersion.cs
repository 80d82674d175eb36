using System;

namespace SoulcraftVersionInfo
{
	public class SoulcraftVersion
	{
		public static IAdFree AdFreeCheckerInstance { get; set; }

		public static bool IsAdFree
		{
			get
			{
				bool isAdFree = false;
#if !NO_ADS || DEVELOPMENT_BUILD
#else
				isAdFree = true;
#endif
				return isAdFree || (AdFreeCheckerInstance != null && AdFreeCheckerInstance.IsAdFree);
			}
		}
		
		public static Version CurrentVersion = new Version("1.0.0");
        public static int ProtocolVersion = 32;
    }
}
