using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']"
	[Register ("com/valdefen/braritix/AdViewDelegate", "", "Com.Valdefen.Braritix.IAdViewDelegateInvoker")]
	public partial interface IAdViewDelegate : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adDidCollapse' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adDidCollapse", "(Lcom/valdefen/braritix/AdView;)V", "GetAdDidCollapse_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdDidCollapse (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adDidDisplay' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adDidDisplay", "(Lcom/valdefen/braritix/AdView;)V", "GetAdDidDisplay_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdDidDisplay (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adDidExpand' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adDidExpand", "(Lcom/valdefen/braritix/AdView;)V", "GetAdDidExpand_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdDidExpand (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adDidHide' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adDidHide", "(Lcom/valdefen/braritix/AdView;)V", "GetAdDidHide_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdDidHide (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adNotAvailable' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adNotAvailable", "(Lcom/valdefen/braritix/AdView;)V", "GetAdNotAvailable_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdNotAvailable (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adRequestDidFail' and count(parameter)=2 and parameter[1][@type='com.valdefen.braritix.AdView'] and parameter[2][@type='java.lang.Throwable']]"
		[Register ("adRequestDidFail", "(Lcom/valdefen/braritix/AdView;Ljava/lang/Throwable;)V", "GetAdRequestDidFail_Lcom_valdefen_braritix_AdView_Ljava_lang_Throwable_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdRequestDidFail (IAdView p0, Java.Lang.Throwable p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adRequestDidSucceed' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adRequestDidSucceed", "(Lcom/valdefen/braritix/AdView;)V", "GetAdRequestDidSucceed_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdRequestDidSucceed (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adRequestWillBegin' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adRequestWillBegin", "(Lcom/valdefen/braritix/AdView;)V", "GetAdRequestWillBegin_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdRequestWillBegin (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adWillCollapse' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adWillCollapse", "(Lcom/valdefen/braritix/AdView;)V", "GetAdWillCollapse_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdWillCollapse (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adWillDisplay' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adWillDisplay", "(Lcom/valdefen/braritix/AdView;)V", "GetAdWillDisplay_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdWillDisplay (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adWillExpand' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adWillExpand", "(Lcom/valdefen/braritix/AdView;)V", "GetAdWillExpand_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdWillExpand (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='adWillHide' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("adWillHide", "(Lcom/valdefen/braritix/AdView;)V", "GetAdWillHide_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void AdWillHide (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='browserDidHide' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("browserDidHide", "(Lcom/valdefen/braritix/AdView;)V", "GetBrowserDidHide_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void BrowserDidHide (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='AdViewDelegate']/method[@name='browserWillDisplay' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("browserWillDisplay", "(Lcom/valdefen/braritix/AdView;)V", "GetBrowserWillDisplay_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IAdViewDelegateInvoker, BrandBoostBinding")]
		void BrowserWillDisplay (IAdView p0);

	}
}
