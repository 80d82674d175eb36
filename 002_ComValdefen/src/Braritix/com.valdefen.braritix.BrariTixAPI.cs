/*
 * Binds the Java class BrariTixAPI to an abstract C# type that only this assembly can construct,
 * and adds an obsolete subtype whose private constructor prevents any instance.
 */
using System;
using Android.Runtime;

namespace Com.Valdefen.Braritix
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.valdefen.braritix']/class[@name='BrariTixAPI']"
	[global::Android.Runtime.Register ("com/valdefen/braritix/BrariTixAPI")]
	public abstract partial class BrariTixAPI {

		internal BrariTixAPI ()
		{
		}
	}

	[global::System.Obsolete ("Use the 'BrariTixAPI' type. This type will be removed in Mono for Android 5.0.")]
	public abstract partial class BrariTixAPIConsts : BrariTixAPI {

		private BrariTixAPIConsts ()
		{
		}
	}
}
