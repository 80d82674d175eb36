using Android.Runtime;
using Delta.Utilities.Xml;

namespace Delta.ContentSystem.Xml
{
	/// <summary>
	/// Xml file from the content, e.g. scene layouts, unit defaults or language tables. XmlData
	/// is null when the content index has no such name or the file cannot be read.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class XmlContent : Content
	{
		public XmlNode XmlData
		{
			get
			{
				Load();
				return CachedData as XmlNode;
			}
		}

		public XmlContent(string setName)
			: base(setName, ContentType.Xml, false)
		{
		}

		protected override object LoadData(string filename)
		{
			return XmlNode.LoadFile(filename, false, true);
		}

		protected override object LoadFallbackData()
		{
			return null;
		}
	}
}
