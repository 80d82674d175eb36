using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Entities.Units.Skins
{
	[Android.Runtime.Preserve(AllMembers = true)]
	public abstract class BaseSkin : IXmlSavable, INetworkData
	{
		public string HeadBoneName { get; protected set;  }
		public const string BaseSkinKeyword = "BaseSkin";

		public enum SkinType
		{
			Player,
			Pet,
			Weapon
		}

		protected string meshName;

		public string MeshName
		{
			get
			{
				return meshName;
			}
		}

		protected string materialName;

		public string MaterialName
		{
			get
			{
				return materialName;
			}
		}

		protected string titleText;
		public string TitleText
		{
			get
			{
				return titleText;
			}
		}

		protected SecureLong goldPrice;
		public SecureLong GoldPrice
		{
			get
			{
				return goldPrice;
			}
		}

		public string GoldPriceValue
		{
			get
			{
				return GoldPrice.ToString();
			}
		}

		public int Id { get; private set; }

		public Matrix PreviewMatrix;

		public Matrix MainMenuMatrix;

		public SkinType BaseType { get; protected set; }

		public virtual bool IsOwned
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsEquipped
		{
			get
			{
				return false;
			}
		}

		public virtual float Scale
		{
			get
			{
				return 1.0f;
			}
		}

		public virtual string EffectName
		{
			get
			{
				return "";
			}
		}

        public string[] AnimationMetaNames { get; set; }

        /// <summary>
        /// The id comes from each subclass's type enum, so ids are only unique within one SkinType.
        /// </summary>
        public BaseSkin(int id)
		{
			Id = id;
			PreviewMatrix = Matrix.Identity;
			MainMenuMatrix = Matrix.Identity;
		}

		public void SetIdentifier(int identifier)
		{
			//Don't implement this because we don't need identifiers.
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			//Don't implement this because we don't need identifiers.
			return -1;
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			return info.SaveToXml<BaseSkin>(parentNode, BaseSkinKeyword, this);
		}

		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			//No xml parameters in this class.
		}

		/// <summary>
		/// No state is streamed; both sides must build the same skin instance from its type.
		/// </summary>
		public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			//We do not write the id here, because Id must always be immutable throughout any access.
		}

		public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			//We do not read the id here, because Id must always be immutable throughout any access.
		}
	}
}
