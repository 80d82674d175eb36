// Stands in for the Android host: android.app, with the lifecycle driven by the host program.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
		FirstUser = 1,
	}

	/// <summary>
	/// Declares an activity in the app's manifest; the launcher starts the one with MainLauncher.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool Exported { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	/// <summary>
	/// Declares a service in the app's manifest; Context.StartService starts only declared services.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; }
		public string[] Categories { get; set; }
	}

	/// <summary>
	/// One screen of the app. The host program creates it and calls its lifecycle and input
	/// methods in the order Android does, all on the app's main thread.
	/// </summary>
	public class Activity : Context
	{
		private readonly Window window = new Window();
		private readonly IWindowManager windowManager = new WindowManagerImpl();

		public Window Window { get { return window; } }

		public IWindowManager WindowManager { get { return windowManager; } }

		public bool HasWindowFocus { get; private set; }

		public bool IsFinishing { get; private set; }

		internal View ContentView { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void OnLowMemory()
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnWindowFocusChanged(bool hasFocus)
		{
		}

		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyLongPress(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnTouchEvent(MotionEvent e)
		{
			return false;
		}

		public virtual bool OnGenericMotionEvent(MotionEvent e)
		{
			return false;
		}

		internal void PerformCreate(Bundle savedInstanceState) { OnCreate(savedInstanceState); }
		internal void PerformStart() { OnStart(); }
		internal void PerformRestart() { OnRestart(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { OnStop(); }
		internal void PerformDestroy() { OnDestroy(); }

		internal void PerformWindowFocusChanged(bool hasFocus)
		{
			HasWindowFocus = hasFocus;
			OnWindowFocusChanged(hasFocus);
		}

		public virtual bool DispatchTouchEvent(MotionEvent ev)
		{
			return OnTouchEvent(ev);
		}

		public virtual bool DispatchGenericMotionEvent(MotionEvent ev)
		{
			return OnGenericMotionEvent(ev);
		}

		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
		}

		/// <summary>
		/// Runs the action on the app's main thread: at once when called there, else queued for it.
		/// </summary>
		public void RunOnUiThread(Action action)
		{
			Looper.MainLooper.Post(action);
		}

		public bool RequestWindowFeature(WindowFeatures featureId)
		{
			return true;
		}

		public void SetContentView(View view)
		{
			ContentView = view;
		}

		/// <summary>
		/// Asks for the activity to end; the host then pauses, stops and destroys it.
		/// </summary>
		public virtual void Finish()
		{
			IsFinishing = true;
		}

		/// <summary>
		/// Starts another activity for a result. No other app is installed here, so the answer
		/// comes back at once as canceled, as when the user backs out.
		/// </summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			Android.Util.Log.Info("ActivityManager", "START " + intent + " for result " + requestCode);
			Looper.MainLooper.Post(() => OnActivityResult(requestCode, Result.Canceled, null));
		}

		public void StartIntentSenderForResult(IntentSender intent, int requestCode, Intent fillInIntent, int flagsMask, int flagsValues, int extraFlags)
		{
			Looper.MainLooper.Post(() => OnActivityResult(requestCode, Result.Canceled, null));
		}
	}

	/// <summary>
	/// A background part of the app. Context.StartService creates it and runs its lifecycle.
	/// </summary>
	public abstract class Service : Context
	{
		protected Service()
		{
		}

		protected Service(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public abstract IBinder OnBind(Intent intent);

		public virtual void OnCreate()
		{
		}

		public virtual void OnStart(Intent intent, int startId)
		{
		}

		public virtual void OnDestroy()
		{
		}
	}

	/// <summary>
	/// Shows notifications in the status bar. There is no status bar here: each one goes to the log.
	/// </summary>
	public class NotificationManager : Java.Lang.Object
	{
		public void Notify(int id, Notification notification)
		{
			Android.Util.Log.Info("NotificationManager", "notify " + id + ": " + notification.TickerText);
		}

		public void Cancel(int id)
		{
		}
	}

	public class Notification : Java.Lang.Object
	{
		public Notification(int icon, string tickerText, long when)
		{
			Icon = icon;
			TickerText = tickerText;
			When = when;
		}

		public int Icon { get; }
		public string TickerText { get; }
		public long When { get; }

		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
		}
	}

	public class PendingIntent : Java.Lang.Object
	{
		public IntentSender IntentSender { get; } = new IntentSender();

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, int flags)
		{
			return new PendingIntent();
		}
	}

	/// <summary>
	/// A dialog window. There is no screen here: showing it writes its title to the log.
	/// </summary>
	public class Dialog : Java.Lang.Object
	{
		private string title;

		public Dialog(Context context)
		{
		}

		public void SetTitle(string title)
		{
			this.title = title;
		}

		public void SetCanceledOnTouchOutside(bool cancel)
		{
		}

		public void Show()
		{
			Android.Util.Log.Info("Dialog", title);
		}
	}

	public class UiModeManager : Java.Lang.Object
	{
		public Android.Content.Res.UiMode CurrentModeType { get { return Android.Content.Res.UiMode.TypeNormal; } }
	}
}
