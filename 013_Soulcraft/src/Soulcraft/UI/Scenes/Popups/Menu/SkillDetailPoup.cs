/*
 * Shows an active skill's details in a popup and sets up its main action button. Setting
 * SkillDetail fills the header and text. For a typed skill it also appends the energy cost and
 * cooldown, adjusted by the buffs on the player's items. Open reads that skill, so SkillDetail
 * must be set first. Open then wires button 0 to equip, claim for free or buy for gold. Each
 * handler acts on LeftCard as a SkillTile and then closes through OnBack.
 */
using System;

using Delta.UserInterface;
using Delta.UserInterface.Controls;

using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.Entities.Units;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache(CacheInstance = false)]
	public class SkillDetailPoup : BaseDetailPopup
	{
		ActiveSkill skill;

		/// <summary>
		/// Write-only. Each assignment rebuilds the header and detail text from the localized name
		/// and description before the cost line is added.
		/// </summary>
		public ActiveSkill SkillDetail 
		{
			set
			{
				skill = value;
				HeaderText = Localization.Get(skill.Name);
				string text = Localization.Get(skill.Description);
                DetailText = text;

                // Update buff list for the skill according to player buffs and level.
                if (skill.Type != Soulcraft.Equipment.EquipmentType.Invalid && this.Player != null)
                {
                    skill.SetCaster(this.Player);

                    // A fresh accumulator is built on every assignment, seeded from the player's
                    // level, so buffs from an earlier skill never carry over.
                    BuffProperties properties = new BuffProperties();
                    properties.ResetAccumulators(this.Player.Level, false);
                    foreach (Equipment.Item item in this.Player.Items)
                    {
                        // Empty item slots are null and are skipped; every buff of every other
                        // item adds into the same accumulator.
                        if (item != null)
                        {
                            foreach (Soulcraft.AttributeModifiers.BaseBuff buff in item.BuffList)
                            {
                                buff.ApplyValues(properties);
                            }
                        }
                    }

                    // The reduced cost is truncated to a whole number before formatting. For
                    // example, a cost of 100 with a multiplier of 0.85 gives 85.
                    string resourceCost = ValueHelper.GetValue((long)(skill.EnergyCost * properties.GetEnergyCostReductionMultiplier()), 2);
                    // The "0.# s" format keeps at most one decimal: 10 × 0.85 prints "8.5 s", and
                    // 12 × 1.0 prints "12 s".
                    string cooldown = (skill.Cooldown * properties.GetCooldownReductionMultiplier()).ToString("0.# s");

                    // Only Amulet, Armor and Boots skills get a resource line, each with its own
                    // localized template. Any other valid type keeps the plain description,
                    // although the caster was already set.
                    if (skill.Type == Soulcraft.Equipment.EquipmentType.Amulet)
                    {
                        DetailText = text + Localization.Get("popuptext_magic_resources", resourceCost, cooldown);
                    }
                    else if (skill.Type == Soulcraft.Equipment.EquipmentType.Armor)
                    {
                        DetailText = text + Localization.Get("popuptext_defensive_resources", resourceCost, cooldown);
                    }
                    else if (skill.Type == Soulcraft.Equipment.EquipmentType.Boots)
                    {
                        DetailText = text + Localization.Get("popuptext_movement_resources", resourceCost, cooldown);
                    }
                }
                
            }
		}

		public SkillDetailPoup() : this(false)
		{
		}

		public SkillDetailPoup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Back | ButtonFlags.Center)
		{
			contentName = "NewSkillToBuy";
		}
		
		public override void Open()
		{
			base.Open();

            if (Player != null)
            {
                // Ownership is checked by runtime type, not by instance.
                bool playerHasSkill = Player.OwnedSkillSet.Contains(skill.GetType());
                // Equipped skills are indexed by skill type. The skill counts as in use when that
                // slot holds an instance of the same class.
                ActiveSkill activeSkill = Player.SkillSystem.Skills[(int)skill.Type];
                bool isUsedSkill = ((activeSkill != null) && (activeSkill.GetType() == skill.GetType()));

                // The first three buttons are hidden and stripped of handlers before being
                // reconfigured, so handlers from an earlier Open do not stack.
                if (buttonBar[0] != null)
                {
                    buttonBar[0].Visible = false;
                    buttonBar[0].RemoveAllEventHandlers();
                }
                if (buttonBar[1] != null)
                {
                    buttonBar[1].Visible = false;
                    buttonBar[1].RemoveAllEventHandlers();
                }
                if (buttonBar[2] != null)
                {
                    buttonBar[2].Visible = false;
                    buttonBar[2].RemoveAllEventHandlers();
                }

                // A skill already equipped gets no action button, only Back.
                if (isUsedSkill)
                {
                    if (buttonBar[0] != null)
                    {
                        buttonBar[0].Visible = false;
                    }
                    if (buttonBar[1] != null)
                    {
                        buttonBar[1].Visible = false;
                    }
                }
                else if (playerHasSkill)
                {
                    if (buttonBar[0] != null)
                    {
                        buttonBar[0].Released += OnEquipSkill;
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, 0L);
                    }
                }
                else if (rootScene.Player.Level >= skill.RequiredLevel)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0L);
                    buttonBar[0].Released += OnClaimSkillForFree;
                }
                else
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, skill.GoldPrice);
                    buttonBar[0].Released += OnBuySkillForGold;
                }
            }

			// The Back button is set up even when there is no player.
			if (buttonBar[3] != null)
			{
				rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back, 0L);
			}
		}

		/// <summary>
		/// Resets the pressed state of the sender, then detaches the gold, soul and equip handlers
		/// from the bar.
		/// </summary>
		public override void OnBack(BaseControl sender)
		{
			base.OnBack(sender);
			if(sender != null){ sender.ControlState = ControlState.None; }

            buttonBar[0].Released -= OnBuySkillForGold;
            buttonBar[0].Released -= OnBuySkillForSoul;
            buttonBar[1].Released -= OnBuySkillForSoul;
            buttonBar[0].Released -= OnEquipSkill;
        }

		/// <summary>
		/// Each action handler resets the button state, performs the action on the tile, then
		/// closes the popup through OnBack.
		/// </summary>
		private void OnEquipSkill(BaseControl sender)
        {
			sender.ControlState = ControlState.None;
			(LeftCard as SkillTile).EquipSkill();
			OnBack(sender);
        }

		private void OnBuySkillForGold(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
			(LeftCard as SkillTile).BuySkillForGold();
			OnBack(sender);
		}

		private void OnBuySkillForSoul(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
            (LeftCard as SkillTile).BuySkillForSoul();
			OnBack(sender);
		}

		private void OnClaimSkillForFree(BaseControl sender)
		{
			sender.ControlState = ControlState.None;
            (LeftCard as SkillTile).ClaimForFree();
			OnBack(sender);
		}
	}
}
