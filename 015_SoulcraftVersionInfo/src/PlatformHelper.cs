/*
 * Builds one PlatformData record per supported platform in the static constructor and hands them
 * out by Platform value. The records sit in an array indexed by the enum's integer value. That
 * array is filled before the current platform is chosen. The current entry is looked up once, and
 * the parameterless GetPlatform returns it for the rest of the run.
 */
namespace SoulcraftVersionInfo
{
	public static class PlatformHelper
	{
		/// <summary>
		/// Set once by the static constructor to the entry for DetermineCurrentPlatform's result.
		/// </summary>
		private static PlatformData currentPlatformData;
		private static PlatformData[] platformDatas;

		/// <summary>
		/// Always reports Android, so the current entry is always the Android record whatever the
		/// device.
		/// </summary>
		private static Platform DetermineCurrentPlatform()
		{
			return Platform.Android;
		}
    
		private static void CreatePlatformDatas()
		{
			// Length is (int)Platform.Last = 18, so indexes 0 to 17 are valid. Slots for values
			// with no enum member, such as 3, 4 or 15, stay null.
			platformDatas = new PlatformData[(int)Platform.Last];
			platformDatas[(int)Platform.Undefined] = new PlatformData()
			{
				Platform = Platform.Undefined,
				MainPlatform = Platform.Undefined,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "undefinedpackage",
				StorePublicKey = "",
				ExpansionMainVersion = "",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 0,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = ""
			};
    	
		
			// Only the Android and Amazon entries carry expansion versions, file sizes and version
			// codes. The other entries leave these empty or 0.
			platformDatas[(int)Platform.Android] = new PlatformData()
			{
				Platform = Platform.Android,
				MainPlatform = Platform.Android,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "de.welvofen.soulcraft2",
				StorePublicKey = "YOUR_STORE_LICENSE_PUBLIC_KEY",
				ExpansionMainVersion = "5",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 168656010,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = "5"
			};

			platformDatas[(int)Platform.Amazon] = new PlatformData()
			{
				Platform = Platform.Amazon,
				MainPlatform = Platform.Amazon,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "de.welvofen.soulcraftkindle",
				StorePublicKey = "",
				ExpansionMainVersion = "207200043",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 225459898,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = "207200043"
			};
			
			platformDatas[(int)Platform.iOS] = new PlatformData()
			{
				Platform = Platform.iOS,
				MainPlatform = Platform.iOS,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "de.welvofen.soulcraftfree",
				StorePublicKey = "",
				ExpansionMainVersion = "",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 0,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = ""
			};
			
			platformDatas[(int)Platform.Metro] = new PlatformData()
			{
				Platform = Platform.Metro,
				MainPlatform = Platform.Metro,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "WelvoFenGmbH.SoulCraft",
				StorePublicKey = "",
				ExpansionMainVersion = "",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 0,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = ""
			};
			
			// WP8 takes Metro as its MainPlatform while keeping its own Platform value.
			platformDatas[(int)Platform.WP8] = new PlatformData()
			{
				Platform = Platform.WP8,
				MainPlatform = Platform.Metro,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "TODO-CHANGE-AFTER-SOMETHING-FOUND",
				StorePublicKey = "",
				ExpansionMainVersion = "",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 0,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = ""
			};

			platformDatas[(int)Platform.Windows] = new PlatformData()
			{
				Platform = Platform.Windows,
				MainPlatform = Platform.Windows,
				IsPaid = false,
				HasInclusiveGoldCard = false,
				PaidInclusiveGoldPackageIndex = 0,
				PaidInclusiveGoldTableName = "",
				PackageName = "Soulcraft.exe",
				StorePublicKey = "",
				ExpansionMainVersion = "",
				ExpansionPatchVersion = "",
				ExpansionMainFileSizeBytes = 0,
				ExpansionPatchFileSizeBytes = 0,
				VersionCode = ""
			};
		}
    
    	static PlatformHelper()
		{
			CreatePlatformDatas();
			// Must run after CreatePlatformDatas, since indexing the array before it exists would
			// throw.
			currentPlatformData = platformDatas[(int)DetermineCurrentPlatform()];
		}
    	
    	/// <summary>
    	/// Returns the same instance on every call. Its internal setters keep outside callers from
    	/// changing it.
    	/// </summary>
    	public static PlatformData GetPlatform()
		{
			return currentPlatformData;
		}
	    	
    	
    	/// <summary>
    	/// Returns the stored record for the value, or null for an unassigned slot such as
    	/// (Platform)3. Casts outside 0 to 17, including Platform.Last itself, throw
    	/// IndexOutOfRangeException.
    	/// </summary>
    	public static PlatformData GetPlatform(Platform platform)
		{
			return platformDatas[(int)platform];
		}
	}
}
