// Stands in for the Android host: android.content, with services of this machine behind it.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
	public enum Bind
	{
		AutoCreate = 1,
	}

	/// <summary>
	/// The app's context: its system services, assets and the services it starts.
	/// </summary>
	public class Context : Java.Lang.Object
	{
		public const string AudioService = "audio";
		public const string ConnectivityService = "connectivity";
		public const string NotificationService = "notification";
		public const string PowerService = "power";
		public const string UiModeService = "uimode";
		public const string WifiService = "wifi";

		private static readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();
		private static readonly Dictionary<Type, Service> runningServices = new Dictionary<Type, Service>();
		private static readonly AssetManager assets = new AssetManager();
		private static readonly ContentResolver contentResolver = new ContentResolver();

		public Context()
		{
		}

		protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public virtual string PackageName { get { return "de.welvofen.soulcraft"; } }

		/// <summary>
		/// Answers this context itself, while on Android an activity's ApplicationContext is the
		/// separate application object.
		/// </summary>
		public virtual Context ApplicationContext { get { return this; } }

		public virtual AssetManager Assets { get { return assets; } }

		public virtual ContentResolver ContentResolver { get { return contentResolver; } }

		/// <summary>
		/// Answers the named system service, made once and shared as on a device.
		/// </summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (systemServices)
			{
				if (!systemServices.TryGetValue(name, out Java.Lang.Object service))
				{
					// Only these six names give a service here; any other name answers null, and
					// that null is cached, though a device provides many more services.
					service = name switch
					{
						AudioService => new Android.Media.AudioManager(),
						ConnectivityService => new Android.Net.ConnectivityManager(),
						NotificationService => new NotificationManager(),
						PowerService => new PowerManager(),
						UiModeService => new UiModeManager(),
						WifiService => new Android.Net.Wifi.WifiManager(),
						_ => null,
					};
					systemServices[name] = service;
				}
				return service;
			}
		}

		/// <summary>
		/// Starts the service the intent names in this process, as Android does: only a declared
		/// service starts, the first start creates it and runs OnCreate, every start runs OnStart.
		/// </summary>
		public virtual ComponentName StartService(Intent service)
		{
			Type type = service.ComponentType;
			if (type == null || !typeof(Service).IsAssignableFrom(type))
				return null;
			if (!type.IsDefined(typeof(ServiceAttribute), false))
			{
				Android.Util.Log.Warn("ActivityManager", "Unable to start service " + type.FullName + ": not found");
				return null;
			}
			Service running;
			bool created = false;
			lock (runningServices)
			{
				if (!runningServices.TryGetValue(type, out running))
				{
					running = (Service)Activator.CreateInstance(type);
					runningServices[type] = running;
					created = true;
				}
			}
			if (created)
				running.OnCreate();
			// Runs synchronously on the caller's thread and always passes start id 1, while
			// Android delivers starts on the main thread with a start id that counts up.
			running.OnStart(service, 1);
			return new ComponentName(PackageName, type.FullName);
		}

		/// <summary>
		/// Binds to a service of another app. No other app is installed here, so there is nothing
		/// to bind to.
		/// </summary>
		public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
		{
			return false;
		}

		public virtual void UnbindService(IServiceConnection conn)
		{
		}

		public virtual void StartActivity(Intent intent)
		{
			// Only logs the intent; no activity is launched.
			Android.Util.Log.Info("ActivityManager", "START " + intent);
		}
	}

	public class ContentResolver : Java.Lang.Object
	{
	}

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public string PackageName { get; }
		public string ClassName { get; }
	}

	public interface IServiceConnection : Android.Runtime.IJavaObject
	{
		void OnServiceConnected(ComponentName name, IBinder service);
		void OnServiceDisconnected(ComponentName name);
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		/// <summary>
		/// Nothing here puts an extra into this bundle, so intents never carry extras the way a
		/// sender's intent does on Android.
		/// </summary>
		private readonly Bundle extras = new Bundle();

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		public string Action { get; }

		public Android.Net.Uri Data { get; private set; }

		public string Package { get; private set; }

		internal Type ComponentType { get; }

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public Intent SetPackage(string packageName)
		{
			Package = packageName;
			return this;
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			return extras.GetInt(name, defaultValue);
		}

		public string GetStringExtra(string name)
		{
			return extras.GetString(name);
		}

		public override string ToString()
		{
			return "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "") +
				(ComponentType != null ? "cmp=" + ComponentType.FullName + " " : "") + "}";
		}
	}

	public class IntentSender : Java.Lang.Object
	{
	}
}

namespace Android.Content.Res
{
	public enum UiMode
	{
		TypeNormal = 1,
		TypeTelevision = 4,
	}

	/// <summary>
	/// The app's assets: the files of a folder on this machine. The folder is the one the host
	/// sets, else 013_Soulcraft/Content found above the running program or the current folder.
	/// </summary>
	public class AssetManager : Java.Lang.Object
	{
		private static string root;

		internal static string Root
		{
			get
			{
				if (root == null)
					root = FindContentFolder(AppContext.BaseDirectory) ?? FindContentFolder(System.Environment.CurrentDirectory) ??
						System.IO.Path.Combine(System.Environment.CurrentDirectory, "013_Soulcraft", "Content");
				return root;
			}
			set { root = value; }
		}

		private static string FindContentFolder(string start)
		{
			for (var dir = new System.IO.DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = System.IO.Path.Combine(dir.FullName, "013_Soulcraft", "Content");
				if (System.IO.Directory.Exists(candidate))
					return candidate;
			}
			return null;
		}

		private static string PathOf(string fileName)
		{
			return System.IO.Path.Combine(Root, fileName.Replace('\\', '/').TrimStart('/'));
		}

		public System.IO.Stream Open(string fileName)
		{
			// A missing file throws System.IO exceptions, where Android's AssetManager throws
			// Java.IO.FileNotFoundException.
			return System.IO.File.OpenRead(PathOf(fileName));
		}

		public string[] List(string path)
		{
			string dir = PathOf(path);
			if (!System.IO.Directory.Exists(dir))
				return new string[0];
			var names = new List<string>();
			foreach (string entry in System.IO.Directory.EnumerateFileSystemEntries(dir))
				names.Add(System.IO.Path.GetFileName(entry));
			names.Sort(StringComparer.Ordinal);
			return names.ToArray();
		}
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Keyboard = 16,
		KeyboardHidden = 32,
		Orientation = 128,
		ScreenSize = 1024,
	}

	public enum ScreenOrientation
	{
		Landscape = 0,
		SensorLandscape = 6,
	}

	public enum LaunchMode
	{
		SingleTask = 2,
		SingleInstance = 3,
	}
}
