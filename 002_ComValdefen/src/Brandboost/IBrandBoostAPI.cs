using System;
using Android.Runtime;

namespace Com.Valdefen.Brandboost {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']"
	[Register ("com/valdefen/brandboost/BrandBoostAPI", "", "Com.Valdefen.Brandboost.IBrandBoostAPIInvoker")]
	public partial interface IBrandBoostAPI : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='isCampaignAvailable' and count(parameter)=0]"
		bool IsCampaignAvailable {
			// Each Register entry gives the Java method name, its JNI signature and the invoker
			// handler; the signature must match the Java method exactly or the call fails at
			// runtime.
			[Register ("isCampaignAvailable", "()Z", "GetIsCampaignAvailableHandler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='itemGranted' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("itemGranted", "(Ljava/lang/String;)V", "GetItemGranted_Ljava_lang_String_Handler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		void ItemGranted (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='launch' and count(parameter)=0]"
		[Register ("launch", "()V", "GetLaunchHandler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		void Launch ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='retrieveItemKey' and count(parameter)=0]"
		[Register ("retrieveItemKey", "()Ljava/lang/String;", "GetRetrieveItemKeyHandler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		string RetrieveItemKey ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='setAutoHover' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setAutoHover", "(Z)V", "GetSetAutoHover_ZHandler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		void SetAutoHover (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='setHoverPosition' and count(parameter)=1 and parameter[1][@type='com.valdefen.brandboost.BrandBoostAPI.Position']]"
		[Register ("setHoverPosition", "(Lcom/valdefen/brandboost/BrandBoostAPI$Position;)V", "GetSetHoverPosition_Lcom_valdefen_brandboost_BrandBoostAPI_Position_Handler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		void SetHoverPosition (BrandBoostAPIPosition p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='showHover' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("showHover", "(Z)V", "GetShowHover_ZHandler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		void ShowHover (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.brandboost']/interface[@name='BrandBoostAPI']/method[@name='shutdown' and count(parameter)=0]"
		[Register ("shutdown", "()V", "GetShutdownHandler:Com.Valdefen.Brandboost.IBrandBoostAPIInvoker, BrandBoostBinding")]
		void Shutdown ();

	}
}
