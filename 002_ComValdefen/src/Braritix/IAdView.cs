using System;
using Android.Runtime;
using Android.Views;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']"
	[Register ("com/valdefen/braritix/AdView", "", "Com.Valdefen.Braritix.IAdViewInvoker")]
	public partial interface IAdView : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getAdHeight' and count(parameter)=0]"
		int AdHeight {
			// Java int maps to 32-bit int; JNI signature "()I" must match the Java getter.
			[Register ("getAdHeight", "()I", "GetGetAdHeightHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getAdWidth' and count(parameter)=0]"
		int AdWidth {
			[Register ("getAdWidth", "()I", "GetGetAdWidthHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getAutoRequest' and count(parameter)=0]"
		bool AutoRequest {
			// Getter and setter bind to separate Java methods, so each needs its own Register
			// entry with its own signature.
			[Register ("getAutoRequest", "()Z", "GetGetAutoRequestHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
			[Register ("setAutoRequest", "(Z)V", "GetSetAutoRequest_ZHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getPlacementID' and count(parameter)=0]"
		string PlacementID {
			[Register ("getPlacementID", "()Ljava/lang/String;", "GetGetPlacementIDHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getRetryInterval' and count(parameter)=0]"
		long RetryInterval {
			// Java long ("J") maps to a 64-bit C# long; changing the type here breaks the JNI
			// signature match.
			[Register ("getRetryInterval", "()J", "GetGetRetryIntervalHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
			[Register ("setRetryInterval", "(J)V", "GetSetRetryInterval_JHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getState' and count(parameter)=0]"
		string State {
			// Returned as a Java string converted to a managed string; a Java null comes back as
			// null.
			[Register ("getState", "()Ljava/lang/String;", "GetGetStateHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='getView' and count(parameter)=0]"
		Android.Views.View View {
			// The returned Android view is what gets placed in the layout; it comes from the Java
			// side and is not created here.
			[Register ("getView", "()Landroid/view/View;", "GetGetViewHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='onPause' and count(parameter)=0]"
		[Register ("onPause", "()V", "GetOnPauseHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")]
		void OnPause ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='onResume' and count(parameter)=0]"
		[Register ("onResume", "()V", "GetOnResumeHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")]
		void OnResume ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='requestAd' and count(parameter)=0]"
		[Register ("requestAd", "()V", "GetRequestAdHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")]
		void RequestAd ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdView']/method[@name='shutdown' and count(parameter)=0]"
		[Register ("shutdown", "()V", "GetShutdownHandler:Com.Valdefen.Braritix.IAdViewInvoker, BrandBoostBinding")]
		void Shutdown ();

	}
}
