using Delta.Utilities.Xml;
using System;
using Delta.Utilities.Helpers;
using Soulcraft.Progress;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Skills.Shapes.Basic;
using Soulcraft.Skills.Shapes.Thief;
using Soulcraft.Skills.Shapes.Veteran;
using Soulcraft.Skills.Shapes.Viking;
using Soulcraft.UI.Notifications.Tutorial;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Skills.Shapes
{
	/// <summary>
	/// One hero form entry from the catalogue XML. Skill names are built from Type, and the other
	/// values come from attributes.
	/// </summary>
	public class ShapeData : IXmlSavable
	{
		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string ShapeDataKeyword = "ShapeData";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string TypeKeyword = "ShapeIdentifier";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string IsOnSaleKeyword = "IsOnSale";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string EnabledKeyword = "Enabled";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string LevelFilenameKeyword = "TutorialFilename";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string ComboHitActivationKeyword = "ComboHitActivation";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string ComboHitStepKeyword = "ComboHitStep";

		/// <summary>
		/// A keyword used in the global XML file.
		/// </summary>
		private const string RageHitStepKeyword = "RageHitStep";

		#region Properties
		/// <summary>
		/// Identifier for stored values this skill manages.
		/// </summary>
		public SkinId Type { get; set; }

		public string WeaponSkillName { get; private set; }
		public string MagicSkillName { get; private set; }
		public string ArmorSkillName { get; private set; }
		public string MovementSkillName { get; private set; }
		public bool IsOnSale { get; private set; }
		public bool Enabled { get; private set; }
		public string LevelFilename { get; private set; }
		public int ComboHitActivation { get; private set; }
		public int ComboHitStep { get; private set; }
		public int RageHitStep { get; private set; }

		/// <summary>
		/// Runtime flag only. SaveToXml and LoadFromXml never write or read it.
		/// </summary>
		public bool PlayedAlready { get; set; }


		#endregion


		public ShapeData()
			: this(SkinId.Viking, false, false)
		{
		}

		/// <summary>
		/// Type must be set before SetNames, because SetNames reads the Type property, not its
		/// parameter.
		/// </summary>
		public ShapeData(SkinId type, bool isOnSale, bool enabled)
		{
			Type = type;
			SetNames(type);
			IsOnSale = isOnSale;
			Enabled = enabled;
			PlayedAlready = false;
		}

		/// <summary>
		/// Derives skill names from Type, for example Viking gives "VikingWeaponSkill". It also
		/// resets the filename and the hit values (10, 5, 25).
		/// </summary>
		private void SetNames(SkinId type)
		{
			WeaponSkillName = Type.ToString() + "WeaponSkill";
			MagicSkillName = Type.ToString() + "MagicSkill";
			ArmorSkillName = Type.ToString() + "ArmorSkill";
			MovementSkillName = Type.ToString() + "MovementSkill";
			LevelFilename = "";
			ComboHitActivation = 10;
			ComboHitStep = 5;
			RageHitStep = 25;
		}

		/// <summary>
		/// ShapeData carries no identifier. GetIdentifier always returns -1.
		/// </summary>
		public void SetIdentifier(int identifier)
		{
			//Nothing.
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded)
		{
			return -1;
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			XmlNode node = info.SaveToXml(parentNode, ShapeDataKeyword, this);

			node.AddAttribute(TypeKeyword, Type.ToString());
			// bool.ToString writes "True" or "False", which bool.Parse in LoadFromXml reads back.
			node.AddAttribute(IsOnSaleKeyword, IsOnSale.ToString());
			node.AddAttribute(EnabledKeyword, Enabled.ToString());
			node.AddAttribute(LevelFilenameKeyword, LevelFilename);
			node.AddAttribute(ComboHitActivationKeyword, ComboHitActivation.ToString());
			node.AddAttribute(ComboHitStepKeyword, ComboHitStep.ToString());
			node.AddAttribute(RageHitStepKeyword, RageHitStep.ToString());

			return node;
		}


		public void LoadFromXml(XmlNode node, XmlInfo info)
		{
			Type = EnumHelper.ToEnum<SkinId>(node.GetAttribute(TypeKeyword, false));
			// SetNames runs first so names match the loaded Type. The attributes read after it
			// override its defaults.
			SetNames(Type);
			IsOnSale = bool.Parse(node.GetAttribute(IsOnSaleKeyword, false));
			Enabled = bool.Parse(node.GetAttribute(EnabledKeyword, false));
			LevelFilename = node.GetAttribute(LevelFilenameKeyword, false);
			ComboHitActivation = int.Parse(node.GetAttribute(ComboHitActivationKeyword, false), System.Globalization.CultureInfo.InvariantCulture);
			ComboHitStep = int.Parse(node.GetAttribute(ComboHitStepKeyword, false), System.Globalization.CultureInfo.InvariantCulture);
			RageHitStep = int.Parse(node.GetAttribute(RageHitStepKeyword, false), System.Globalization.CultureInfo.InvariantCulture);
		}

	}
}
