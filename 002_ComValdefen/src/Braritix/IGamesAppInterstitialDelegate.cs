using System;
using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']"
	[Register ("com/valdefen/braritix/GamesAppInterstitialDelegate", "", "Com.Valdefen.Braritix.IGamesAppInterstitialDelegateInvoker")]
	public partial interface IGamesAppInterstitialDelegate : IJavaObject, IInterstitialDelegate {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='GamesAppInterstitialDelegate']/method[@name='appInstall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("appInstall", "(Ljava/lang/String;)V", "GetAppInstall_Ljava_lang_String_Handler:Com.Valdefen.Braritix.IGamesAppInterstitialDelegateInvoker, BrandBoostBinding")]
		void AppInstall (string p0);

	}
}
