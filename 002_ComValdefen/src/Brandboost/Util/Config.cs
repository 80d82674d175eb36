/*
 * Exposes a log level constant for the brandboost library; because it is a C# const, the value 6
 * is built into callers instead of being read from Java.
 */
using System;

namespace Com.Valdefen.Brandboost.Util {
	[global::Android.Runtime.Register ("com/valdefen/brandboost/util/Config")]
	public abstract class Config {
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.valdefen.brandboost.util']/class[@name='Config']/field[@name='LOGLEVEL']"
		[global::Android.Runtime.Register ("LOGLEVEL")]
		public const int Loglevel = 6;

		/// <summary>
		/// Internal, so no type outside this assembly can derive from Config.
		/// </summary>
		internal Config ()
		{
		}
	}

	/// <java-name>
	/// com/valdefen/brandboost/util/Config
	/// </java-name>
	[global::System.Obsolete ("Use the 'Config' type. This type will be removed in Mono for Android 5.0.")]
	public abstract class ConfigConsts : global::Com.Valdefen.Brandboost.Util.Config {
		private ConfigConsts ()
		{
		}

	}
}
