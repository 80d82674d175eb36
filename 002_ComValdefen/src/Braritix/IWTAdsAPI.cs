using System;
using Android.App;
using Android.Runtime;

namespace Com.Valdefen.Braritix {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']"
	[Register ("com/valdefen/braritix/BrariTixAPI", "", "Com.Valdefen.Braritix.IWTAdsAPIInvoker")]
	public partial interface IWTAdsAPI : IJavaObject {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='getActivity' and count(parameter)=0]"
		Android.App.Activity Activity {
			// The setter takes an Activity, so the JNI signature names android/app/Activity rather
			// than Context.
			[Register ("getActivity", "()Landroid/app/Activity;", "GetGetActivityHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")] get;
			[Register ("setActivity", "(Landroid/app/Activity;)V", "GetSetActivity_Landroid_app_Activity_Handler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='getDelegate' and count(parameter)=0]"
		IWTAdsDelegate Delegate {
			// The delegate property and the setDelegate method both map to Java methods; a managed
			// implementation passed here must derive from Java.Lang.Object to be callable from
			// Java.
			[Register ("getDelegate", "()Lcom/valdefen/braritix/BrariTixDelegate;", "GetGetDelegateHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")] get;
			[Register ("setDelegate", "(Lcom/valdefen/braritix/BrariTixDelegate;)V", "GetSetDelegate_Lcom_valdefen_braritix_BrariTixDelegate_Handler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")] set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='getVersion' and count(parameter)=0]"
		string Version {
			// Read-only: only a Java getter is bound, so there is no setter to register.
			[Register ("getVersion", "()Ljava/lang/String;", "GetGetVersionHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='brandBoost' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='com.valdefen.brandboost.BrandBoostCallbacks']]"
		[Register ("brandBoost", "(ZLcom/valdefen/brandboost/BrandBoostCallbacks;)Lcom/valdefen/brandboost/BrandBoost;", "GetBrandBoost_ZLcom_valdefen_brandboost_BrandBoostCallbacks_Handler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		Com.Valdefen.Brandboost.IBrandBoostAPI BrandBoost (bool p0, Com.Valdefen.Brandboost.IBrandBoostCallbacks p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='interstitial' and count(parameter)=2 and parameter[1][@type='com.valdefen.braritix.InterstitialDelegate'] and parameter[2][@type='boolean']]"
		[Register ("interstitial", "(Lcom/valdefen/braritix/InterstitialDelegate;Z)Lcom/valdefen/braritix/Interstitial;", "GetInterstitial_Lcom_valdefen_braritix_InterstitialDelegate_ZHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		IInterstitial Interstitial (IInterstitialDelegate p0, bool p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='onDestroy' and count(parameter)=0]"
		[Register ("onDestroy", "()V", "GetOnDestroyHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void OnDestroy ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='onPause' and count(parameter)=0]"
		[Register ("onPause", "()V", "GetOnPauseHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void OnPause ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='onResume' and count(parameter)=0]"
		[Register ("onResume", "()V", "GetOnResumeHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void OnResume ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='onStart' and count(parameter)=0]"
		[Register ("onStart", "()V", "GetOnStartHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void OnStart ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='onStop' and count(parameter)=0]"
		[Register ("onStop", "()V", "GetOnStopHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void OnStop ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='registerAdView' and count(parameter)=3 and parameter[1][@type='com.valdefen.braritix.BrariTixAPI.AdSizes'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='com.valdefen.braritix.AdViewDelegate']]"
		[Register ("registerAdView", "(Lcom/valdefen/braritix/BrariTixAPI$AdSizes;Ljava/lang/String;Lcom/valdefen/braritix/AdViewDelegate;)Lcom/valdefen/braritix/AdView;", "GetRegisterAdView_Lcom_valdefen_braritix_BrariTixAPI_AdSizes_Ljava_lang_String_Lcom_valdefen_braritix_AdViewDelegate_Handler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		IAdView RegisterAdView (BrariTixAPIAdSizes p0, string p1, IAdViewDelegate p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='setLogLevel' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setLogLevel", "(I)V", "GetSetLogLevel_IHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void SetLogLevel (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='shutdown' and count(parameter)=0]"
		[Register ("shutdown", "()V", "GetShutdownHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void Shutdown ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='unregisterAdView' and count(parameter)=1 and parameter[1][@type='com.valdefen.braritix.AdView']]"
		[Register ("unregisterAdView", "(Lcom/valdefen/braritix/AdView;)V", "GetUnregisterAdView_Lcom_valdefen_braritix_AdView_Handler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void UnregisterAdView (IAdView p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.valdefen.braritix']/interface[@name='BrariTixAPI']/method[@name='unregisterAllAdViews' and count(parameter)=0]"
		[Register ("unregisterAllAdViews", "()V", "GetUnregisterAllAdViewsHandler:Com.Valdefen.Braritix.IWTAdsAPIInvoker, BrandBoostBinding")]
		void UnregisterAllAdViews ();

	}
}
