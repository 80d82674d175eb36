// Stands in for the Android host: the Java.Interop peer tables of the bindings, with no Java virtual machine behind them.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Interop
{
	public interface IJavaPeerable : IDisposable
	{
	}

	/// <summary>
	/// A reference to a Java object; IntPtr.Zero is Java's null.
	/// </summary>
	public struct JniObjectReference
	{
		public JniObjectReference(IntPtr handle)
		{
			Handle = handle;
		}

		public IntPtr Handle { get; }
	}

	/// <summary>
	/// A Java class, found by its JNI name.
	/// </summary>
	public sealed class JniType
	{
		public JniType(string classname)
		{
			PeerReference = new JniObjectReference(JNIEnv.FindClass(classname));
		}

		public JniObjectReference PeerReference { get; }
	}

	/// <summary>
	/// The static fields of a Java class, read by "name.signature".
	/// </summary>
	public sealed class JniStaticFields
	{
		private readonly JniPeerMembers members;

		internal JniStaticFields(JniPeerMembers members)
		{
			this.members = members;
		}

		public JniObjectReference GetObjectValue(string encodedMember)
		{
			int dot = encodedMember.IndexOf('.');
			IntPtr classHandle = members.JniPeerType.PeerReference.Handle;
			IntPtr field = JNIEnv.GetStaticFieldID(classHandle, encodedMember.Substring(0, dot), encodedMember.Substring(dot + 1));
			return new JniObjectReference(JNIEnv.GetStaticObjectField(classHandle, field));
		}
	}

	/// <summary>
	/// Ties a managed peer type to the Java class that it binds; the class is looked up on first use.
	/// </summary>
	public class JniPeerMembers
	{
		private JniType jniPeerType;

		public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
		{
			JniPeerTypeName = jniPeerTypeName;
			ManagedPeerType = managedPeerType;
			StaticFields = new JniStaticFields(this);
		}

		public string JniPeerTypeName { get; }

		public Type ManagedPeerType { get; }

		public JniType JniPeerType
		{
			get { return jniPeerType ??= new JniType(JniPeerTypeName); }
		}

		public JniStaticFields StaticFields { get; }
	}

	/// <summary>
	/// The runtime's table from Java class names to managed types, filled per Java package by
	/// each binding assembly.
	/// </summary>
	public static class TypeManager
	{
		private static readonly Dictionary<string, Converter<string, Type>> packageLookups =
			new Dictionary<string, Converter<string, Type>>();

		public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
		{
			lock (packageLookups)
			{
				for (int index = 0; index < packages.Length; index++)
				{
					packageLookups[packages[index]] = lookups[index];
				}
			}
		}

		/// <summary>
		/// Finds "javaType:Managed.Type" in the mappings and gives the managed name, or null.
		/// </summary>
		public static string LookupTypeMapping(string[] mappings, string javaType)
		{
			string prefix = javaType + ":";
			foreach (string mapping in mappings)
			{
				if (mapping.StartsWith(prefix, StringComparison.Ordinal))
				{
					return mapping.Substring(prefix.Length);
				}
			}
			return null;
		}
	}
}

namespace Android.Runtime
{
	public class XAPeerMembers : Java.Interop.JniPeerMembers
	{
		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType)
			: base(jniPeerTypeName, managedPeerType)
		{
		}

		public XAPeerMembers(string jniPeerTypeName, Type managedPeerType, bool isInterface)
			: base(jniPeerTypeName, managedPeerType)
		{
		}
	}
}
