/*
 * Displays one active skill as a shop tile and carries out equipping and buying it. Setting
 * ActiveSkill refreshes the tile. Refresh compares the skill with the player's skill in the same
 * slot and with the owned set to choose an equipped, owned or for-sale look. While the stat panel
 * is visible, it also computes the mana cost and cooldown after applying buffs from every equipped
 * item. The gold and soul purchases charge through the root scene and, on success, share
 * AddSkillToPlayer with the free claim. That method records ownership, equips the skill and sets
 * the save flag.
 */
using Soulcraft.Skills;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

using System;

using Panel = Delta.UserInterface.Controls.Panel;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class SkillTile : PriceTile
{
	#region properties

	public string SkillPicture
	{
		// Returns an empty string when the picture panel or its material is missing. Writes are
		// ignored without a panel.
		get => skillPicture == null || skillPicture.DefaultMaterial == null ? "" : skillPicture.DefaultMaterial.Name;
		set
		{
			if (skillPicture != null)
			{
				skillPicture.DefaultMaterial.Name = value;
			}
		}
	}

	public ActiveSkill ActiveSkill
	{
		get => activeSkill;
		set
		{
			activeSkill = value;
			Refresh();
		}
	}

	#endregion properties

	#region private members

	private ActiveSkill activeSkill;
	protected Panel skillPicture;
	protected Panel skillTypePicture;
	private Panel soulIconPanel;

	protected Label unlockLabel;
	protected Panel unlockPanel;

	protected Panel  statPanel;
	private Label manaLabel;
	private Label cooldownLabel;
	private Panel cooldownPanel;
	private Label ownedLabel;

	#endregion private members

	#region constructors

	/// <summary>
	/// The skill counts as owned, as the skills of an owned shape do.
	/// </summary>
	public bool SkillOwned { get; set; }

	public SkillTile() : this(false) { }

	public SkillTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "SkillTile";
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		skillPicture = GetChild<Panel>("SkillPicture");
		skillTypePicture = GetChild<Panel>("SkillTypePicture");
		
		// skillupgradecost panel
		unlockLabel = GetChild<Label>("UnlockLabel");
		unlockPanel = GetChild<Panel>("UnlockPanel");
		soulIconPanel = GetChild<Panel>("SoulIcon2");
		if (soulIconPanel != null)
		{
			soulIconPanel.Visible = false;
		}

		// skillparams panel "Statpanel"
		statPanel = GetChild<Panel>("StatPanel");
		manaLabel = GetChild<Label>("ManacostLabel");
		cooldownLabel = GetChild<Label>("CDLabel");
		cooldownPanel = GetChild<Panel>("CDIcon");
		ownedLabel = GetChild<Label>("OwnedLabel", true);
	}

	public override void InitializeCustomElements()
	{
		base.InitializeCustomElements();
		detailsPopup = Program.RootScene.GetUIInstance<SkillDetailPoup>();
	}

	#endregion engine

	#region logic

	public override void Refresh()
	{
		base.Refresh();

		SkillPicture = activeSkill.MaterialName;
		Title = Localization.Get(activeSkill.Name);

		// Setup skill icon
		if (skillTypePicture != null)
        {
			// The equipment slot decides the type icon and the stat icon. Amulet skills hide the
			// cooldown number and show a button icon that depends on whether they need charging.
			// The other slots show an hourglass with a cooldown.
			switch (activeSkill.Type)
            {
				case EquipmentType.Amulet:
					skillTypePicture.DefaultMaterial.Name = "SubSkillsMagic";
					cooldownLabel.Visible = false;
					if (activeSkill.NeedsCharge)
                    {
						cooldownPanel.DefaultMaterial.Name = "StatIconRbutton";
					}
                    else
                    {
						cooldownPanel.DefaultMaterial.Name = "StatIconXbutton";
					}
					break;
				case EquipmentType.Armor:
					skillTypePicture.DefaultMaterial.Name = "SubSkillsArmor";
					cooldownLabel.Visible = true;
					cooldownPanel.DefaultMaterial.Name = "StatIconsHourglass";
					break;
				case EquipmentType.Boots:
					skillTypePicture.DefaultMaterial.Name = "SubSkillsMovement";
					cooldownLabel.Visible = true;
					cooldownPanel.DefaultMaterial.Name = "StatIconsHourglass";
					break;
				case EquipmentType.Weapon:
					skillTypePicture.DefaultMaterial.Name = "SubSkillsWeapon";
					cooldownLabel.Visible = true;
					cooldownPanel.DefaultMaterial.Name = "StatIconsHourglass";
					break;
			}
		}

		BasePlayer player = Program.RootScene.Player;

		// Clears every overlay first, so only the branch taken below turns its own state on.
		GoldPriceVisible = false;
		SoulPriceVisible = false;
		OwnedVisible = false;
		EquippedVisible = false;
		unlockPanel.Visible = false;

		// The skill array is indexed by equipment type. Equipped means the same concrete skill
		// type sits in that slot, so a different weapon skill in the weapon slot counts as not
		// equipped.
		ActiveSkill skill = player.SkillSystem.Skills[(int)activeSkill.Type];
		bool isEquipped = skill != null &&
			skill.GetType() == activeSkill.GetType();

			if (ownedLabel != null)
			{
				ownedLabel.Text = Localization.Get("tilestate_owned_skill");
			}

			if (isEquipped) // Skill is already equiped
			{
				statPanel.Visible = true;
				DefaultMaterial.BlendColor = TileColor_DarkBlue;
				EquippedVisible = true;
			}
			else
			{
				// A skill counts as owned through the SkillOwned flag or through its type being in
				// the player's owned set.
				if (SkillOwned || player.OwnedSkillSet.Contains(activeSkill.GetType())) // Deal for free
				{
				statPanel.Visible = true;
				DefaultMaterial.BlendColor = TileColor_DarkGreen;
				OwnedVisible = true;
				}
				else // Charge for activ skill
				{
				statPanel.Visible = false;
				// For example, RequiredLevel 10 with player level 8 gives a brown tile with the
				// unlock panel and gold price shown. At level 10 or higher the tile is light green
				// and no price is shown.
				bool skillIsLevelLocked = activeSkill.RequiredLevel > player.Level;
				// convert exp to gold amount
				unlockLabel.Text = Localization.Get("tilecontent_unlock_level", new[] { activeSkill.RequiredLevel.ToString() });
				// Price
				SoulPrice = activeSkill.SoulPrice;
				GoldPrice = activeSkill.GoldPrice;
				// Visibility
				unlockPanel.Visible = skillIsLevelLocked;
				GoldPriceVisible = skillIsLevelLocked;
				SoulPriceVisible = false;
				DefaultMaterial.BlendColor = skillIsLevelLocked ? TileColor_Brown : TileColor_LightGreen;
				}
			}
		
		// Ressources
		if (statPanel.Visible)
		{
			// Melee skills never show stats, even when the branches above made the panel visible.
			if (activeSkill is MeeleSkill)
            {
				statPanel.Visible = false;
            }
            else
            {
				// A fresh BuffProperties is reset for the player's level, then every non-null item
				// adds its buffs, so the displayed costs include gear reductions.
				BuffProperties buffData = new BuffProperties();
				buffData.ResetAccumulators(player.Level, false);
				foreach (var item in player.Items)
				{
					if (item != null)
					{
						foreach (var unitBuff in item.BuffList)
						{
							unitBuff.ApplyValues(buffData);
						}
					}
				}
				activeSkill.SetCaster(player);
				manaLabel.FontColor = TileColor_DarkBlue;
				// The cost is multiplied by the reduction multiplier and cut to a whole number by
				// the cast. For example, 40 times 0.75 shows 30.
				manaLabel.Text = ValueHelper.GetValue((long)(activeSkill.EnergyCost * buffData.GetEnergyCostReductionMultiplier()), 2);

				cooldownLabel.FontColor = TileColor_LightBrown;
				// The "0.#" format keeps at most one decimal: a cooldown of 4 shows "4 s", and 2.5
				// shows "2.5 s".
				cooldownLabel.Text = (activeSkill.Cooldown * buffData.GetCooldownReductionMultiplier()).ToString("0.# s");
			}
		}
	}

	protected override void OnOpenDetailsPopup(BaseElement sender)
	{
		SkillDetailPoup popup = detailsPopup as SkillDetailPoup;
		popup.SkillDetail = activeSkill;
		// Assigning ActiveSkill on the clone triggers its own Refresh, so the popup card matches
		// this tile.
		SkillTile card = Program.RootScene.GetClonedTile<SkillTile>();
		card.ActiveSkill = ActiveSkill;
		popup.LeftCard = card;

		base.OnOpenDetailsPopup(sender);
	}

	public void ForceDetailsPopup(BaseElement sender)
	{
		OnOpenDetailsPopup(sender);
	}

	public void EquipSkill()
	{
		player.SkillSystem.AddSkill(activeSkill);
		dirtyFlag = true;
		// AchievementManager
		Engine.Achievements.AchievementManager.CheckSKillAchievements();
	}

	public bool BuySkillForGold()
	{
		// The charge uses quantity 1 and the skill id. The skill is granted, and true returned,
		// only when the root scene reports success.
		if (rootScene.BuyForGold(activeSkill.GoldPrice, 1, activeSkill.Id))
		{
			AddSkillToPlayer();
			return true;
		}
		return false;
	}

	public bool BuySkillForSoul()
	{
		if (rootScene.BuyForSoul(activeSkill.SoulPrice, 1, activeSkill.Id))
		{
			AddSkillToPlayer();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Grants the skill through the same path as a purchase, without charging.
	/// </summary>
	public void ClaimForFree()
	{
		AddSkillToPlayer();
	}

	private void AddSkillToPlayer()
	{
		// Ownership is recorded before equipping. The root scene's SaveAccountData flag is then
		// set so the new state is written out.
		player.OwnedSkillSet.Add(activeSkill.GetType());
		EquipSkill();
		rootScene.SaveAccountData = true;
	}

	#endregion logic

	#endregion methods
}
