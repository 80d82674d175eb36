/*
 * Carries per-platform build and store settings: package name, store key, expansion versions and
 * sizes, version code, and paid or gold-card flags. Setters are internal, so code outside this
 * assembly can only read them; PlatformHelper fills them in.
 */
namespace SoulcraftVersionInfo
{
	public class PlatformData
	{
		public Platform Platform
		{
			get;
			internal set;
		}

		/// <summary>
		/// Can differ from Platform: the WP8 entry reports Metro here.
		/// </summary>
		public Platform MainPlatform
		{
			get;
			internal set;
		}

		public bool IsPaid
		{
			get;
			internal set;
		}

		public bool HasInclusiveGoldCard
		{
			get;
			internal set;
		}

		public int PaidInclusiveGoldPackageIndex
		{
			get;
			internal set;
		}

		public string PaidInclusiveGoldTableName
		{
			get;
			internal set;
		}

		public string PackageName
		{
			get;
			internal set;
		}
		
		public string StorePublicKey
		{
			get;
			internal set;
		}

		public string ExpansionMainVersion
		{
			get;
			internal set;
		}

		public string ExpansionPatchVersion
		{
			get;
			internal set;
		}

		public long ExpansionMainFileSizeBytes
		{
			get;
			internal set;
		}

		public long ExpansionPatchFileSizeBytes
		{
			get;
			internal set;
		}

		public string VersionCode
		{
			get;
			internal set;
		}
		
		/// <summary>
		/// Strings start empty rather than null, so a property an initializer leaves out can be
		/// read without a null check.
		/// </summary>
		public PlatformData()
		{
			this.PaidInclusiveGoldTableName = "";
			this.PackageName = "";
			this.StorePublicKey = "";
			this.ExpansionMainVersion = "";
			this.ExpansionPatchVersion = "";
			this.VersionCode = "";
		}
	}
}
