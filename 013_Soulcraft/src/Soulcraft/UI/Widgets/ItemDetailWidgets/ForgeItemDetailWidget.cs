/*
 * Forge version of the item detail panel. It adds a gold-priced upgrade button and a close button
 * to the base widget. SetItem fills in the price from the item and the player's level, then
 * recomputes the button states. Clicking upgrade raises the Upgrade event with the shown item and
 * reports the gold spend to a tracking service; the widget itself does not take any gold.
 */
using Delta.InputSystem;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Scenes;
using BralaVan;
using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering;
using Delta.ContentSystem;
using Delta.ContentSystem.Xml;
using Delta;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Soulcraft.UI.Buttons;
using Soulcraft.Equipment;
using Soulcraft.I18n;
namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    public class ForgeItemDetailWidget : BaseItemDetailWidget
    {
        /// <summary>
        /// The limit is inclusive: an item at level 70 can still be upgraded, but one at level 71
        /// cannot.
        /// </summary>
        public const int MaxForgeLevel = 70;

        public delegate void BuyCallback(Item upgradedItem);
        public event BuyCallback Upgrade;

        private GoldButton upgradeButton;
        private Button cancelButton;

        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;
                    // Both child buttons draw one layer above the panel.
                    RenderLayer newLayer = (RenderLayer)((int)value + 1);

                    upgradeButton.Layer = newLayer;
                    cancelButton.Layer = newLayer;
                }
            }
        }
        public ForgeItemDetailWidget()
        {
            this.Identifier = "ForgeItemDetailWidget";
            this.BlendColor = new Color(215f / 255f, 175f / 255f, 251f / 255f, 1f);
            RenderLayer renderLayer = this.Layer;


            // Positions are relative to the widget's own area. Both buttons sit 35/256 left of the
            // center line and stack above the bottom margin: close is 31.5/512 up and upgrade is
            // 63/512 up.
            this.cancelButton = new Button
            {
                Position = new Point(this.LocalArea.Center.X - 35.0f / 256f - this.LocalArea.Left, this.LocalArea.Bottom - 6.25f / 256f - 31.5f / 512f - this.LocalArea.Top),
                Layer = (RenderLayer)((int)renderLayer + 1),
                I18nIdentifier = "menu_close"
            };

            this.cancelButton.Clicked += this.CancelButtonClicked;
            base.Add(this.cancelButton);

            this.upgradeButton = new GoldButton
            {
                Position = new Point(this.LocalArea.Center.X - 35.0f / 256f - this.LocalArea.Left, this.LocalArea.Bottom - 6.25f / 256f - 63f / 512f - this.LocalArea.Top),
                Layer = (RenderLayer)((int)renderLayer + 1),
                ClickSoundName = "general_skill_level_up"
            };

            this.upgradeButton.Clicked += this.GoldButtonClicked;
            base.Add(this.upgradeButton);
        }

        public override void Preload()
        {
            base.Preload();
            if (upgradeButton != null)
                upgradeButton.Preload();

            if (cancelButton != null)
                cancelButton.Preload();
        }

        public override void SetItem(Item newItem, Item itemToCompare, BasePlayer player)
        {
            base.SetItem(newItem, itemToCompare, player);
            // Disabled first, so that a null item leaves the button disabled; UpdateButtonStates
            // below may enable it again.
            this.upgradeButton.State = ControlState.Disabled;
            if (newItem != null)
            {
                this.upgradeButton.Value = newItem.GetUpgradePrice(player.Level);
                this.upgradeButton.Text = Language.Get("menu_forge");
            }

            this.UpdateButtonNavigationsStates();
            this.UpdateButtonStates();

        }

        public override void UpdateButtonStates()
        {
            base.UpdateButtonStates();
            // The state changes only on page 0; on any other page the button keeps the state it
            // already had.
            if (this.Equipment != null && this.currentPage == 0)
            {
                if (this.Equipment.Level <= MaxForgeLevel)
                {
                    this.upgradeButton.State = ControlState.Enabled;
                    return;
                }
                this.upgradeButton.State = ControlState.Disabled;
            }
        }

        private void GoldButtonClicked(BaseUIElement sender, Command inputData)
        {
            Item itemToUpgrade = this.Equipment;
            if (itemToUpgrade != null)
            {
                // With no subscriber, nothing is upgraded and nothing is tracked.
                if (this.Upgrade != null)
                {
                    this.Upgrade(itemToUpgrade);
                    HoneyTracks.GameCurrency gameCurrency = new HoneyTracks.GameCurrency();
                    gameCurrency.Add("Gold", upgradeButton.Value.ToString());
                    // The tracked item id joins the type and the level, so a type Sword at level
                    // 12 gives Sword12.
                    HoneyTracks.Tracking.GetInstance().TrackVirtualGoodsFeaturePurchase("Upgrade", itemToUpgrade.Type.ToString() + itemToUpgrade.Level.ToString(), upgradeButton.Value, gameCurrency, 1, false);
                }
            }
            // The input is marked handled even when there is no item or no subscriber.
            inputData.IsHandled = true;
        }

        private void CancelButtonClicked(BaseUIElement sender, Command inputData)
        {
            this.OnCloseButtonClicked(sender, inputData);
        }


    }
}
