using System;

namespace Delta.Utilities.Helpers
{
	//! This class provides helper methods for the default Version class
	public static class VersionHelper
	{
		//! This method converts a Version (Major, Minor, Build, Revision) to an integer so it can be compared to other versions
		public static int ToInt(this Version version)
		{
			return Math.Max(0, version.Major) * 1000000 +
				 Math.Max(0, version.Minor) * 10000 +
				 Math.Max(0, version.Build) * 100 +
				 Math.Max(0, version.Revision);
		}

		public static int ToShortInt(this Version version)
		{
			// Example: 1.2.3 gives 123.
			return Math.Max(0, version.Major) * 100 +
				Math.Max(0, version.Minor) * 10 +
				Math.Max(0, version.Build);
		}
	}
}
