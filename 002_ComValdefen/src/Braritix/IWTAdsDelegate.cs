using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixDelegate']"
	[Register ("com/valdefen/braritix/BrariTixDelegate", "", "Com.Valdefen.Braritix.IWTAdsDelegateInvoker")]
	public partial interface IWTAdsDelegate : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixDelegate']/method[@name='appShouldPause' and count(parameter)=0]"
		[Register ("appShouldPause", "()V", "GetAppShouldPauseHandler:Com.Valdefen.Braritix.IWTAdsDelegateInvoker, BrandBoostBinding")]
		void AppShouldPause ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixDelegate']/method[@name='appShouldResume' and count(parameter)=0]"
		[Register ("appShouldResume", "()V", "GetAppShouldResumeHandler:Com.Valdefen.Braritix.IWTAdsDelegateInvoker, BrandBoostBinding")]
		void AppShouldResume ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixDelegate']/method[@name='braritixReady' and count(parameter)=0]"
		[Register ("braritixReady", "()V", "GetBraritixReadyHandler:Com.Valdefen.Braritix.IWTAdsDelegateInvoker, BrandBoostBinding")]
		void BraritixReady ();

	}
}
