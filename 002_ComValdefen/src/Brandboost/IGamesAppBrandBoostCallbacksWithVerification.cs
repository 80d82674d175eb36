using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='GamesAppBrandBoostCallbacksWithVerification']"
	[Register ("com/valdefen/brandboost/GamesAppBrandBoostCallbacksWithVerification", "", "Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerificationInvoker")]
	public partial interface IGamesAppBrandBoostCallbacksWithVerification : IJavaObject, IBrandBoostCallbacksWithVerification {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='GamesAppBrandBoostCallbacksWithVerification']/method[@name='appInstall' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("appInstall", "(Ljava/lang/String;)V", "GetAppInstall_Ljava_lang_String_Handler:Com.Valdefen.Brandboost.IGamesAppBrandBoostCallbacksWithVerificationInvoker, BrandBoostBinding")]
		void AppInstall (string p0);

	}
}
