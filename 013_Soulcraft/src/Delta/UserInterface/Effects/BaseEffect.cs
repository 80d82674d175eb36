/*
 * Base for UI effects: subclasses override Update and Draw and may read Parent's draw area, while
 * SaveToXml writes the effect through XmlInfo under the "Effect" keyword.
 */
using Delta.UserInterface.Base;
using Delta.Utilities.Xml;

namespace Delta.UserInterface.Effects
{
	public abstract class BaseEffect : IXmlSavable
	{
		public const string Keyword = "Effect";

		public BaseElement Parent;

		public BaseEffect()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void Draw()
		{
		}

		public void SetIdentifier(int identifier)
		{
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}

		public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			return info.SaveToXml(parentNode, BaseEffect.Keyword, this);
		}

		public virtual void LoadFromXml(XmlNode node, XmlInfo info)
		{
		}
	}
}
