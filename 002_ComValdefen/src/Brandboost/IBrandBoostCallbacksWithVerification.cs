using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacksWithVerification']"
	[Register ("com/valdefen/brandboost/BrandBoostCallbacksWithVerification", "", "Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerificationInvoker")]
	public partial interface IBrandBoostCallbacksWithVerification : IJavaObject, IBrandBoostCallbacks {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacksWithVerification']/method[@name='verifyVexCode' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("verifyVexCode", "(Ljava/lang/String;)V", "GetVerifyVexCode_Ljava_lang_String_Handler:Com.Valdefen.Brandboost.IBrandBoostCallbacksWithVerificationInvoker, BrandBoostBinding")]
		void VerifyVexCode (string p0);

	}
}
