/*
 * Shows which of five essence boosters (light, fire, earth, water, air) the current player owns.
 * AssignReferences must run first: it finds the child panels by name, gives each icon its essence
 * material and each background the "BoosterWheel" material, and hides the skill-type panels and
 * the slot buttons. Refresh then reads the player's Booster flags and tints each icon and its
 * background white when the booster is owned, or dark grey when it is not.
 */
using Delta.UserInterface;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using System;
using w = Soulcraft.UI.Scenes;
using e = Soulcraft.Entities.Environment;
using c = Soulcraft.Entities.Units.Player;
using s = Soulcraft.Helpers;
using h = Soulcraft.Helpers.Recommendations;
using t = Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Booster;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Tiles
{
	[UICache]
	[HideFromEditor]
	public class BoosterOverviewTile : t.BaseTile
	{
		public BoosterOverviewTile() : this(false) { }

		public BoosterOverviewTile(bool constructFromContent)
			: base(constructFromContent)
		{
			// The skill-slot children of this content are reused for essences: fire goes in the
			// weapon slot, earth in magic, water in movement, air in armor and light in the yellow
			// buff slot.
			contentName = "EquippedSkillsTile";
		}

		/// <summary>
		/// Every field below is set in AssignReferences and written again by Refresh, so Refresh
		/// must not run before AssignReferences.
		/// </summary>
		Label headLine;

		/// <summary>
		/// These four panels are only looked up and hidden; nothing else reads them.
		/// </summary>
		Panel weaponPanel, magicPanel, movementPanel, armorPanel;
		Panel lightBoosterBackgroundPanel;
		Panel fireBoosterBackgroundPanel;
		Panel earthBoosterBackgroundPanel;
		Panel waterBoosterBackgroundPanel;
		Panel airBoosterBackgroundPanel;
		Panel fireBoosterPanel;
		Panel earthBoosterPanel;
		Panel waterBoosterPanel;
		Panel airBoosterPanel;
		Panel lightBoosterPanel;

		public override void AssignReferences()
		{
            base.AssignReferences();

            headLine = GetChild<Label>("Headline");
            headLine.Text = Delta.UserInterface.I18n.Localization.Get("tilehead_booster");

            fireBoosterPanel = GetChild<Panel>("WeaponSkillPicture");
            // Adding a string to an enum uses the enum's name, so Fire gives the material name
            // "EssenceFire"; the other four follow the same pattern.
            fireBoosterPanel.DefaultMaterial.Name = "Essence" + e.LifeTimeEntities.EssenceType.Fire;
            fireBoosterPanel.Scale = 0.7f;

            earthBoosterPanel = GetChild<Panel>("MagicSkillPicture");
            earthBoosterPanel.DefaultMaterial.Name = "Essence" + e.LifeTimeEntities.EssenceType.Earth;
            earthBoosterPanel.Scale = 0.7f;

            waterBoosterPanel = GetChild<Panel>("MovementSkillPicture");
            waterBoosterPanel.DefaultMaterial.Name = "Essence" + e.LifeTimeEntities.EssenceType.Water;
            waterBoosterPanel.Scale = 0.7f;

            airBoosterPanel = GetChild<Panel>("ArmorSkillPicture");
            airBoosterPanel.DefaultMaterial.Name = "Essence" + e.LifeTimeEntities.EssenceType.Air;
            // Air and light icons are scaled to 0.65 rather than 0.7, matching each other but not
            // the other three.
            airBoosterPanel.Scale = 0.65f;

            lightBoosterPanel = GetChild<Panel>("YellowBuffIcon");
            lightBoosterPanel.DefaultMaterial.Name = "Essence" + e.LifeTimeEntities.EssenceType.Light;
            // Only the light icon and its background are forced visible; the other four keep
            // whatever visibility the content gives them.
            lightBoosterPanel.Visible = true;
            lightBoosterPanel.Scale = 0.65f;
            
            
            lightBoosterBackgroundPanel = GetChild<Panel>("YellowBuff");
            lightBoosterBackgroundPanel.DefaultMaterial.Name = "BoosterWheel";
            lightBoosterBackgroundPanel.Visible = true;

            fireBoosterBackgroundPanel = GetChild<Panel>("WeaponSkill");
            fireBoosterBackgroundPanel.DefaultMaterial.Name = "BoosterWheel";

            earthBoosterBackgroundPanel = GetChild<Panel>("MagicSkill");
            earthBoosterBackgroundPanel.DefaultMaterial.Name = "BoosterWheel";

            waterBoosterBackgroundPanel = GetChild<Panel>("MovementSkill");
            waterBoosterBackgroundPanel.DefaultMaterial.Name = "BoosterWheel";

            airBoosterBackgroundPanel = GetChild<Panel>("ArmorSkill");
            airBoosterBackgroundPanel.DefaultMaterial.Name = "BoosterWheel";

            weaponPanel = GetChild<Panel>("WeaponSkillType");
			weaponPanel.Visible = false;

			magicPanel = GetChild<Panel>("MagicSkillType");
			magicPanel.Visible = false;

			armorPanel = GetChild<Panel>("ArmorSkillType");
			armorPanel.Visible = false;

			movementPanel = GetChild<Panel>("MovementSkillType");
			movementPanel.Visible = false;

			// Colorize tile
			DefaultMaterial.BlendColor = TileColor_DarkBlue;

			//Disable touch reactions for equipment slots
			GetChild<Button>("WeaponSkillButton").Visible = false;
			GetChild<Button>("MagicSkillButton").Visible = false;
			GetChild<Button>("MovementSkillButton").Visible = false;
			GetChild<Button>("ArmorSkillButton").Visible = false;
			GetChild<Button>("GuardianSkillButton").Visible = false;
		}

		public override void Refresh()
		{
			base.Refresh();

            // The player is read again on each refresh, so the tints follow the current ownership
            // flags rather than a cached copy.
            c.BasePlayer player = Program.RootScene.Player;
            

            // Booster is indexed by the enum value minus one, so an essence type with value 1
            // reads slot 0. An owned booster is drawn untinted (white); an unowned one is darkened
            // to 20% grey at full alpha.
            lightBoosterPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Light - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            fireBoosterPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Fire - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            earthBoosterPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Earth - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            waterBoosterPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Water - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            airBoosterPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Air - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);

            // Backgrounds use the same test as the icons, so each icon and its wheel brighten or
            // dim together.
            lightBoosterBackgroundPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Light - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            fireBoosterBackgroundPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Fire - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            earthBoosterBackgroundPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Earth - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            waterBoosterBackgroundPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Water - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
            airBoosterBackgroundPanel.DefaultMaterial.BlendColor = player.Booster[(int)e.LifeTimeEntities.EssenceType.Air - 1] ? Color.White : new Color(0.2f, 0.2f, 0.2f, 1f);
		}
	}
}
