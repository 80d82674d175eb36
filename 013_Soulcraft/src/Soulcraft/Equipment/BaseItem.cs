/*
 * Defines the shop item every equipment piece derives from: naming, pricing, XML persistence,
 * ordering and network sync. Assigning Level or BaseSoulPrice calls the virtual UpdatePrices hook.
 * The read-only price properties apply DiscountPercentage whenever OfferType is Active or Expired.
 * SaveToXml and LoadFromXml handle the same attributes in InstanceMode, and WriteToStream and
 * ReadFromStream use the same field order, so each pair must change together.
 */
using System;
using System.Globalization;
using System.IO;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Helpers;
using Soulcraft.Interfaces;
using Soulcraft.Multiplayer;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Equipment
{
	public class BaseItem : IShopItem, IXmlSavable, IComparable, INetworkObject, INetworkData
	{
		/// <summary>
		/// Element name that SaveToXml passes to info.SaveToXml for every item node.
		/// </summary>
		public const string ItemKeyword = "Item";

		/// <summary>
		/// Attribute names shared by SaveToXml and LoadFromXml; renaming one stops saved data from
		/// loading.
		/// </summary>
		private const string NameProperty = "Name";

		private const string DescriptionProperty = "Description";

		private const string MaterialNameProperty = "MaterialName";

		private const string ItemTypeProperty = "ItemType";

		private const string SoulPriceProperty = "SoulPrice";

		private const string GoldPriceProperty = "GoldPrice";

		private const string LevelProperty = "Level";

		/// <summary>
		/// Backing field for Level; its setter also calls UpdatePrices.
		/// </summary>
		private int level;

		// Private fields

		/// <summary>
		/// This value is good for all the items and can be multiplied by a number or a multiplier to create the final price for that particular item
		/// </summary>
		protected SecureLong soulPrice;

		/// <summary>
		/// Undiscounted gold price; UpdatePricesFromLevel sets it and the GoldPrice property
		/// discounts it.
		/// </summary>
		protected SecureLong goldPrice;

		/// <summary>
		/// Cache for the Material property, filled on first access.
		/// </summary>
		private Material2D material;

		/// <summary>
		/// Per-slot factor passed to ItemHelper.GetItemGoldPrice; constructors set 0.6 here and
		/// BootsItem raises it to 0.8.
		/// </summary>
		protected float slotGoldMultiplier;

		/// <summary>
		/// Backing value for BaseSoulPrice, stored in XML under the SoulPrice attribute.
		/// </summary>
		private long baseSoulPrice;

		private int identifier;

		// Properties and fields

		public static readonly SecureLong DiscountPercentage = 75;

		public string WidgetFullTypeName => "Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget";

		public string Name { get; protected set; }

		public string Description { get; protected set; }

		public int Level
		{
			get => level;
			protected set
			{
				level = value;
				this.UpdatePrices();
			}
		}

		/// <summary>
		/// For a discounted offer, a soulPrice of 200 gives 200 * 75 / 100 = 150; the multiply
		/// happens before the integer divide, so less is lost to truncation.
		/// </summary>
		public SecureLong SoulPrice
		{
			get
			{
				if (OfferType == OfferType.Active || OfferType == OfferType.Expired)
				{
					return soulPrice * (long)DiscountPercentage / 100;
				}
				return soulPrice;
			}
		}

		public string SoulPriceValue => ValueHelper.GetValue((long)SoulPrice, 2);

		/// <summary>
		/// Applies Item.SellPercentage to the possibly discounted SoulPrice and truncates the
		/// result to a whole long.
		/// </summary>
		public SecureLong SoulPriceSell => (long)(SoulPrice * Item.SellPercentage);

		public string SoulPriceSellValue => ValueHelper.GetValue((long)SoulPriceSell, 2);

		public SecureLong GoldPrice
		{
			get
			{
				if (OfferType == OfferType.Active || OfferType == OfferType.Expired)
				{
					return goldPrice * (long)DiscountPercentage / 100;
				}
				return goldPrice;
			}
		}

		/// <summary>
		/// Unlike SoulPriceValue, this is the raw number with no ValueHelper formatting.
		/// </summary>
		public string GoldPriceValue => GoldPrice.ToString();

		public EquipmentType Type { get; set; }

		public OfferType OfferType { get; set; }

		/// <summary>
		/// Builds the material once, on the first read with a non-empty MaterialName, then reuses
		/// it; it returns null while the name is empty.
		/// </summary>
		public Material2D Material
		{
			get
			{
				if (material == null && !string.IsNullOrEmpty(MaterialName))
				{
					material = new Material2D(MaterialName) { DrawLayer = RenderLayer.UI };
				}
				return material;
			}
		}

		public string MaterialName { get; set; }

		public bool RemoveOnLevelEnd { get; set; }

		/// <summary>
		/// Setting this calls UpdatePrices, so derived prices follow the new base.
		/// </summary>
		protected long BaseSoulPrice
		{
			get => baseSoulPrice;
			set
			{
				baseSoulPrice = value;
				UpdatePrices();
			}
		}

		// Constructors

		public BaseItem()
		{
			Name = "";
			Description = "";
			MaterialName = "";
			// Level's setter calls the virtual UpdatePrices, so a subclass override runs here
			// before the subclass constructor body has set its own fields.
			Level = 0;
			slotGoldMultiplier = 0.6f;

			// The id stays -1 until it is assigned or read in ReadFromStream.
			NetworkId = -1;
			Sync = SyncMode.OnlyCreate;
		}

		public BaseItem(int level)
		{
			Name = "";
			Description = "";
			MaterialName = "";
			Level = 0;
			slotGoldMultiplier = 0.6f;

			NetworkId = -1;
			Sync = SyncMode.OnlyCreate;

			// Setup runs last, after all defaults are in place, and may be overridden.
			Setup(level);
		}

		// Private and public methods

		protected virtual long GetItemBasePrice(bool addRandomizer)
		{
			// The base is 10; with addRandomizer a random bonus is added, drawn with bounds 0 and
			// randomRange + 1.
			long result = 10;
			if (addRandomizer)
			{
				int randomRange = 2;
				result += RandomHelper.RandomInt(0, randomRange + 1);
			}
			return result;
		}

		public virtual string GetItemName()
		{
			// Picks one of the numbered name variants for the localization key; Weapon and Invalid
			// fall through to an empty name, and Potion has a single key.
			int value = RandomHelper.RandomInt(1, 7);
			switch (Type)
			{
				case EquipmentType.Weapon:
					break;

				case EquipmentType.Amulet:
					return Localization.Get("item_amulet_var" + value);

				case EquipmentType.Boots:
					return Localization.Get("item_boots_var" + value);

				case EquipmentType.Armor:
					return Localization.Get("item_armor_var" + value);

				case EquipmentType.SecondaryGem:
					return Localization.Get("item_gem_var" + value);

				case EquipmentType.Helmet:
					return Localization.Get("item_helmet_var" + value);

				case EquipmentType.Potion:
					return Localization.Get("item_potion");

				case EquipmentType.Invalid:
					break;
			}
			return "";
		}

		public virtual BaseItem Clone()
		{
			// Activator.CreateInstance needs a public parameterless constructor on the runtime
			// type. Only the fields below are copied, and BaseSoulPrice is set after Level, so the
			// price update it triggers sees the copied level.
			var temp = (BaseItem)Activator.CreateInstance(GetType());
			temp.Level = Level;
			temp.Name = Name;
			temp.Description = Description;
			temp.MaterialName = MaterialName;
			temp.Type = Type;
			temp.BaseSoulPrice = BaseSoulPrice;
			return temp;
		}

		public virtual void Setup(int level, float qualityMultiplier = 1.0f)
		{
			Level = level;
		}

		/// <summary>
		/// Empty hook that the Level and BaseSoulPrice setters call.
		/// </summary>
		protected virtual void UpdatePrices()
		{
		}

		public virtual void UpdatePricesFromLevel(int level, int buffCount)
		{
			// Calculate new price multiplier

			float multiplier = 1;
			// buffCount 1 or 2 keeps multiplier 1, 3 gives 1.25 and 4 gives 1.5; any other count
			// keeps 1. For example, with 3 buffs and GetItemGoldPrice returning 100, goldPrice
			// becomes 1.25 * 100 * 6 = 750. The level argument is used, not the Level property.
			switch (buffCount)
			{
				case 1:
					multiplier = 1f;
					break;

				case 2:
					multiplier = 1f;
					break;

				case 3:
					multiplier = 1.25f;
					break;

				case 4:
					multiplier = 1.5f;
					break;
			}

			// Update price variable

			goldPrice = (long)(multiplier * ItemHelper.GetItemGoldPrice(slotGoldMultiplier, level) * 6);
		}

		public void SetIdentifier(int identifier)
		{
			this.identifier = identifier;
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			// When asked, it reports 1 instead of the stored identifier.
			if (tellIfIdentifierNeeded)
			{
				return 1;
			}
			return identifier;
		}

		public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			// info.SaveToXml creates the node; attributes are added only in InstanceMode, and the
			// invariant culture keeps the numbers parseable by LoadFromXml on any locale.
			XmlNode node = info.SaveToXml<BaseItem>(parentNode, ItemKeyword, this);
			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				node.AddAttribute(NameProperty, Name);
				node.AddAttribute(DescriptionProperty, Description);
				node.AddAttribute(MaterialNameProperty, MaterialName);
				node.AddAttribute(LevelProperty, Level.ToString(CultureInfo.InvariantCulture.NumberFormat));

				node.AddAttribute(ItemTypeProperty, ((int)Type).ToString(CultureInfo.InvariantCulture.NumberFormat));
				node.AddAttribute(SoulPriceProperty, BaseSoulPrice.ToString(CultureInfo.InvariantCulture.NumberFormat));
			}
			return node;
		}

		public virtual void LoadFromXml(XmlNode node, XmlInfo info)
		{
			if (info.Mode == LoadSaveMode.InstanceMode)
			{
				Name = node.GetAttribute(NameProperty);
				Description = node.GetAttribute(DescriptionProperty);
				MaterialName = node.GetAttribute(MaterialNameProperty);
				// int.Parse and long.Parse throw if an attribute is not a number; Level and
				// BaseSoulPrice each trigger UpdatePrices as they are assigned.
				Level = int.Parse(node.GetAttribute(LevelProperty), CultureInfo.InvariantCulture.NumberFormat);

				Type = (EquipmentType)int.Parse(node.GetAttribute(ItemTypeProperty), CultureInfo.InvariantCulture.NumberFormat);
				BaseSoulPrice = long.Parse(node.GetAttribute(SoulPriceProperty), CultureInfo.InvariantCulture.NumberFormat);
			}
		}

		public virtual int CompareTo(object obj)
		{
			// A non-Item argument always returns 1.
			if (obj is Item item)
			{
				int result = 0;
				// Result is the reversed name comparison, so equal names give 0.
				result += item.Name.CompareTo(Name);
				return result;
			}
			return 1;
		}

		public int NetworkId { get; set; }

		public SyncMode Sync { get; set; }

		public bool WantSync { get; set; }

		public virtual void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
		{
			if (mode == ReadWriteMode.Full)
			{
				// The item is registered before NetworkId is written; NetworkId, Level and Type
				// are written as Int32 values, in the order ReadFromStream reads them.
				MultiplayerSystem.Instance.ObjectManager.Register(this);
				writer.Write(NetworkId);
				writer.Write(Level);
				writer.Write((int)Type);
			}
		}

		public virtual void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
		{
			if (mode == ReadWriteMode.Full)
			{
				NetworkId = reader.ReadInt32();
				// Registration happens only after NetworkId has been read, so the object is
				// registered under the received id.
				MultiplayerSystem.Instance.ObjectManager.Register(this);
				Level = reader.ReadInt32();
				Type = (EquipmentType)reader.ReadInt32();
			}
		}
	}
}
