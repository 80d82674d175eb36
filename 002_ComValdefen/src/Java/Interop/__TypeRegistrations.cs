/*
 * Maps Java classes in two packages to managed binding types: RegisterPackages hands TypeManager
 * each package prefix with a lookup delegate, and each delegate resolves a class name through its
 * own table of javaName:ManagedName strings.
 */
namespace Java.Interop {

	internal class __TypeRegistrations {
		static string[] package_com_valdefen_brandboost_mappings;
		static string[] package_com_valdefen_braritix_mappings;
		public static void RegisterPackages ()
		{
			// The two arrays pair by index, so the first prefix uses the first delegate;
			// reordering one array alone would mismatch packages.
			TypeManager.RegisterPackages (
					new string[]{ "com/valdefen/brandboost", "com/valdefen/braritix"},
					new  System.Converter <string,System.Type> [] {
						new  System.Converter <string,System.Type> (lookup_com_valdefen_brandboost_package), new  System.Converter <string,System.Type> (lookup_com_valdefen_braritix_package)});
		}

		static System.Type Lookup (string[] mappings, string javaType)
		{
			string t = TypeManager.LookupTypeMapping (mappings, javaType);
			// A class absent from the table yields null, leaving no managed type.
			if (t == null) {
				return null;
			}
			return System.Type.GetType (t);
		}

		static System.Type lookup_com_valdefen_brandboost_package (string klass)
		{
			// The table is built on the first lookup and reused afterwards.
			if (package_com_valdefen_brandboost_mappings == null)
				package_com_valdefen_brandboost_mappings = new string[]{ 
						"com/valdefen/brandboost/BrandBoostAPI$Position:Com.Valdefen.Brandboost.BrandBoostAPIPosition", 
						"com/valdefen/brandboost/BrandBoostCallbacks$ClosedReason:Com.Valdefen.Brandboost.BrandBoostCallbacksClosedReason"};
			return Lookup (package_com_valdefen_brandboost_mappings, klass);
		}

		static System.Type lookup_com_valdefen_braritix_package (string klass)
		{
			if (package_com_valdefen_braritix_mappings == null)
				package_com_valdefen_braritix_mappings = new string[]{ 
						"com/valdefen/braritix/BrariTixAPI$AdSizes:Com.Valdefen.Braritix.BrariTixAPIAdSizes"};
			return Lookup (package_com_valdefen_braritix_mappings, klass);
		}
	}
}
