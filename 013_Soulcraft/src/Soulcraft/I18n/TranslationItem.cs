/*
 * Holds one localisation entry, a key and its translated text. Stores it in XML as a
 * TranslationItem node that carries both values as attributes.
 */
using System.Linq;

using Delta.Utilities.Xml;

namespace Soulcraft.I18n
{
	/// <summary>
	/// A tranlated object.
	/// If you change this class, you should delete the I18n file, so it is reloaded from the Assets folder.
	/// That way old files don't introduce invalid data, if the data file is loaded/updated from the network after.
	/// </summary>
	public class TranslationItem : IXmlSavable
	{
		// Xml
		public const string TranslationItemKeyword = "TranslationItem";
		private const string KeyProperty = "Key";
		private const string TranslationProperty = "Translation";

		// Public
		public string Key { get; set; }
		public string Translation { get; set; }

		/// <summary>
		/// Default ctor.
		/// </summary>
		public TranslationItem()
		{
			// These start as empty strings rather than null, so an item created for loading has
			// usable values before LoadFromXml runs.
			Key = "";
			Translation = "";
		}
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="translation"></param>
		public TranslationItem(string key, string translation)
		{
			Key = key;
			Translation = translation;
		}

		#region Identifier
		public void SetIdentifier(int identifier)
		{
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			// Together with the empty SetIdentifier, this means items carry no identifier,
			// whatever tellIfIdentifierNeeded says.
			return -1;
		}
		#endregion

		#region Load/Save
		// Save
		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			// info.SaveToXml creates the child node under parentNode. The attribute names are the
			// ones LoadFromXml reads, so Key and Translation round-trip between save and load.
			XmlNode node = info.SaveToXml<TranslationItem>(parentNode, TranslationItemKeyword, this);
			node.AddAttribute(KeyProperty, Key);
			node.AddAttribute(TranslationProperty, Translation);
			return node;
		}

		// Load
		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			Key = node.GetAttribute(KeyProperty, false);
			Translation = node.GetAttribute(TranslationProperty, false);
		}
		#endregion
	}
}
