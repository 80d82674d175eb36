using System;

namespace Delta.Utilities.Helpers.Preloading
{
	/// <summary>
	/// Attribute for UISettings classes. Classes that are marked with this attribute can be serialized to the UICache file.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class UICacheAttribute : Attribute
	{
		public bool AutoAssignReferences { get; set; }

		/// <summary>
		/// Whether the instance is written to the UICache file.
		/// </summary>
		public bool CacheInstance { get; set; }

		public UICacheAttribute()
		{
			CacheInstance = true;
		}

		public UICacheAttribute(bool autoAssignReferences)
			: this()
		{
			AutoAssignReferences = autoAssignReferences;
		}

		public static bool IsUICacheType(Type wantedType)
		{
			// inherit is false, so the attribute on a base class does not count.
			object[] attribs = wantedType.GetCustomAttributes(typeof(UICacheAttribute), false);
			return (attribs.Length > 0);
		}

		public static bool IsAutoAssignReferencesType(Type type)
		{
			bool returnValue = false;

			object[] attribs = type.GetCustomAttributes(typeof(UICacheAttribute), false);
			if (attribs.Length > 0)
			{
				// Only one instance is allowed per type, so the first entry is the one to read.
				// Unmarked types give false.
				returnValue = (attribs[0] as UICacheAttribute).AutoAssignReferences;
			}

			return returnValue;
		}
	}
}
