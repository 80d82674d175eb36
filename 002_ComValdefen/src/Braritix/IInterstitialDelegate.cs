using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']"
	[Register ("com/valdefen/braritix/InterstitialDelegate", "", "Com.Valdefen.Braritix.IInterstitialDelegateInvoker")]
	public partial interface IInterstitialDelegate : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='browserDidHide' and count(parameter)=0]"
		[Register ("browserDidHide", "()V", "GetBrowserDidHideHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void BrowserDidHide ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='browserWillDisplay' and count(parameter)=0]"
		[Register ("browserWillDisplay", "()V", "GetBrowserWillDisplayHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void BrowserWillDisplay ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='interstitialAdNotAvailable' and count(parameter)=0]"
		[Register ("interstitialAdNotAvailable", "()V", "GetInterstitialAdNotAvailableHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void InterstitialAdNotAvailable ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='interstitialClosing' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("interstitialClosing", "(I)V", "GetInterstitialClosing_IHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void InterstitialClosing (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='interstitialDidHide' and count(parameter)=0]"
		[Register ("interstitialDidHide", "()V", "GetInterstitialDidHideHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void InterstitialDidHide ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='interstitialReady' and count(parameter)=0]"
		[Register ("interstitialReady", "()V", "GetInterstitialReadyHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void InterstitialReady ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='InterstitialDelegate']/method[@name='interstitialWillDisplay' and count(parameter)=0]"
		[Register ("interstitialWillDisplay", "()V", "GetInterstitialWillDisplayHandler:Com.Valdefen.Braritix.IInterstitialDelegateInvoker, BrandBoostBinding")]
		void InterstitialWillDisplay ();

	}
}
