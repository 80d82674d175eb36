using Android.Content;
using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']"
	[Register ("com/valdefen/braritix/Interstitial", "", "Com.Valdefen.Braritix.IInterstitialInvoker")]
	public partial interface IInterstitial : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getActivity' and count(parameter)=0]"
		Android.Content.Context Activity {
			// Typed as Context, not Activity, matching the Java signature; the BrariTixAPI Activity
			// property is typed as Activity instead.
			[Register ("getActivity", "()Landroid/content/Context;", "GetGetActivityHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")] get;
			[Register ("setActivity", "(Landroid/content/Context;)V", "GetSetActivity_Landroid_content_Context_Handler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getAutoLaunch' and count(parameter)=0]"
		bool AutoLaunch {
			// Getter and setter map to distinct Java methods; both signatures must stay aligned
			// with the Java class.
			[Register ("getAutoLaunch", "()Z", "GetGetAutoLaunchHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")] get;
			[Register ("setAutoLaunch", "(Z)V", "GetSetAutoLaunch_ZHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='getPlayFromUrl' and count(parameter)=0]"
		bool PlayFromUrl {
			// The "Z" in the signature is a Java boolean, marshalled as a C# bool.
			[Register ("getPlayFromUrl", "()Z", "GetGetPlayFromUrlHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")] get;
			[Register ("setPlayFromUrl", "(Z)V", "GetSetPlayFromUrl_ZHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='launch' and count(parameter)=0]"
		[Register ("launch", "()V", "GetLaunchHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")]
		void Launch ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='setDelegate' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.InterstitialDelegate']]"
		[Register ("setDelegate", "(Lcom/valdefen/braritix/InterstitialDelegate;)V", "GetSetDelegate_Lcom_valdefen_braritix_InterstitialDelegate_Handler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")]
		void SetDelegate (IInterstitialDelegate p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='Interstitial']/method[@name='shutdown' and count(parameter)=0]"
		[Register ("shutdown", "()V", "GetShutdownHandler:Com.Valdefen.Braritix.IInterstitialInvoker, BrandBoostBinding")]
		void Shutdown ();

	}
}
