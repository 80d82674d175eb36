using System.Collections.Generic;
using Android.Runtime;

namespace Delta.ContentSystem
{
	/// <summary>
	/// Native data loaded by native engine and the list of data's using.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class NativeData
	{
		/// <summary>
		/// The shared loaded buffer, whose type depends on the content type.
		/// </summary>
		internal object data; // Reference to buffer
		/// <summary>
		/// Contents sharing the buffer. It is disposed when this list becomes empty.
		/// </summary>
		internal List<Content> usedContents; // List of content class using this data

		internal NativeData(object setData, Content initialContentClass)
		{
			data = setData;
			usedContents = new List<Content>();
			usedContents.Add(initialContentClass);
		}

		public override string ToString()
		{
			return "NativeData " + (data == null ? "" : data.ToString()) + ", usedContents=" + usedContents.Count;
		}
	}
}
