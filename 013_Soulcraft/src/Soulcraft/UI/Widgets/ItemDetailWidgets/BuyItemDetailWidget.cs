/*
 * Extends the item detail widget with gold and soul purchase buttons. SetItem fills both buttons
 * with the item's prices and a buy label. It then disables the soul button when the player lacks
 * souls, and both buttons when a potion can't be carried. UpdateButtonStates repeats those checks
 * on page 0 for the current equipment. A click passes the shown item to Buy subscribers, flagged
 * as a soul purchase or not, and then reports it to analytics.
 */
using System;

using Delta.InputSystem;
using BralaVan;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;

using Soulcraft.Entities;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.I18n;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    public class BuyItemDetailWidget : BaseItemDetailWidget
    {
        #region Events

        /// <summary>
        /// forSoul is true when the soul button was used and false for gold.
        /// </summary>
        public delegate void BuyCallback( Item boughtItem, bool forSoul );

        private BuyCallback buyCallback;

        /// <summary>
        /// The accessors write to the private delegate that the click handlers invoke; with no
        /// subscribers, a click buys nothing and tracks nothing.
        /// </summary>
        public event BuyCallback Buy
        {
            add    { buyCallback += value; }
            remove { buyCallback -= value; }
        }

        #endregion

        /// <summary>
        /// Keeps both purchase buttons one layer above the widget whenever its layer actually
        /// changes.
        /// </summary>
        public override RenderLayer Layer
        {
            get { return base.Layer; }
            set
            {
                if ( base.Layer != value )
                {
                    base.Layer = value;

                    // Example: widget layer 4 puts the gold and soul buttons on layer 5.
                    int newLayer = (int)value + 1;

                    goldButton.Layer = (RenderLayer)newLayer;
                    soulButton.Layer = (RenderLayer)newLayer;
                }
            }
        }

        /***********************************************************************/
        /***********************************************************************/

        private GoldButton goldButton;
        private SoulButton soulButton;

        /***********************************************************************/
        /***********************************************************************/

        public BuyItemDetailWidget()
        {
            Identifier = "BuyItemDetailWidget";
            BlendColor = new Color( 0.827451f, 0.96862745f, 0.7607843f, 1.0f );


            #region Soul group

            soulButton = new SoulButton();
            // Positions are relative to the widget. Both buttons share an X 0.13671875 left of
            // centre and stand above a bottom margin of 0.024414062, with the soul button one step
            // of 0.061523438 up.
            soulButton.Position = new Point( LocalArea.Center.X - 0.13671875f - LocalArea.Left, LocalArea.Bottom - 0.024414062f - 0.061523438f - LocalArea.Top );
            // Set directly here; later layer changes reach the buttons through the Layer override.
            soulButton.Layer    = (RenderLayer)((int)Layer + 1);
            soulButton.Clicked  += SoulButtonClicked;

            Add( soulButton );

            #endregion


            #region Gold Group

            goldButton = new GoldButton();
            // The gold button is two steps up (0.123046875), so it sits above the soul button.
            goldButton.Position = new Point( LocalArea.Center.X - 0.13671875f - LocalArea.Left, LocalArea.Bottom - 0.024414062f - 0.123046875f - LocalArea.Top );
            goldButton.Layer    = (RenderLayer)((int)Layer + 1);
            goldButton.Clicked  += GoldButtonClicked;

            Add( goldButton );

            #endregion
        }

        /// <summary>
        /// Base materials are preloaded first, then each button's own.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if ( goldButton != null ) goldButton.Preload();
            if ( soulButton != null ) soulButton.Preload();
        }

        /***********************************************************************/
        /***********************************************************************/

        /// <summary>
        /// Set the values and defaults for the item detail window.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="compareItem"></param>
        /// <param name="player"></param>
        public override void SetItem( Item item, Item compareItem, BasePlayer player )
        {
            // Base setup runs first; with a null item the buttons keep their previous values, and
            // only the state updates at the end run.
            base.SetItem( item, compareItem, player );

            if ( item != null )
            {
                goldButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                soulButton.State = Delta.Scenes.Enums.ControlState.Enabled;

                // Set the right values
                goldButton.Value = item.GoldPrice;
                goldButton.Text  = Language.Get( "menu_buy" );

                soulButton.Value = item.SoulPrice;
                soulButton.Text  = Language.Get( "menu_buy" );

                // Disable the soul button if there are not enough souls
                if ( player.Souls < item.SoulPrice )
                {
                    soulButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                }

                // Diable the buy button if the inventory is full (only for potions atm) and add a description
                if ( item.Type == EquipmentType.Potion )
                {
                    // Potions get their description on page 0, and both currencies are blocked
                    // once the player holds BasePlayer.MaxPotionCount or more.
                    SetPage( 0 );

                    // Display the set description
                    AddDescription( 0, Language.Get( "skill_potion_desc" ), TextAlignmentType.Left );

                    if ( player.Potions >= BasePlayer.MaxPotionCount )
                    {
                        goldButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                        soulButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    }
                }
            }

            // States are refreshed last, and UpdateButtonStates applies the same enable and
            // disable checks again when on page 0.
            UpdateButtonNavigationsStates();
            UpdateButtonStates();
        }

        /// <summary>
        /// Runs the base update, then on page 0 with an item shown re-enables both buttons and
        /// reapplies the soul and full-potion checks; on other pages the buttons keep whatever
        /// state the base left.
        /// </summary>
        public override void UpdateButtonStates()
        {
            base.UpdateButtonStates();

            if ( currentPage == 0 && Equipment != null )
            {
                goldButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                soulButton.State = Delta.Scenes.Enums.ControlState.Enabled;

                // Disable the soul button if there are not enough souls
                if ( currentPlayer.Souls < Equipment.SoulPrice )
                {
                    soulButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                }

                // Diable the buy button if the inventory is full (only for potions atm) and add a description
                if ( Equipment.Type == EquipmentType.Potion && currentPlayer.Potions >= BasePlayer.MaxPotionCount )
                {
                    goldButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    soulButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                }
            }
        }

        /***********************************************************************/
        /***********************************************************************/

        private void GoldButtonClicked( BaseUIElement sender, Command inputData )
        {
            // Buys with gold only when Buy has a subscriber and an item is shown; the purchase is
            // reported only after the callback returns.
            if ( buyCallback != null )
            {
                Item item = Equipment;

                if ( item != null )
                {
                    buyCallback( item, false );

                    #region Tracking

                    // Track gold purchases for analytics
                    HoneyTracks.GameCurrency currency = new HoneyTracks.GameCurrency();
                    // The currency map records the gold price as a string under Gold, and the
                    // tracking call also carries the item type, mesh name and name.
                    currency.Add( "Gold", item.GoldPrice.ToString() );

                    HoneyTracks.Tracking.GetInstance().TrackVirtualGoodsItemPurchase(
                        item.Type.ToString(),
                        new HoneyTracks.Item( item.MeshName, item.Name, "" ),
                        item.GoldPrice,
                        currency,
                        1,
                        false );

                    #endregion
                }
            }

            // The command is marked handled even when nothing was bought.
            inputData.IsHandled = true;
        }

        private void SoulButtonClicked( BaseUIElement sender, Command inputData )
        {
            // Same flow as the gold handler, but passes forSoul as true and reports the soul
            // price.
            if ( buyCallback != null )
            {
                Item item = Equipment;

                if ( item != null )
                {
                    buyCallback( item, true );

                    #region Tracking

                    // Track soul purchases for analytics
                    HoneyTracks.GameCurrency currency = new HoneyTracks.GameCurrency();
                    currency.Add( "Soul", item.SoulPrice.ToString() );

                    HoneyTracks.Tracking.GetInstance().TrackVirtualGoodsItemPurchase(
                        item.Type.ToString(),
                        new HoneyTracks.Item( item.MeshName, item.Name, "" ),
                        item.SoulPrice,
                        currency,
                        1,
                        false );

                    #endregion
                }
            }

            inputData.IsHandled = true;
        }
    }
}
