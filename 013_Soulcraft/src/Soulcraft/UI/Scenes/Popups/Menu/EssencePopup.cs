/*
 * A crafting popup that lists the essences that can be applied to one item and hands the choice to
 * CraftPopup. Setting CraftingItem derives the essence prices from the item's buff count. Open
 * rebuilds the scrollable panel with a hint tile and one EssenceTile per EssenceType value, priced
 * from those values, and reselects the remembered essence. SetActiveTile is the single place that
 * configures the craft button (buttonBar[0]) and the instruction text; radio-group changes,
 * gamepad next/previous and Open all go through it. CraftingItem must be set before Open, since
 * Open reads its name, buff count and the prices its setter stored.
 */
using System;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Entities.Environment.LifeTimeEntities;
using Delta.Utilities.Datatypes.AntiHack;
using static Soulcraft.Engine.Sound;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Soulcraft.Equipment;
using Delta.UserInterface.Commands;
using Delta.InputSystem.Buttons;
using Button = Delta.UserInterface.Controls.Button;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class EssencePopup : BasePopupScene
    {
        #region Member

        Item craftingItem = null;
        ScrollablePanel cardPanel = null;
        RadioGroup radioGroup = null;
        /// <summary>
        /// The selected tile. It can be a non-essence tile when the radio group or gamepad lands on
        /// one.
        /// </summary>
        BaseTile activeTile = null;
        Label itemNameLabel;
        Label instructionLabel;
        /// <summary>
        /// Price shown on the Light tile, set by the CraftingItem setter.
        /// </summary>
        SecureLong requiredEssenceUpgrade;
        /// <summary>
        /// Price shown on the other essence tiles; it holds -1 when the item already has four or
        /// more buffs, which makes those tiles greyscale and priced 0.
        /// </summary>
        SecureLong requiredEssenceAddBuff;
        SecureLong costToFill;

        #endregion

        #region Properties

        public BaseTile ActiveTile => activeTile;

        /// <summary>
        /// The setter stores the item before validating it, so an item with zero buffs stays
        /// assigned even though the setter throws.
        /// </summary>
        public Item CraftingItem
        {
            get => craftingItem;
            set
            {
                craftingItem = value;

                int buffCount = craftingItem.BuffList.Count;

                if( buffCount == 0 )
                {
                    throw new Exception( "Item with 0 buffs detected. Unable to craft." );
                }

                // Quality is one below the buff count, e.g. 1 buff gives quality value 0 and 4
                // buffs give 3; both prices use the same quality, item level and player level.
                ItemQuality quality = ( ItemQuality )( buffCount - 1 );

                requiredEssenceUpgrade = new SecureLong( ItemHelper.GetCraftingBuffPrice( quality, craftingItem.Level, Player.Level ) );
                if( buffCount < 4 )
                {
                    requiredEssenceAddBuff = new SecureLong( ItemHelper.GetCraftingBuffPrice( quality, craftingItem.Level, Player.Level ) );
                }
                else
                {
                    //Setting it to -1 to indicate the upgrade is not possible
                    requiredEssenceAddBuff = ( SecureLong )( -1L );
                }
            }
        }

        public EssenceType LastActiveEssenceType { get; set; }

        #endregion

        #region Construction

        public EssencePopup() : this( false, ButtonFlags.Right | ButtonFlags.Back )
        {
        }

        public EssencePopup( bool constructFromContent) : this( constructFromContent, ButtonFlags.Back | ButtonFlags.Right )
        { 
        }

        /// <summary>
        /// The popup registers itself with the HookManager at construction, and the remembered
        /// essence starts as Light.
        /// </summary>
        public EssencePopup( bool constructFromContent, ButtonFlags setButtonFlags ) : base( constructFromContent, setButtonFlags )
        {
            contentName = "ForgePopup";
            LastActiveEssenceType = EssenceType.Light;

            HookManager.RegisterElement( UIElementIdentifier.EssencePopup, this );
        }

        #endregion

        #region Methods

        /// <summary>
        /// Children are looked up by name; the radio group lives inside the scrollable panel. When
        /// the panel is missing, radioGroup stays null and overscrolling is not changed.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            itemNameLabel = GetChild<Label>( "ItemNameLabel" );
            instructionLabel = GetChild<Label>( "InstructionLabel" );
            cardPanel = GetChild<ScrollablePanel>( "ScrollablePanel" );
            if( cardPanel != null )
            {
                radioGroup = cardPanel.GetChild<RadioGroup>( "ScrollPanel" );
                if( radioGroup != null )
                {
                    radioGroup.ActiveChanged += ActiveEssenceChanged;
                }
                
                cardPanel.UseOverscrolling = false;
            }
        }

        public override void Open()
        {
            base.Open();

            // OnCraft is added here and removed in Close, so each open and close pair leaves the
            // button without that handler.
            buttonBar[0].Released += OnCraft;

            HeaderText = Delta.UserInterface.I18n.Localization.Get( "popuphead_crafting" );
            itemNameLabel.Text = CraftingItem.Name;

            // The name colour follows the buff count from 1 to 4; any other count leaves the
            // colour as it was.
            switch( CraftingItem.BuffList.Count )
            {
                case 1 : itemNameLabel.FontColor = Color.White; break;
                case 2 : itemNameLabel.FontColor = BaseTile.TileColor_Blue; break;
                case 3 : itemNameLabel.FontColor = BaseTile.TileColor_Purple; break;
                case 4 : itemNameLabel.FontColor = BaseTile.TileColor_Gold; break;
            }

            // The panel is rebuilt on every Open: its current content is moved into tileCache, and
            // tiles are then requested from that cache by type.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel( cardPanel );

            // The hint tile is added first, so it comes before all essence tiles in the panel and
            // in gamepad navigation.
            CraftingHintTile cht = tileCache.Get<CraftingHintTile>();
            cht.ParentPopup = this;
            cht.SarielsHintText = Delta.UserInterface.I18n.Localization.Get( "tilecontent_sariel_crafting" );
            cht.SarielsPopupHeaderText = Delta.UserInterface.I18n.Localization.Get( "popuphead_sariel_crafting" );
            cht.SarielsPopupLongText = Delta.UserInterface.I18n.Localization.Get( "popuptext_sariel_crafting" );
            cardPanel.AddContent( cht );

            EssenceTile initialSelection = null;

            // Enum.GetValues returns the values ordered by their underlying value, which fixes the
            // order of the tiles.
            EssenceType[] types = ( EssenceType[] )Enum.GetValues( typeof( EssenceType ) );

            foreach( EssenceType type in types )
            {
                EssenceTile et = tileCache.Get<EssenceTile>();
                et.Type = type;
                if( type == EssenceType.Light )
                {
                    // Only the Light tile uses the upgrade price.
                    et.CraftingCost = requiredEssenceUpgrade;
                }
                else
                {
                    // A negative add-buff price is shown as 0 with the tile greyscale, e.g. a
                    // 4-buff item gets cost 0 and greyscale on every non-Light tile.
                    et.CraftingCost = ( long )requiredEssenceAddBuff >= 0 ? requiredEssenceAddBuff : ( SecureLong )0L;
                    et.GreyscaleOnly = ( long )requiredEssenceAddBuff < 0;
                }
                et.ParentPopup = this;
                et.Refresh();

                cardPanel.AddContent( et );

                // Both branches overwrite initialSelection. When the remembered type is not Light,
                // whichever of its tile and the Light tile comes later in the loop ends up
                // selected.
                if( LastActiveEssenceType != EssenceType.Light && type == LastActiveEssenceType )
                {
                    initialSelection = et;
                }
                else if( type == EssenceType.Light )
                {
                    initialSelection = et;
                }
            }

            //Remembers which essence tile was last highlighted
            if( initialSelection != null )
            {
                // Going through SetActiveTile also moves the radio group selection and configures
                // the craft button.
                SetActiveTile( initialSelection );
            }

            pageUpdated = true;
        }

        public override void Close()
        {
            base.Close();

            buttonBar[0].Released -= OnCraft;
        }

        /// <summary>
        /// Raised by the radio group. activeTile is updated for any tile, but the button and text
        /// are only reconfigured for essence tiles; changedOnAdding is ignored.
        /// </summary>
        private void ActiveEssenceChanged( BaseControl active, BaseControl wasActive, bool changedOnAdding )
        {
            activeTile = active as BaseTile;

            if( activeTile is EssenceTile et )
            {
                SetActiveTile( et );
            }
        }

        /// <summary>
        /// The button is hidden first. For an essence tile it is reconfigured through SetupButton
        /// with the matching state; for any other tile nothing here makes it visible again.
        /// </summary>
        private void SetActiveTile(BaseTile active)
        {
            activeTile = active;
            radioGroup.SetSelectedElement( active );

            buttonBar[0].Visible = false;

            if( activeTile is EssenceTile et )
            {
                switch( et.Type )
                {
                    case EssenceType.Light: rootScene.SetupButton( buttonBar[0], ActionButtonState.EssenceLight, 0, true ); break;
                    case EssenceType.Fire:  rootScene.SetupButton( buttonBar[0], ActionButtonState.EssenceFire, 0, true ); break;
                    case EssenceType.Earth: rootScene.SetupButton( buttonBar[0], ActionButtonState.EssenceEarth, 0, true ); break;
                    case EssenceType.Water: rootScene.SetupButton( buttonBar[0], ActionButtonState.EssenceWater, 0, true ); break;
                    case EssenceType.Air:   rootScene.SetupButton( buttonBar[0], ActionButtonState.EssenceAir, 0, true ); break;
                }

                // Example: an item at level 69 may take Light, while at level 70 or above the text
                // turns red and the button is disabled.
                if(et.Type == EssenceType.Light)
                {
                    //Any item can get light upgraded but capped at level 70
                    if(CraftingItem.Level < 70)
                    {
                        instructionLabel.Text = Delta.UserInterface.I18n.Localization.Get( "popuptext_crafting_instruction_noamount" );
                        instructionLabel.FontColor = Color.White;
                    }
                    else
                    {
                        instructionLabel.Text = Delta.UserInterface.I18n.Localization.Get( "popuptext_crafting_maxlevel" );
                        instructionLabel.FontColor = Color.Red;
                        buttonBar[0].Enable = false;
                    }
                    buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get( "button_upgrade_noamount" );
                }
                else
                {
                    instructionLabel.Text = Delta.UserInterface.I18n.Localization.Get( "popuptext_crafting_instruction_noamount" );
                    instructionLabel.FontColor = Color.White;

                    buttonBar[0].ButtonLabel.Text = Delta.UserInterface.I18n.Localization.Get( "button_craft_noamount" );

                    //If the item already has 4 buffs, you can only get light essence to upgrade a higher level if below level 70
                    if( CraftingItem.BuffList.Count >= 4 )
                    {
                        buttonBar[0].Enable = false;
                    }
                }
            }
        }

        /// <summary>
        /// CraftPopup receives the selected type, item, owner page and parent, and is initialized
        /// before this popup is closed and it is opened; when no instance is returned, nothing
        /// happens.
        /// </summary>
        private void OnCraft( BaseControl sender )
        {
            CraftPopup cp = rootScene.GetUIInstance<CraftPopup>();
            if( cp != null )
            {
                cp.Type = ( activeTile as EssenceTile ).Type;
                cp.Item = CraftingItem;
                cp.OwnerPage = OwnerPage;
                cp.ParentPopup = this;
                cp.InitializeCrafting();

                rootScene.ClosePopupScene();
                rootScene.OpenPopupScene( cp );
            }
        }

        #endregion

        #region GamePadHandler

        /// <summary>
        /// The tile's centre is scrolled to the middle of the panel, clamped at 0. Example: left
        /// margin 500 and width 200 on a 400-wide panel give 500 + 100 - 200 = 400.
        /// </summary>
        public void ScrollToActiveTile()
        {
            if( activeTile != null )
            {
                float scroll = Math.Max( 0, activeTile.Margin.Left + activeTile.Size.WidthHalf - cardPanel.DrawArea.Width * 0.5f );
                cardPanel.ScrollTo( scroll );
            }
        }

        /// <summary>
        /// The content is walked in order; the first selectable tile after the active one becomes
        /// active, and returning false stops the walk. If the active tile is last or not in the
        /// panel, nothing changes.
        /// </summary>
        public override void SelectNextCard()
        {
            if( cardPanel != null )
            {
                bool foundOld = false;

                cardPanel.ForEachContentElement(  ( BaseElement sender ) =>
                {
                    if( sender is BaseTile tile )
                    {
                        if( tile == activeTile )
                        {
                            foundOld = true;
                        }
                        else if( foundOld && tile.Selectable )
                        {
                            activeTile.Active = false;
                            tile.Active = true;
                            activeTile = tile;

                            ScrollToActiveTile();

                            SetActiveTile( activeTile );

                            return false;
                        }
                    }
                    return true;
                } );
            }
        }

        /// <summary>
        /// prevTile tracks the last selectable tile seen before the active one, and the check runs
        /// on the same element that sets foundOld. When no selectable tile precedes it, the
        /// selection stays and the panel is scrolled back to 0.
        /// </summary>
        public override void SelectPrevCard()
        {
            if( cardPanel != null )
            {
                bool foundOld = false;
                BaseTile prevTile = null;

                cardPanel.ForEachContentElement( ( BaseElement sender ) =>
                {
                    if( sender is BaseTile tile )
                    {
                        if( tile == activeTile )
                        {
                            foundOld = true;
                        }
                        else if( tile.Selectable )
                        {
                            prevTile = tile;
                        }

                        if( foundOld )
                        {
                            if( prevTile != null )
                            {
                                activeTile.Active = false;
                                prevTile.Active = true;
                                activeTile = prevTile;

                                ScrollToActiveTile();
                                SetActiveTile( activeTile );
                            }
                            return false;
                        }
                    }
                    return true;
                } );

                if( prevTile == null )
                {
                    cardPanel.ForcePanelUpdate();
                    cardPanel.ScrollPosition = 0;
                }
            }
        }

        /// <summary>
        /// Pressing the left stick is mapped to the active tile's Details button, but only when
        /// that button exists and the tile shows details.
        /// </summary>
        public override void RegisterGamepadHandlers()
        {
            base.RegisterGamepadHandlers();

            if( activeTile != null )
            {
                Button infoButton = activeTile.GetChild<Button>( "Details", true );
                if( infoButton != null && activeTile.ShowDetailsButton )
                {
                    CommandManager.Instance.GamePadControlMapping.Add( GamePadButton.GamePadLeftStickPressed, infoButton );
                }
            }
        }

        /// <summary>
        /// The empty override means the base double-click handling is not run for this popup.
        /// </summary>
        protected override void OnDoubleClicked()
        {
        }

        #endregion
    }
}
