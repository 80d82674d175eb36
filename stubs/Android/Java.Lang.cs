// Stands in for the Android host: java.lang as the bindings see it, with managed objects only.
using System;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>
	/// Base of every Java peer. With no Java behind it a peer keeps the handle it is given, which is
	/// IntPtr.Zero unless a caller hands it another.
	/// </summary>
	public class Object : IJavaObject
	{
		private static readonly Java.Interop.JniPeerMembers members = new XAPeerMembers("java/lang/Object", typeof(Object));

		private IntPtr handle;

		public Object()
		{
		}

		public Object(IntPtr handle, JniHandleOwnership transfer)
		{
			this.handle = handle;
		}

		public IntPtr Handle { get { return handle; } }

		protected virtual IntPtr ThresholdClass { get { return IntPtr.Zero; } }

		protected virtual Type ThresholdType { get { return GetType(); } }

		public virtual Java.Interop.JniPeerMembers JniPeerMembers { get { return members; } }

		protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
		}

		/// <summary>
		/// Finds the managed peer of a Java handle. No Java object exists, so there is none.
		/// </summary>
		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	/// <summary>
	/// Base of a bound Java enum; its constants are peers like any other Java object.
	/// </summary>
	public abstract class Enum : Object
	{
		protected Enum(IntPtr handle, JniHandleOwnership transfer)
			: base(handle, transfer)
		{
		}
	}

	/// <summary>
	/// A boxed Java long; a binding hands it on where Java may answer null.
	/// </summary>
	public sealed class Long : Object
	{
	}

	/// <summary>
	/// A Java exception as .NET code catches it.
	/// </summary>
	public class Throwable : System.Exception, IJavaObject
	{
		public Throwable()
		{
		}

		public Throwable(string message)
			: base(message)
		{
		}

		public IntPtr Handle { get { return IntPtr.Zero; } }

		public void Dispose()
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception()
		{
		}

		public Exception(string message)
			: base(message)
		{
		}
	}

	public class SecurityException : Exception
	{
		public SecurityException(string message)
			: base(message)
		{
		}
	}

	public class Runtime : Object
	{
		/// <summary>
		/// Asks the runtime to run finalizers on exit; the .NET runtime decides that itself.
		/// </summary>
		public static void RunFinalizersOnExit(bool value)
		{
		}
	}
}
