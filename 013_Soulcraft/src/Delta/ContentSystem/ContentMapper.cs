using System.Collections;
using System.Collections.Generic;
using Android.Runtime;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem
{
	/// <summary>
	/// Groups content lists by ContentType and then by name, case-insensitively, with one
	/// dictionary per enum value.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class ContentMapper : IEnumerable<List<ContentData>>
	{
		#region Fields
		private int contentTypeCount;

		// for each content type is a dictionary of names, each content type shares the same dict
		private Dictionary<string, List<ContentData>>[] mapping;
		#endregion

		#region ContentMapper
		public ContentMapper()
		{
			// fill mapping members
			contentTypeCount = EnumHelper.GetCount<ContentType>();
			// Indexes the array by (int)type, which assumes the ContentType values run from 0 to
			// count - 1.
			mapping = new Dictionary<string, List<ContentData>>[contentTypeCount];
			for (int i = 0; i < contentTypeCount; i++)
				mapping[i] = new Dictionary<string, List<ContentData>>(System.StringComparer.InvariantCultureIgnoreCase);
		}
		#endregion

		#region Exists
		/// <summary>Checks if all the content files related to this name exists.</summary>
		public bool Exists(ContentType type, string contentName)
		{
			return mapping[(int)type].ContainsKey(contentName);
		}
		#endregion

		#region Get
		/// <summary>Gets the content files related to this name, or null if there are none.</summary>
		public List<ContentData> Get(ContentType type, string contentName)
		{
			List<ContentData> contentList = null;
			if (mapping[(int)type].TryGetValue(contentName, out contentList))
				return contentList;
			return null;
		}
		#endregion

		#region Add
		/// <summary>Adds a new content file by type. The language name should be well used.</summary>
		public void Add(ContentType type, string contentName, List<ContentData> datas)
		{
			// Throws when the name already exists for that type, ignoring letter case.
			mapping[(int)type].Add(contentName, datas);
		} 
		#endregion

		public HashSet<string> GetKeySet(ContentType type)
		{
			// Returns a copy, so changing it does not affect the mapper.
			return new HashSet<string>(mapping[(int) type].Keys, System.StringComparer.InvariantCultureIgnoreCase);
		}

		#region GetEnumerator
		/// <summary>Loops through all content data files.</summary>
		public IEnumerator<List<ContentData>> GetEnumerator()
		{
			for (int i = 0; i < mapping.Length; i++)
			{
				foreach (List<ContentData> dataList in mapping[i].Values)
				{
					yield return dataList;
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}
}
