using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacks']"
	[Register ("com/valdefen/brandboost/BrandBoostCallbacks", "", "Com.Valdefen.Brandboost.IBrandBoostCallbacksInvoker")]
	public partial interface IBrandBoostCallbacks : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacks']/method[@name='onBrandBoostCampaignReady' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onBrandBoostCampaignReady", "(Ljava/lang/String;)Z", "GetOnBrandBoostCampaignReady_Ljava_lang_String_Handler:Com.Valdefen.Brandboost.IBrandBoostCallbacksInvoker, BrandBoostBinding")]
		bool OnBrandBoostCampaignReady (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacks']/method[@name='onBrandBoostClosed' and count(parameter)=1 and parameter[1][@type='com.valdefen.brandboost.BrandBoostCallbacks.ClosedReason']]"
		[Register ("onBrandBoostClosed", "(Lcom/valdefen/brandboost/BrandBoostCallbacks$ClosedReason;)V", "GetOnBrandBoostClosed_Lcom_valdefen_brandboost_BrandBoostCallbacks_ClosedReason_Handler:Com.Valdefen.Brandboost.IBrandBoostCallbacksInvoker, BrandBoostBinding")]
		void OnBrandBoostClosed (BrandBoostCallbacksClosedReason p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacks']/method[@name='onBrandBoostHoverTapped' and count(parameter)=0]"
		[Register ("onBrandBoostHoverTapped", "()V", "GetOnBrandBoostHoverTappedHandler:Com.Valdefen.Brandboost.IBrandBoostCallbacksInvoker, BrandBoostBinding")]
		void OnBrandBoostHoverTapped ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostCallbacks']/method[@name='onBrandBoostItemReady' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("onBrandBoostItemReady", "(Ljava/lang/String;)V", "GetOnBrandBoostItemReady_Ljava_lang_String_Handler:Com.Valdefen.Brandboost.IBrandBoostCallbacksInvoker, BrandBoostBinding")]
		void OnBrandBoostItemReady (string p0);

	}
}
