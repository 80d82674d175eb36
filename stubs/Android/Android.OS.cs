// Stands in for the Android host: android.os, working in this process on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		Tiramisu = 33,
	}

	public static class Build
	{
		public static readonly string Device = "host";

		public static class VERSION
		{
			public static BuildVersionCodes SdkInt { get { return BuildVersionCodes.Tiramisu; } }
		}
	}

	public static class Environment
	{
	}

	/// <summary>
	/// The app's main thread. While the host runs the loop, work posted from other threads waits
	/// for it; with no loop running, posted work runs at once on the caller's thread.
	/// </summary>
	public sealed class Looper : Java.Lang.Object
	{
		private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		private int loopThreadId = -1;

		public static Looper MainLooper { get; } = new Looper();

		internal bool IsCurrentThread { get { return loopThreadId == System.Environment.CurrentManagedThreadId; } }

		internal void Post(Action action)
		{
			if (loopThreadId == -1 || IsCurrentThread)
				action();
			else
				queue.Add(action);
		}

		/// <summary>
		/// Makes the calling thread the main thread and runs posted work until stop answers true.
		/// </summary>
		internal void Loop(Func<bool> stop)
		{
			loopThreadId = System.Environment.CurrentManagedThreadId;
			try
			{
				while (!stop())
				{
					if (queue.TryTake(out Action action, 20))
						action();
				}
			}
			finally
			{
				loopThreadId = -1;
			}
			while (queue.TryTake(out Action rest))
				rest();
		}
	}

	public class Handler : Java.Lang.Object
	{
	}

	public static class Process
	{
		public static int MyPid()
		{
			return System.Environment.ProcessId;
		}

		/// <summary>
		/// Android ends the process here. The host program ends it itself once the activity is
		/// destroyed, so this only logs the request.
		/// </summary>
		public static void KillProcess(int pid)
		{
			Android.Util.Log.Info("Process", "Sending signal. PID: " + pid + " SIG: 9");
		}
	}

	public class RemoteException : Java.Lang.Exception
	{
	}

	public class Vibrator : Java.Lang.Object
	{
	}

	public enum WakeLockFlags
	{
		ScreenBright = 10,
	}

	/// <summary>
	/// Keeps the screen on while a wake lock is held; there is no screen to keep on here.
	/// </summary>
	public class PowerManager : Java.Lang.Object
	{
		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag)
		{
			return new WakeLock();
		}

		public class WakeLock : Java.Lang.Object
		{
			public void Acquire()
			{
			}

			public void Release()
			{
			}
		}
	}

	/// <summary>
	/// Free space of the file system that holds a path, in blocks of 4 KB.
	/// </summary>
	public class StatFs : Java.Lang.Object
	{
		private const int Block = 4096;
		private readonly long availableBytes;

		public StatFs(string path)
		{
			availableBytes = new System.IO.DriveInfo(System.IO.Path.GetFullPath(path)).AvailableFreeSpace;
		}

		public int BlockSize { get { return Block; } }

		public int AvailableBlocks { get { return (int)Math.Min(int.MaxValue, availableBytes / Block); } }
	}

	public enum ParcelFileMode
	{
		ReadOnly = 268435456,
	}

	public class ParcelFileDescriptor : Java.Lang.Object
	{
		private ParcelFileDescriptor(System.IO.FileStream stream)
		{
			Stream = stream;
		}

		internal System.IO.FileStream Stream { get; }

		public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode)
		{
			return new ParcelFileDescriptor(new System.IO.FileStream(file.Path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read));
		}

		public void Close()
		{
			Stream.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Stream.Dispose();
		}
	}

	public enum ParcelableWriteFlags
	{
		None = 0,
		ReturnValue = 1,
	}

	public enum TransactionFlags
	{
		None = 0,
		Oneway = 1,
	}

	public interface IParcelable : IJavaObject
	{
		int DescribeContents();

		void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
	}

	public interface IParcelableCreator : IJavaObject
	{
		Java.Lang.Object CreateFromParcel(Parcel source);
	}

	/// <summary>
	/// A container of values sent across a binder: values are read back in the order written.
	/// </summary>
	public sealed class Parcel : Java.Lang.Object
	{
		private readonly List<object> values = new List<object>();
		private int position;

		public static Parcel Obtain()
		{
			return new Parcel();
		}

		public void Recycle()
		{
			values.Clear();
			position = 0;
		}

		internal void WriteValue(object value) { values.Add(value); }

		internal object ReadValue()
		{
			return position < values.Count ? values[position++] : null;
		}

		public void WriteInterfaceToken(string interfaceName) { WriteValue(interfaceName); }
		public void WriteInt(int val) { WriteValue(val); }
		public void WriteString(string val) { WriteValue(val); }
		public void WriteNoException() { WriteValue(0); }

		public void EnforceInterface(string interfaceName)
		{
			object token = ReadValue();
			if (!Equals(token, interfaceName))
				throw new Java.Lang.SecurityException("Binder invocation to an incorrect interface");
		}

		public void ReadException()
		{
			object code = ReadValue();
			if (!Equals(code, 0))
				throw new RemoteException();
		}

		public int ReadInt()
		{
			return ReadValue() is int value ? value : 0;
		}

		public string ReadString()
		{
			return ReadValue() as string;
		}
	}

	/// <summary>
	/// A set of named values.
	/// </summary>
	public sealed class Bundle : Java.Lang.Object, IParcelable
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static IParcelableCreator Creator { get; } = new BundleCreator();

		public void PutInt(string key, int value) { values[key] = value; }
		public void PutString(string key, string value) { values[key] = value; }
		public void PutStringArray(string key, string[] value) { values[key] = value; }
		public void PutStringArrayList(string key, IList<string> value) { values[key] = value; }

		public int GetInt(string key) { return GetInt(key, 0); }
		public int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public long GetLong(string key, long defaultValue) { return values.TryGetValue(key, out object v) && v is long l ? l : defaultValue; }
		public string GetString(string key) { return values.TryGetValue(key, out object v) ? v as string : null; }
		public IList<string> GetStringArrayList(string key) { return values.TryGetValue(key, out object v) ? v as IList<string> : null; }
		public Java.Lang.Object GetParcelable(string key) { return values.TryGetValue(key, out object v) ? v as Java.Lang.Object : null; }

		public int DescribeContents() { return 0; }

		public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
			var copy = new Bundle();
			foreach (KeyValuePair<string, object> pair in values)
				copy.values[pair.Key] = pair.Value;
			dest.WriteValue(copy);
		}

		private sealed class BundleCreator : Java.Lang.Object, IParcelableCreator
		{
			public Java.Lang.Object CreateFromParcel(Parcel source)
			{
				return source.ReadValue() as Bundle;
			}
		}
	}

	public interface IInterface : IJavaObject
	{
		IBinder AsBinder();
	}

	public interface IBinder : IJavaObject
	{
		bool Transact(int code, Parcel data, Parcel reply, TransactionFlags flags);
		IInterface QueryLocalInterface(string descriptor);
	}

	/// <summary>
	/// A binder in this process: a transaction is handed to OnTransact directly.
	/// </summary>
	public class Binder : Java.Lang.Object, IBinder
	{
		private IInterface owner;
		private string descriptor;

		public void AttachInterface(IInterface owner, string descriptor)
		{
			this.owner = owner;
			this.descriptor = descriptor;
		}

		public IInterface QueryLocalInterface(string descriptor)
		{
			return this.descriptor == descriptor ? owner : null;
		}

		public bool Transact(int code, Parcel data, Parcel reply, TransactionFlags flags)
		{
			return OnTransact(code, data, reply, (int)flags);
		}

		protected virtual bool OnTransact(int code, Parcel data, Parcel reply, int flags)
		{
			return false;
		}
	}
}
