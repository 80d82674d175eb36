/*
 * Hosts the game on Android as the single launcher activity. It builds a full-screen layout that
 * stacks the OpenGL game view, a bottom banner strip and two hidden text boxes, and it exposes
 * itself and those views through static properties so engine code can reach them. Lifecycle, key,
 * touch and motion callbacks are passed on to static delegates and MonoDroidWindow events rather
 * than handled here. Google sign-in state is held in ApiClient, which is set by a silent attempt
 * in OnCreate or by the result of the sign-in intent. OnCreate must run before any static member
 * that reads Current, CurrentContext, AdMobViewLayout or audioManager.
 */
using System;
using System.Threading;
using System.Net.Http;
using System.IO;
using Android.OS;
using Android.Media;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Runtime;
using Android.Util;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Gms.Ads;
using AndroidX.Activity;
using BralaVan;
using Delta.Platforms.MonoDroid.AdMob;
using Android.Gms.Auth.Api.SignIn;
using Delta.Platforms.MonoDroid.PlayServices;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Datatypes;
using Screen = BralaVan.Screen;
using Engine = BralaVan;
using Environment = Android.OS.Environment;
using FileHelper = Delta.Utilities.Helpers.FileHelper;
using EnumHelper = Delta.Utilities.Helpers.EnumHelper;
using OpenTK.Graphics;
using Delta.Platforms.MonoDroid.PlayServices;

namespace Delta.Platforms.MonoDroid
{
	/// <summary>
	/// Because keyboard, orientation and screen size changes are listed as handled, they do not
	/// recreate the activity, and SingleTask keeps one instance, so the static views built in
	/// SetupActivity stay valid across those changes.
	/// </summary>
	[Android.App.ActivityAttribute (
		MainLauncher = true, 
		ScreenOrientation = ScreenOrientation.Landscape, 
		ConfigurationChanges = (ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden 
			| ConfigChanges.Orientation | ConfigChanges.ScreenSize),
		LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
		Icon = "@mipmap/appicon",
		Exported = true)]
	[IntentFilter(new[] { Intent.ActionMain },
		Categories = new[] { Intent.CategoryLauncher, "android.intent.category.LEANBACK_LAUNCHER" })]
	public class MonoDroidActivity : ComponentActivity
	{
		/// <summary>
		/// Occurs when the home button is pressed.
		/// </summary>
		public static HomeButtonPressed OnHomeButtonPressed;

		/// <summary>
		/// Occurs when the back button is pressed.
		/// </summary>
		public static BackButtonPressed OnBackButtonPressed;

		/// <summary>
		/// Occurs when the activity is destroyed.
		/// </summary>
		public static ActivityDestroy OnActivityDestroy;

		/// <summary>
		/// Occurs when the activity is created.
		/// </summary>
		public static ActivityDestroy OnActivityCreate;

		/// <summary>
		/// Occurs when the activity is restarted after being stopped.
		/// </summary>
		public static Engine.Dynamic.RunDelegate OnAppRestart;

		/// <summary>
		/// Occurs when the activity is paused.
		/// </summary>
		public static Engine.Dynamic.RunDelegate OnAppPause;
		// Called first in OnActivityResult, before the Google session sees the result.
		public static ActivityResultDelegate OnHandleActivityResult;
		// Invoked at the very start of OnResume, right after the base call.
		public static Action OnHandleResume;

		public static SignInDelegate SignInFailed;
		// Invoked by SignInSucceeded with the account that has just been stored in ApiClient.
		public static Action<GoogleSignInAccount> SignInSucceded;

		// Created in OnCreate; BeginUserInitiatedSignIn and TrySilentSignIn use it, so neither may
		// run before OnCreate.
		private GoogleSignInClient signInClient;
		// Assigned in SetupActivity; SystemVolume reads it without a null check.
		private static AudioManager audioManager;
		private static bool storedAdmobVisible;
		// True only while OnRestart rebuilds the activity through SetupActivity, so that the title
		// feature request is skipped for a window whose content is already set.
		private bool restarting;
		// Set from the UI mode in OnCreate; when true, web view support is turned off and
		// InitializeAdvertising returns early.
		public static bool isAndroidTV;

		#region Properties
		/// <summary>
		/// Current Android Activity.
		/// </summary>
		public static MonoDroidActivity Current { get; private set; }
		/// <summary>
		/// Android Context that can be used throwout the Delta components.
		/// </summary>
		public static Android.Content.Context CurrentContext { get; private set; }
		/// <summary>
		/// The Gameview - Delta will insert our game into here.
		/// </summary>
		public static MonoDroidGameView OurGameView { get; private set; }
		// Stays null when the custom banner is shown instead, which is why AdMobRefresh checks it
		// for null.
		internal static AdView AdMobView { get; private set; }
		/// <summary>
		/// LinearLayout with AdMobView in it.
		/// </summary>
		public static LinearLayout AdMobViewLayout { get; private set; }
		// Full-width, half-height red box, added invisible in SetupActivity.
		public static TextView TextboxView { get; private set; }
		// Same style as TextboxView, but anchored to the bottom and preset with a keyboard hint.
		public static TextView SecondTextboxView { get; private set; }

		// Set true in OnStart, OnResume and the short OnRestart path, and false in OnPause and
		// OnDestroy.
		public static bool IsActive { get; private set; }
		public static bool KillOnHomePress { get; set; }
		/// <summary>
		/// Size of the whole display.
		/// </summary>
		public static Utilities.Datatypes.Size DisplaySize { get; private set; }

		/// <summary>
		/// Returns the current GoogleSignInAccount if there is a signed in account. 
		/// Otherwise, returns null.
		/// </summary>
		public GoogleSignInAccount ApiClient { get; private set; }

		/// <summary>
		/// Returns true if we are currently signed in to the game service
		/// </summary>
		public bool IsSignedIn
		{
			get
			{
				// Signed in means only that an account is held; SignOut clears it.
				return ApiClient != null;
			}
		}
		#endregion

		// Starts as CLIENT_GAMES; the int constructor replaces it through SetRequestedClients.
		protected int requestedClients = CLIENT_GAMES;
		protected bool debugLog;
		protected string debugTag = "GameHelper";

		public static readonly int CLIENT_GAMES = GoogleSession.CLIENT_GAMES;

		#region Sign In (Scopes/Begin/Sign)
		public static readonly string[] googleAPiscope = new string[] { "profile", "openid" };
		private string[] additionalScopes;
		protected void SetRequestedClients(int requestedClients, string[] additionalScopes)
		{
			this.requestedClients = requestedClients;
			this.additionalScopes = additionalScopes;
		}

		// OnActivityResult matches this code, or 1010, to read the sign-in account from the
		// returned intent.
		private const int RC_SIGN_IN = 9001;

		/// <summary>
		/// Begins the user-initiated sign-in flow, triggered by the user.
		/// </summary>
		public void BeginUserInitiatedSignIn()
		{
			// Opening the session is posted to the UI thread, so it may not have finished by the
			// time the sign-in intent starts; the result comes back in OnActivityResult.
			if (GoogleSession == null || !GoogleSession.IsOpened)
			{
				OpenGoogleSession();
			}

			if (!IsSignedIn)
			{
				StartActivityForResult(signInClient.SignInIntent, RC_SIGN_IN);
			}
		}

		/// <summary>
		/// signout
		/// </summary>
		/// <param name="error">The sign in error, if any.</param>
		public void SignOut(Exception error)
		{
			// Marks the sign-in as failed even when error is null, so a plain sign-out also
			// reports DidSignInFail.
			DidSignInFail = true;
			if (ApiClient != null) ApiClient.Dispose();
			ApiClient = null;
			// A null error means a quiet sign-out, with no log entry and no OnSignInFailed call.
			if(error!=null)
			{
				Android.Util.Log.Error("SignInFailed", error.ToString());
				if (OnSignInFailed != null) OnSignInFailed(error.Message);
			}
			Android.Util.Log.Warn("Soulcraft", "Signout done");
		}

		public static Action<string> OnSignInFailed;

		/// <summary>
		/// sign in succeeded
		/// </summary>
		/// <param name="setAccount">Set account.</param>
		public void SignInSucceeded(GoogleSignInAccount setAccount)
		{
			// Stores the account before notifying, so handlers already see IsSignedIn as true.
			this.ApiClient = setAccount;
			if(SignInSucceded!=null) SignInSucceded (ApiClient);
		}

		public void OpenGoogleSession()
		{
			RunOnUiThread(() =>
			{
				// Cleared on the UI thread together with Open, so a failure from an earlier
				// attempt stays visible until the new attempt actually starts.
				DidSignInFail = false;
				GoogleSession.Open();
			});
		}

		public bool DidSignInFail { get; private set; }

		public void CloseGoogleSession()
		{
			RunOnUiThread(() => GoogleSession.Close());
		}

		public Xamarin.Facebook.Session FacebookSession { get; private set; }

		public void OpenFacebookSession()
		{
			// FacebookSession is created in OnCreate, so these calls throw a
			// NullReferenceException if made before it.
			FacebookSession.Open();
		}

		public void CloseFacebookSession()
		{
			FacebookSession.Close();
		}
		#endregion

		// Closes and disposes the game view before finishing the activity, then nulls both statics
		// so later callers that check them see nothing to act on.
		public static void Quit()
		{
			if (OurGameView != null)
			{
				OurGameView.Close();
				OurGameView.Dispose();
				OurGameView = null;
			}
			if (Current != null)
			{
				Current.Finish();
				Current.Dispose();
				Current = null;
			}
		}

		public MonoDroidActivity()
		{
		}

		public MonoDroidActivity(int requestedClients)
		{
			// An empty scope array is passed, so additionalScopes is never null after this
			// constructor.
			SetRequestedClients(requestedClients, new string[0]);
		}
		#region Startup
		public MonoDroidActivity(IntPtr handle)
		{
			// Besides resetting restarting, clears the shared static AdMobView so a banner left
			// from an earlier instance is not reused.
			restarting = false;
			AdMobView = null;
		}

		public GoogleSession GoogleSession { get; private set; }
		// SetupActivity must come first because it sets Current and builds the views; the sign-in
		// client must exist before TrySilentSignIn; and OnActivityCreate fires last so its
		// handlers see everything fully built.
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetupActivity();
			// Create the client used to sign in to Google services.
			GoogleSignInOptions gso = new GoogleSignInOptions.Builder(
					GoogleSignInOptions.DefaultSignIn).RequestIdToken("YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com")
				.RequestId()
				.Build();

			GoogleSession = new GoogleSession(this);
			FacebookSession = new Xamarin.Facebook.Session();


			signInClient = GoogleSignIn.GetClient(this, gso);
			TrySilentSignIn();

			UiModeManager uiManager = (UiModeManager)GetSystemService(UiModeService);
			// The same TV check is made in SetupActivity; this one also records the result in
			// isAndroidTV.
			isAndroidTV = uiManager.CurrentModeType == UiMode.TypeTelevision;
			if (isAndroidTV) {
				Settings.SupportsWebView = false;
			}
			if(OnActivityCreate!=null) OnActivityCreate();
		}


		// Uses the task's result only if it has already succeeded when checked; the task is not
		// awaited, so a pending silent sign-in is ignored here. An account without a display name
		// is also ignored, and any exception is only logged.
		public void TrySilentSignIn()
		{
			if (IsSignedIn) return;
			try
			{
				var task = signInClient.SilentSignIn();
				if(task.IsSuccessful)
				{
					var account = (GoogleSignInAccount)task.Result;
					if (account.DisplayName != null)
					{
						SignInSucceeded(account);
					}
				}
			}catch(Exception e) {Android.Util.Log.Info("MonoDroidActivity", "Failed to SilentSignIn: "+e?.ToString());}
		}

		// Runs from OnCreate and again from OnRestart after a long pause. It rebuilds the window
		// setup, display size, game view, banner strip and text boxes from scratch, and reassigns
		// every static view property.
		private void SetupActivity()
		{
			FileHelper.ResetSdCardCheck();
			// remove title
			if (!restarting) RequestWindowFeature(WindowFeatures.NoTitle);
			// full screen
			if ((int)Build.VERSION.SdkInt >= 28) {
				// From API 28 on, content is drawn into a display cutout along the short edges
				// instead of leaving a black band there.
				Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
			}
			Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			Current = this;
			CurrentContext = Current;
			audioManager = (AudioManager)GetSystemService(AudioService);
			Delta.Utilities.Helpers.FileHelper.AssetManager = Assets;
			// The size starts as the default display's width and height; on API 19 and above
			// GetRealSize overwrites it with the full physical size, including areas taken by
			// system bars.
			var displaySize = new Android.Graphics.Point(WindowManager.DefaultDisplay.Width, WindowManager.DefaultDisplay.Height);
			if ((int)Build.VERSION.SdkInt >= 19)
			{
				WindowManager.DefaultDisplay.GetRealSize(displaySize);
			}
			DisplaySize = new Utilities.Datatypes.Size(displaySize.X, displaySize.Y);
			// The engine renders at exactly the display size and never above it, because both the
			// resolution and the maximum resolution are set to the same value.
			Engine.Settings.Resolution = DisplaySize;
			Engine.Settings.MaxResolution = Engine.Settings.Resolution;
			var layout = new RelativeLayout(this);
			layout.SetGravity(GravityFlags.Bottom);
			UiModeManager uiManager = (UiModeManager)GetSystemService(UiModeService);
			if ((uiManager != null) && (uiManager.CurrentModeType == UiMode.TypeTelevision)) {
				Settings.SupportsWebView=false;
			}
			bool depthAsNonLinear = EnumHelper.IsFlagSet(Engine.Settings.DepthBuffer,
				Engine.Dynamic.PlatformDepthBuffer.NonLinearZ);
			int csaaSamples = 0, msaaSamples = 0;
			// All AntiAliasingSamples go to one technique: with the CSAA flag and 4 samples the
			// result is CSAA 4 and MSAA 0, and without the flag it is MSAA 4 and CSAA 0.
			if (EnumHelper.IsFlagSet(Engine.Settings.AntiAliasing,
				Engine.Dynamic.PlatformAntiAliasing.CSAA)) {
				csaaSamples = Engine.Settings.AntiAliasingSamples;
			}
			else {
				msaaSamples = Engine.Settings.AntiAliasingSamples;
			}
			// Requests an embedded graphics context with 8 bits per color channel, the engine's
			// depth buffer size, the sample counts chosen above and the non-linear depth flag.
			var mainGraphicsMode = new EnhancedGraphicsMode(GraphicsContextFlags.Embedded, 2, new ColorFormat(8, 8, 8, 8),
				Engine.Settings.DepthBufferSize, 0, msaaSamples, csaaSamples, new ColorFormat(0), depthAsNonLinear,
				false);
			OurGameView = new MonoDroidGameView(CurrentContext, mainGraphicsMode);
			// Fixing the surface size to the display size keeps the GL buffer at real pixel
			// resolution instead of scaling it.
			OurGameView.Holder.SetFixedSize((int)DisplaySize.Width, (int)DisplaySize.Height);
			OurGameView.Holder.SetKeepScreenOn(true);
			if ((int)Build.VERSION.SdkInt >= 11)
			{
				OurGameView.SystemUiVisibility = StatusBarVisibility.Hidden;
			}
			var view_layoutparams = new RelativeLayout.LayoutParams(
				ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			// Children of the RelativeLayout are drawn in the order they are added, so the banner
			// strip and text boxes added later draw over the game view.
			layout.AddView(OurGameView, view_layoutparams);
			SetContentView(layout);
			// Resets the double-press timer that ShowBackButtonHint uses.
			lastBackButtonTime = -1;

			// Setup AdMob
			AdMobViewLayout = new LinearLayout(this);
			// The strip fills the screen but centers its content at the bottom, overlaying the
			// game.
			AdMobViewLayout.SetGravity(GravityFlags.Bottom | GravityFlags.CenterHorizontal);
			layout.AddView(AdMobViewLayout, view_layoutparams);

			var adUnitId = "ca-app-pub-0000000000000000/0000000000";
			
			// The custom banner is tried only inside a fixed time window, and in its second part
			// only when a random draw falls below the threshold. Any exception, or a failed
			// download, leaves towersVisible false so the AdMob banner is used instead.
			bool towersVisible=false;
			try {
				DateTime towersReleaseDate = DateTime.Parse ("2023-07-15");
				if (System.DateTime.Now < towersReleaseDate){
					towersVisible = ShowCustomBanner();
				} else {
					DateTime towersReleaseDateEnd = DateTime.Parse ("2023-09-30");
					if (System.DateTime.Now < towersReleaseDateEnd && RandomHelper.RandomFloat (0, 1) < 0.437f){
						towersVisible = ShowCustomBanner();
					}
				}
			} catch (Exception e) {
				Delta.Utilities.Helpers.Log.Info("Failed to load promo.example banner, reverting to AdMob: " + e.Message);
			}

			// Only one banner is ever placed in the strip: either the custom one or AdMob, which
			// uses the smaller banner size on small devices.
			if (!towersVisible) {
				AdMobView = new AdView(this);
				AdMobView.AdUnitId = adUnitId;
				AdMobView.AdSize = (SystemInformation.IsSmallDevice) ? AdSize.Banner : AdSize.FullBanner;
				// A click sets clickedAd, which stops ShowAd from reopening the strip until
				// AdMobRefresh reloads the ad and clears the flag.
				AdMobView.Click += (_, _) => clickedAd = true;
				AdMobViewLayout.AddView(AdMobView);
			}
			string interstitialId="ca-app-pub-0000000000000000/1111111111";
			// The interstitial helper is created for every launch, whichever banner is shown.
			AdMobInterstitialHelper.Create (this, interstitialId);
			InitializeAdvertising();


			// Both text boxes start invisible, with a minimum width equal to the display width and
			// a minimum height of half the display height.
			TextboxView = new TextView (this);
			TextboxView.SetMinimumWidth ((int)DisplaySize.Width);
			TextboxView.SetMinimumHeight ((int)DisplaySize.Height/2);
			TextboxView.SetBackgroundColor (Android.Graphics.Color.Argb (255, 200, 0, 0));
			TextboxView.TextSize = 30;
			TextboxView.Gravity = GravityFlags.Center;
			var textboxLayout = new LinearLayout (this);
			var textbox_layoutparams = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			textboxLayout.AddView (TextboxView, textbox_layoutparams);
			textboxLayout.SetHorizontalGravity (Android.Views.GravityFlags.Center);
			layout.AddView (textboxLayout, view_layoutparams);
			TextboxView.Visibility = ViewStates.Invisible;

			SecondTextboxView = new TextView (this);
			SecondTextboxView.SetMinimumWidth ((int)DisplaySize.Width);
			SecondTextboxView.SetMinimumHeight ((int)DisplaySize.Height/2);
			SecondTextboxView.SetBackgroundColor (Android.Graphics.Color.Argb (255, 200, 0, 0));
			SecondTextboxView.TextSize = 30;
			SecondTextboxView.Gravity = GravityFlags.Center;
			var secondTextboxLayout = new LinearLayout (this);
			var secondTextbox_layoutparams = new LinearLayout.LayoutParams (ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
			secondTextboxLayout.AddView (SecondTextboxView, secondTextbox_layoutparams);
			secondTextboxLayout.SetHorizontalGravity (Android.Views.GravityFlags.Center);
			secondTextboxLayout.SetVerticalGravity (Android.Views.GravityFlags.Bottom);
			layout.AddView (secondTextboxLayout, view_layoutparams);
			SecondTextboxView.Visibility = ViewStates.Invisible;
			SecondTextboxView.Text = "If the keyboard does not show up, make sure "
				+ " you use the default keyboard (no third party), or try updating your Device to ICS (Android 4.x).";
		}
		#endregion

		// The image is downloaded synchronously on the calling thread, which is the UI thread
		// during setup. Returning false on a missing bitmap makes the caller fall back to AdMob.
		// Both the caption and the image open the store page.
		private bool ShowCustomBanner()
		{
			var texturePanel = new LinearLayout(this);
			var imgView = new ImageView (this);
			string imageUrl = "https://promo.example/Banner600x100.jpg";
			Bitmap bmp = GetImageBitmapFromUrl(imageUrl);
			if (bmp == null) return false;
			imgView.SetImageBitmap(bmp);
			imgView.SetMaxWidth (600);
			imgView.SetScaleType (ImageView.ScaleType.FitCenter);
			imgView.Click += OpenWebsiteUrl;
			texturePanel.Orientation = Orientation.Vertical;

			TextView Text = new TextView (this);
			Text.Text = "Check out our newest free RTS game";
			Text.TextAlignment = TextAlignment.Center;
			Text.SetMaxWidth (620);
			Text.Click += OpenWebsiteUrl;
			texturePanel.AddView(Text);
			texturePanel.AddView(imgView);
			AdMobViewLayout.AddView(texturePanel);
			return true;
		}

		private static Bitmap GetImageBitmapFromUrl(string url)
		{
			// Every failure, including a non-success status, returns null, and DecodeStream can
			// also return null for data it cannot decode, so callers must check for null.
			using (var httpClient = new HttpClient()) {
				try {
					var response = httpClient.GetAsync (url).Result;

					response.EnsureSuccessStatusCode ();

					using (var stream = response.Content.ReadAsStreamAsync().Result)
						return BitmapFactory.DecodeStream(stream);
				} catch {
					return null;	
				}
			}
		}

		private void OpenWebsiteUrl(object _, EventArgs __)
		{
			// Only the first click counts, and only while the strip is visible; the strip is then
			// hidden.
			if (clickedAd || AdMobViewLayout.Visibility != ViewStates.Visible)
				return;
			
			clickedAd = true;
			Current.RunOnUiThread (() => AdMobViewLayout.Visibility = ViewStates.Invisible);
			// Opens the store app link first and falls back to the web store page if OpenWebsite
			// throws.
			try {
				BralaVan.Application.Window.OpenWebsite ("market://details?id=com.example.towers");
			}
			catch {
				BralaVan.Application.Window.OpenWebsite ("https://play.google.com/store/apps/details?id=com.example.towers");
			}
		}

		private void InitializeAdvertising()
		{
			if (isAndroidTV) { // Delta: support Android TV - we don't need Mediation Adapters or an Activity for them
				return;
			}
		}
		public override void OnLowMemory()
		{
			base.OnLowMemory();
			// Forces a full garbage collection whenever the system reports low memory.
			System.GC.Collect();
		}

		#region Sign In Result Handler
		// The result goes first to the external handler, then to the Google session, and is then
		// checked for a sign-in result. A successful task with a non-null account signs in;
		// anything else calls SignOut with the task's exception, which may be null and then signs
		// out quietly.
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if(OnHandleActivityResult!=null) OnHandleActivityResult(requestCode,resultCode, data);
			// Forward result to the Google session
			GoogleSession.OnActivityResult(requestCode, resultCode, data);
			Android.Util.Log.Info("MonoDroidActivity", "RequestCode" + requestCode + ": resultcode:" + resultCode);
			if ((requestCode == RC_SIGN_IN)||(requestCode==1010))
			{
				var task = GoogleSignIn.GetSignedInAccountFromIntent(data);
				if( task.IsSuccessful && (GoogleSignInAccount)task.Result !=null)
				{
					SignInSucceeded((GoogleSignInAccount)task.Result);
				}
				else
				{
					SignOut(task.Exception);
				}
			}
			base.OnActivityResult(requestCode, resultCode, data);
		}
		#endregion
		#region Activity Life Cycle
		public override void OnWindowFocusChanged(bool hasFocus)
		{
			base.OnWindowFocusChanged(hasFocus);
			// Immersive mode is applied again each time focus returns, because system bars can
			// reappear while focus is lost.
			if (hasFocus) {
				EnableImmersiveMode();
			}
		}
		protected override void OnStart()
		{
			base.OnStart();
			GoogleSession.OnStart();
			IsActive = true;
		}
		// Set in OnPause and compared in OnRestart.
		private DateTime homePressTime;
		protected override void OnRestart()
		{
			base.OnRestart();
			numberOfHomes = 0;
			// Example: after a 45-minute pause the difference is at least 30, so the game view is
			// disposed and the whole activity is rebuilt with restarting set to true; after 10
			// minutes it only notifies OnAppRestart.
			if ((DateTime.UtcNow - homePressTime).TotalMinutes >= 30)
			{
				Android.Util.Log.Info("Activity", "Killing old - creating new");
				if (OurGameView != null) OurGameView.Dispose();
				restarting = true;
				SetupActivity();
				restarting = false;
			}
			else
			{
				InitializeAdvertising();
				if (OnAppRestart != null)
					OnAppRestart();
				IsActive = true;
			}
		}
		protected override void OnResume()
		{
			base.OnResume();
			// OnAppRestart is also invoked here, so a short restart calls it twice: once from
			// OnRestart and again from OnResume.
			if(OnHandleResume!=null) OnHandleResume();
			SystemInformation.ReStoreKeepScreenOn();
			numberOfHomes = 0;
			if (OnAppRestart != null)
				OnAppRestart();
			try
			{
				// Any failure while applying immersive mode or registering the system UI listener
				// is ignored, and IsActive is still set.
				EnableImmersiveMode();
				var decorView = Window.DecorView;
				decorView.SetOnSystemUiVisibilityChangeListener(new SystemUiVisibiltyListener(Window));
			}
			catch
			{
			}
			IsActive = true;
		}
		protected override void OnPause()
		{
			// Keep-screen-on is saved and disabled, and the pause time is recorded before the
			// pause handlers and the base call run.
			SystemInformation.StoreKeepScreenOnAndDisable();
			numberOfHomes = 0;
			homePressTime = DateTime.UtcNow;
			if (OnAppPause != null)
				OnAppPause();
			base.OnPause();
			IsActive = false;
		}
		// OnActivityDestroy is notified first, then the activity finishes and its own process is
		// killed.
		protected override void OnDestroy()
		{
			if (OnActivityDestroy != null)
				OnActivityDestroy();
			IsActive = false;
			Finish();
			Process.KillProcess(Process.MyPid());
			try
			{
				Java.Lang.Runtime.RunFinalizersOnExit(true);
				BralaVan.Application.Quit();
				Quit();
				base.OnDestroy();
			}
			catch(Exception)
			{
			}
		}

		// Stored in engine milliseconds; SetupActivity resets it to -1.
		static long lastBackButtonTime;
		public static void ShowBackButtonHint(string message)
		{
			// Pressed back twice in two seconds, assume user wants to leave
			if (BralaVan.Time.Milliseconds - lastBackButtonTime < 2000)
			{
				// Example: a hint at 5000 ms and a second call at 6200 ms gives 1200, which is
				// under 2000, so the app finishes and exits; a second call at 7500 ms gives 2500,
				// which shows the hint again.
				Current.Finish();
				System.Environment.Exit(0);
			}
			else
			{
				lastBackButtonTime = BralaVan.Time.Milliseconds;
				// First time back-pressed, show hint
				Toast.MakeText(CurrentContext, message, ToastLength.Short).Show();
			}
		}

		public override bool OnKeyLongPress(Keycode keyCode, KeyEvent e)
		{
			// A long press on power is treated like leaving the app: the pause handlers run, then
			// the home handlers, and the event is consumed.
			if (keyCode == Keycode.Power)
			{
				if (OnAppPause != null)
					OnAppPause();
				if (OnHomeButtonPressed != null)
					OnHomeButtonPressed();
				return true;
			}
			
			return base.OnKeyLongPress(keyCode, e);
		}

		void ExecuteOnBack()
		{
			if (OnBackButtonPressed != null) OnBackButtonPressed();
		}
		// Time of the last gamepad B press, used to tell a B-generated Back apart from a real
		// Back.
		long lastButtonBTime;
		bool gamepadBackPressed;
		// Back from a non-gamepad source acts at once. Gamepad Back is ignored within 250 ms of a
		// B press; otherwise a pool thread waits 200 ms and acts only if no B press arrived
		// meanwhile. Example: Back at 1000 ms followed by B at 1100 ms sets gamepadBackPressed, so
		// no back action runs.
		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			try {
				if (keyCode == Keycode.ButtonB) {
					lastButtonBTime = BralaVan.Time.Milliseconds;
					gamepadBackPressed = true;
				}
				if (keyCode == Keycode.Back) {
					if ((e.Source & InputSourceType.Gamepad) != InputSourceType.Gamepad &&
						(e.Source & InputSourceType.Joystick) != InputSourceType.Joystick)
					{
						ExecuteOnBack();
					} else if (BralaVan.Time.Milliseconds - lastButtonBTime > 250 && !isInWaitThread) {
						// Inside a thread so we can look at press/release within 200ms for controller (b)
						ThreadPool.QueueUserWorkItem(_ => {
							isInWaitThread = true;
							gamepadBackPressed = false;
							Thread.Sleep(200);
							if (!gamepadBackPressed) {
								RunOnUiThread(() => ExecuteOnBack ());
							}
							isInWaitThread = false;
						});						
					}
				}
				else if (keyCode == Keycode.Power)
				{
					// Power starts key tracking so that OnKeyLongPress can fire, and returns false
					// so the system still handles the key.
					OurGameView.KeyDispatcherState.StartTracking(e, this);
					return false;
				}
				else if (MonoDroidWindow.KeyDownEvent != null)
				{
					// Other keys go to MonoDroidWindow and return false, leaving the event
					// unconsumed; Back and B reach the final return true.
					MonoDroidWindow.KeyDownEvent(keyCode, e);
					return false;
				}
			} catch (Exception exc) {
				Delta.Utilities.Helpers.Log.Warning("Failed to handle key down event: " + exc, false);
			}
			return true;
		}
		// Key-up, generic motion and touch events are all forwarded to MonoDroidWindow and always
		// reported as consumed, even when no handler is set or the handler throws.
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			try {
				if (MonoDroidWindow.KeyUpEvent != null)
				{
					MonoDroidWindow.KeyUpEvent(keyCode, e);
				}
			} catch (Exception exc) {
				Delta.Utilities.Helpers.Log.Warning("Failed to handle key down event: " + exc, false);
			}
			return true;
		}
		public override bool OnGenericMotionEvent(MotionEvent e)
		{
			try {
				if (MonoDroidWindow.GenericMotionEvent != null)
				{
					MonoDroidWindow.GenericMotionEvent(e);
				}
			} catch (Exception exc) {
				Delta.Utilities.Helpers.Log.Warning("Failed to handle moution event: " + exc, false);
			}
			return true;
		}
		public override bool OnTouchEvent(MotionEvent e)
		{
			try {
				if (MonoDroidWindow.TouchEvent != null)
				{
					MonoDroidWindow.TouchEvent(e);
				}
			} catch (Exception exc) {
				Delta.Utilities.Helpers.Log.Warning("Failed to handle touch event: " + exc, false);
			}
			return true;
		}
		#endregion
		private int numberOfHomes;
		// Keeps only one 200 ms back-button wait pending at a time.
		private bool isInWaitThread;
		#region Licensing
		// Both are cleared to empty strings at the start of UpdateLicenseData.
		public static string LicenseReceipt { get; set; }
		public static string LicenseSignature { get; set; }

		// On API 19 and above the flags are ORed onto the current ones, hiding the status and
		// navigation bars in sticky immersive mode, so a swipe reveals them only briefly.
		private void EnableImmersiveMode()
		{
			if ((int)Build.VERSION.SdkInt >= 19)
			{
				int flags = (int)Window.DecorView.SystemUiVisibility;
				flags |= (int)SystemUiFlags.HideNavigation;
				flags |= (int)SystemUiFlags.Fullscreen;
				flags |= (int)SystemUiFlags.Immersive;
				flags |= (int)SystemUiFlags.ImmersiveSticky;
				flags |= (int)SystemUiFlags.LayoutStable;
				flags |= (int)SystemUiFlags.LayoutHideNavigation;
				flags |= (int)SystemUiFlags.LayoutFullscreen;
				Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
			}
		}

		// Set true before the license check starts; UpdateLicenseData spins until it is false
		// again, and nothing in this class clears it.
		public static bool LicenseCheckRunning;
		public static void UpdateLicenseData()
		{
			Android.Util.Log.Info("Delta", "UpdateLicenseData called");
			LicenseReceipt = "";
			LicenseSignature = "";
			Context context = CurrentContext;
			string deviceId = Android.Provider.Settings.Secure.GetString(CurrentContext.ContentResolver, 
				Android.Provider.Settings.Secure.AndroidId);
			// Replace with the app's own 20 byte salt.
			byte[] obfuscateKey = new byte[20];
			var obfuscator = new LicenseVerificationLibrary.Obfuscator.AesObfuscator(obfuscateKey, 
				CurrentContext.PackageName, deviceId) as LicenseVerificationLibrary.Obfuscator.IObfuscator;
			var policy = new LicenseVerificationLibrary.Policy.ApkExpansionPolicy (CurrentContext, obfuscator);
			policy.ResetPolicy();
			LicenseCheckRunning = true;
			var checker = new LicenseVerificationLibrary.LicenseChecker (CurrentContext, 
				policy,	SoulcraftVersionInfo.PlatformHelper.GetPlatform().StorePublicKey);
			checker.CheckAccess(new PaidPlatformCheckerCallback(policy));
			// Blocks the calling thread, polling every millisecond, until LicenseCheckRunning is
			// set to false.
			while(LicenseCheckRunning)//Wait until the license is checked.
				System.Threading.Thread.Sleep(1);
		}
		#endregion
		// Only logs the message; errorData and the attachment paths are not used.
		public void SendReport(string msg, NetworkErrorData errorData, String[] attachementFilePath)
		{
			Delta.Utilities.Helpers.Log.Info("SendReport " + msg);
		}
		private static bool clickedAd = false;
		// Reloads only when a banner exists and more than 30 seconds of engine time have passed;
		// the load is posted to the UI thread and clickedAd is cleared.
		public static void AdMobRefresh()
		{
			if (MonoDroidActivity.AdMobView!=null && Engine.Time.Seconds > 30) {
				Current.RunOnUiThread(()=>MonoDroidActivity.AdMobView.LoadAd(new AdRequest.Builder().Build()));
				clickedAd = false;
			}
		}

		public static void ShowAd()
		{
			// For the first 90 seconds the strip is shown even in ad-free builds; after that it is
			// shown only when the build is not ad-free, and never after a click.
			if (!clickedAd && (Engine.Time.Seconds < 90 || !SoulcraftVersionInfo.SoulcraftVersion.IsAdFree))
				Current.RunOnUiThread(()=>MonoDroidActivity.AdMobViewLayout.Visibility = ViewStates.Visible);
		}

		public static void HideAd()
		{
			// Before 90 seconds of engine time the strip stays as it is, matching the window in
			// which ShowAd always shows it.
			if (Engine.Time.Seconds >= 90)
				Current.RunOnUiThread(() => MonoDroidActivity.AdMobViewLayout.Visibility = ViewStates.Invisible);
		}

		#region Volume
		/// <summary>
		/// System volume from 0 to 1, where 1 is max, 0 is mute.
		/// </summary>
		public static float SystemVolume
		{
			get
			{
				// Example: music volume 7 of a maximum 15 returns about 0.467.
				float current = audioManager.GetStreamVolume(Android.Media.Stream.Music);
				float max = audioManager.GetStreamMaxVolume(Android.Media.Stream.Music);
				return current / max;
			}
		}
		#endregion
	}
}
