/*
 * Builds a fixed table of per-store build settings, one PlatformData per Platform value, and picks
 * the entry this build runs as. The static constructor fills the array through CreatePlatformDatas
 * and then indexes it with DetermineCurrentPlatform, so both lookups are ready before any caller
 * reaches GetPlatform. Each entry ties a store variant to its MainPlatform family and marks paid
 * variants and their included gold package. It also carries the package name, store key, expansion
 * file versions and sizes, and version code. Entries get their values only inside this assembly,
 * since every PlatformData setter is internal.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Delta.Utilities.Datatypes;
using WelveVio.Geometry;

namespace SoulcraftVersionInfo
{
    /// <summary>
    /// Holds all entries statically; callers never construct it, and every lookup goes through the
    /// two GetPlatform overloads.
    /// </summary>
    public static class PlatformHelper
    {
        /// <summary>
        /// Entry for the running build, set once in the static constructor; every GetPlatform()
        /// call returns this same instance.
        /// </summary>
        private static PlatformData currentPlatformData;
        /// <summary>
        /// Indexed by the integer value of Platform, so each entry must be stored at the slot of
        /// its own enum value; a slot that is never assigned stays null.
        /// </summary>
        private static PlatformData[] platformDatas;
        
        /// <summary>
        /// Order matters: the array must exist before it is indexed for the current entry,
        /// otherwise the second step throws and every later use of the class fails with
        /// TypeInitializationException.
        /// </summary>
        static PlatformHelper()
        {
            CreatePlatformDatas();
            currentPlatformData = platformDatas[(int)DetermineCurrentPlatform()];
        }
        
        /// <summary>
        /// Returns a constant, so the current entry is always the Android one whatever the device;
        /// selecting another entry means changing this return value.
        /// </summary>
        private static Platform DetermineCurrentPlatform()
        {
            return Platform.Android;
        }
        
        /// <summary>
        /// Replaces the whole table on each call; here it is called only from the static
        /// constructor.
        /// </summary>
        private static void CreatePlatformDatas()
        {
            // Fixed at 19 slots: a Platform whose integer value is 19 or more throws
            // IndexOutOfRangeException when stored or looked up, and the 18 assignments below
            // leave at least one slot null.
            platformDatas = new PlatformData[19];
            // Fallback entry whose strings are empty and sizes zero, apart from PackageName.
            platformDatas[(int)Platform.Undefined] = new PlatformData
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
            // Free entry in the Android family with a main expansion file and no patch, so
            // ExpansionPatchVersion is empty and its size is 0.
            platformDatas[(int)Platform.AndroidLava] = new PlatformData //android.lava - 11
            {
                Platform = Platform.AndroidLava,
                MainPlatform = Platform.Android,
                IsPaid = false,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 0,
                PaidInclusiveGoldTableName = "",
                PackageName = "de.welvofen.soulcraft",
                StorePublicKey = "STORE-PUBLIC-KEY-DEFAULT",
                ExpansionMainVersion = "207200039",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 229181533,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = "207200041"
            };
            // Paid entries set IsPaid and HasInclusiveGoldCard together with package index 1 and a
            // named gold table, while free entries use index 0 and an empty table name.
            platformDatas[(int)Platform.AndroidTHDPaid] = new PlatformData //android.thd.paid - 13
            {
                Platform = Platform.AndroidTHDPaid,
                MainPlatform = Platform.Android,
                IsPaid = true,
                HasInclusiveGoldCard = true,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "paidgoldandroidthd",
                PackageName = "de.welvofen.soulcraftpaid",
                StorePublicKey = "FILL-ME",
                ExpansionMainVersion = "207200039",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 229181533,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = "207200041"
            };
            // Ships a patch expansion file as well as the main one: 139408958 bytes of main plus
            // 9640238 bytes of patch, and VersionCode equals ExpansionPatchVersion.
            platformDatas[(int)Platform.AndroidTHD] = new PlatformData //android.thd - 3
            {
                Platform = Platform.AndroidTHD,
                MainPlatform = Platform.Android,
                IsPaid = false,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 0,
                PaidInclusiveGoldTableName = "",
                PackageName = "de.welvofen.soulcraft",
                StorePublicKey = "STORE-PUBLIC-KEY-DEFAULT",
                ExpansionMainVersion = "207200114",
                ExpansionPatchVersion = "207200119",
                ExpansionMainFileSizeBytes = 139408958,
                ExpansionPatchFileSizeBytes = 9640238,
                VersionCode = "207200119"
            };
            // Has an empty StorePublicKey, and its main expansion version and VersionCode share
            // one value.
            platformDatas[(int)Platform.AndroidWT] = new PlatformData //android.wt - 7
            {
                Platform = Platform.AndroidWT,
                MainPlatform = Platform.Android,
                IsPaid = false,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 0,
                PaidInclusiveGoldTableName = "",
                PackageName = "de.welvofen.soulcraftWT",
                StorePublicKey = "",
                ExpansionMainVersion = "207200043",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 177580487,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = "207200043"
            };
            // Differs from the preceding entry only in PackageName; every other field, Platform
            // included, is the same.
            platformDatas[(int)Platform.AndroidWTA] = new PlatformData //android.wt.amazon - 18
            {
                Platform = Platform.AndroidWT,
                MainPlatform = Platform.Android,
                IsPaid = false,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 0,
                PaidInclusiveGoldTableName = "",
                PackageName = "de.welvofen.soulcraftWTA",
                StorePublicKey = "",
                ExpansionMainVersion = "207200043",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 177580487,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = "207200043"
            };
            // Paid entry with its own package, store key and gold table; its version strings match
            // the entries above, but its main expansion size differs from theirs.
            platformDatas[(int)Platform.AndroidSony] = new PlatformData //android.sony - 9
            {
                Platform = Platform.AndroidSony,
                MainPlatform = Platform.Android,
                IsPaid = true,
                HasInclusiveGoldCard = true,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "paidgoldandroidsony",
                PackageName = "de.welvofen.soulcraftsonynew",
                StorePublicKey = "STORE-PUBLIC-KEY-SONY",
                ExpansionMainVersion = "207200039",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 225425774,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = "207200041"
            };
            // Paid counterpart in the Android family, with the same expansion size as the
            // preceding entry but its own package, key and gold table.
            platformDatas[(int)Platform.AndroidPaid] = new PlatformData //android.paid - 12
            {
                Platform = Platform.AndroidPaid,
                MainPlatform = Platform.Android,
                IsPaid = true,
                HasInclusiveGoldCard = true,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "paidgoldandroid",
                PackageName = "de.welvofen.soulcraftdefaultpaid",
                StorePublicKey = "STORE-PUBLIC-KEY-PAID",
                ExpansionMainVersion = "207200039",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 225425774,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = "207200041"
            };
            // Head of the Android family and the entry the static constructor selects as current;
            // it carries a patch: 173350934 bytes of main plus 18030989 bytes of patch, with
            // VersionCode equal to the patch version.
            platformDatas[(int)Platform.Android] = new PlatformData //android - 2
            {
                Platform = Platform.Android,
                MainPlatform = Platform.Android,
                IsPaid = false,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 0,
                PaidInclusiveGoldTableName = "",
                PackageName = "de.welvofen.soulcraftdefault",
                StorePublicKey = "STORE-PUBLIC-KEY-DEFAULT",
                ExpansionMainVersion = "207200099",
                ExpansionPatchVersion = "207200105",
                ExpansionMainFileSizeBytes = 173350934,
                ExpansionPatchFileSizeBytes = 18030989,
                VersionCode = "207200105"
            };
            // Forms its own family: MainPlatform points to itself rather than to Android, and
            // StorePublicKey is empty.
            platformDatas[(int)Platform.Amazon] = new PlatformData //amazon - 17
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
            // Paid, yet without an included gold card: IsPaid is true and the package index is 1,
            // while HasInclusiveGoldCard is false and the table name is empty; all expansion and
            // version fields are empty or zero.
            platformDatas[(int)Platform.iOSPaid] = new PlatformData //ios.paid - 4
            {
                Platform = Platform.iOSPaid,
                MainPlatform = Platform.iOS,
                IsPaid = true,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "",
                PackageName = "de.welvofen.SoulCraft",
                StorePublicKey = "",
                ExpansionMainVersion = "",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 0,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = ""
            };
            // Head of the iOS family, with MainPlatform pointing to itself and no store or
            // expansion data.
            platformDatas[(int)Platform.iOS] = new PlatformData //ios - 14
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
            // Paid entry of the Metro family with an included gold card and its own gold table.
            platformDatas[(int)Platform.MetroHP] = new PlatformData //metro.hp - 8
            {
                Platform = Platform.MetroHP,
                MainPlatform = Platform.Metro,
                IsPaid = true,
                HasInclusiveGoldCard = true,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "paidgoldmetrohp",
                PackageName = "PUBLISHER-ID.SoulCraftHP-ActionRPG",
                StorePublicKey = "",
                ExpansionMainVersion = "",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 0,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = ""
            };
            // Same paid pattern as the preceding entry, with a different gold table and package
            // name.
            platformDatas[(int)Platform.MetroPaid] = new PlatformData //metro.paid - 15
            {
                Platform = Platform.MetroPaid,
                MainPlatform = Platform.Metro,
                IsPaid = true,
                HasInclusiveGoldCard = true,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "paidgoldmetro",
                PackageName = "TODO-CHANGE-AFTER-CREATED",
                StorePublicKey = "",
                ExpansionMainVersion = "",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 0,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = ""
            };
            // Head of the Metro family; the two WP8 entries below also name Metro as their
            // MainPlatform.
            platformDatas[(int)Platform.Metro] = new PlatformData //metro - 5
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
            // Follows the same paid-without-gold-card pattern as the iOS paid entry: index 1,
            // HasInclusiveGoldCard false, empty table name.
            platformDatas[(int)Platform.WP8Paid] = new PlatformData //wp8.paid - 10
            {
                Platform = Platform.WP8Paid,
                MainPlatform = Platform.Metro,
                IsPaid = true,
                HasInclusiveGoldCard = false,
                PaidInclusiveGoldPackageIndex = 1,
                PaidInclusiveGoldTableName = "",
                PackageName = "TODO-CHANGE-AFTER-SOMETHING-FOUND",
                StorePublicKey = "",
                ExpansionMainVersion = "",
                ExpansionPatchVersion = "",
                ExpansionMainFileSizeBytes = 0,
                ExpansionPatchFileSizeBytes = 0,
                VersionCode = ""
            };
            platformDatas[(int)Platform.WP8] = new PlatformData //wp8 - 16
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
            // Desktop entry: PackageName holds an executable file name rather than a dotted
            // package id, and no store or expansion data is set.
            platformDatas[(int)Platform.Windows] = new PlatformData //windows - 1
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
        
        /// <summary>
        /// Returns the entry chosen at type initialization; no lookup happens per call.
        /// </summary>
        public static PlatformData GetPlatform()
        {
            return currentPlatformData;
        }
        
        /// <summary>
        /// Direct array lookup with no range check: a value whose slot was never assigned returns
        /// null, and a value below 0 or above 18 throws IndexOutOfRangeException.
        /// </summary>
        public static PlatformData GetPlatform(Platform platform)
        {
            return platformDatas[(int)platform];
        }
    }
    
    /// <summary>
    /// Read-only outside the assembly because every setter is internal.
    /// </summary>
    public class PlatformData
    {
        public Platform Platform { get; internal set; }
        /// <summary>
        /// Family head used to group store variants; family heads point to themselves.
        /// </summary>
        public Platform MainPlatform { get; internal set; }
        public bool IsPaid { get; internal set; }
        public bool HasInclusiveGoldCard { get; internal set; }
        /// <summary>
        /// 1 for every paid entry in the table and 0 for every free one.
        /// </summary>
        public int PaidInclusiveGoldPackageIndex { get; internal set; }
        public string PaidInclusiveGoldTableName { get; internal set; }
        public string PackageName { get; internal set; }
        public string StorePublicKey { get; internal set; }
        /// <summary>
        /// Kept as strings; an empty value means there is no expansion file of that kind, and in
        /// every entry it goes with a size of 0.
        /// </summary>
        public string ExpansionMainVersion { get; internal set; }
        public string ExpansionPatchVersion { get; internal set; }
        /// <summary>
        /// Declared as long because it holds a byte count of a whole expansion file, for example
        /// 229181533.
        /// </summary>
        public long ExpansionMainFileSizeBytes { get; internal set; }
        public long ExpansionPatchFileSizeBytes { get; internal set; }
        public string VersionCode { get; internal set; }
        
        /// <summary>
        /// Sets every string property to empty so that an entry which omits one never exposes null;
        /// the bools, ints and longs already default to false and 0.
        /// </summary>
        public PlatformData()
        {
            PaidInclusiveGoldTableName = "";
            PackageName = "";
            StorePublicKey = "";
            ExpansionMainVersion = "";
            ExpansionPatchVersion = "";
            VersionCode = "";
        }
    }
}
