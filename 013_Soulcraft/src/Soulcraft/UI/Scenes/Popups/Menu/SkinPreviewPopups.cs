/*
 * Two preview popups for cosmetic skins, both built on MeshPreviewPopup with the "GoldSkinDetails"
 * layout: PlayerSkinPopup for player skins and PetPreviewPopup for pets. Open sets bar slot 0 from
 * ownership. An owned skin gets an equip button, or no button if it is already equipped. A skin
 * that isn't owned gets a gold purchase button, or a special button for certain skin classes. Slot
 * 3 is set to Back in AssignReferences. Slot 0's handlers are attached in Open and detached in
 * Close and OnBack, so one preview's action doesn't carry over to the next. UpdatePageContent
 * refills the detail tile row after the base content is updated.
 */
using Delta;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Entities.Units.Skins;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    #region PlayerSkinPopup
    [Delta.Utilities.Helpers.Preloading.UICache]
    public class PlayerSkinPopup : MeshPreviewPopup
    {
        /// <summary>
        /// Region compared against mouse and touch positions that triggers the special idle
        /// animation: x from 0.25 to 0.75 and y from 0.125 to 0.625.
        /// </summary>
        private Rectangle animationClickArea;

        public PlayerSkinPopup() : this(false) { }
        public PlayerSkinPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.ALL)
        {
            contentName = "GoldSkinDetails";
            animationClickArea = new Rectangle()
            {
                Left = 0.25f,
                Width = 0.5f,
                Top = 0.125f,
                Height = 0.5f
            };
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel", true);
            if (cardPanel != null)
            {
                cardPanel.UseOverscrolling = false;
                // The detail row holds at most a single ability tile, so scrolling is locked.
                cardPanel.LockScrolling = true;
            }

            if (buttonBar[3] != null)
                buttonBar[3].ActionState = ActionButtonState.Back;
        }

        public override void Open()
        {
            base.Open();

            if (buttonBar[0] != null && PreviewSkin != null)
            {
                buttonBar[0].Visible = true;
                // Ownership and equipped state are compared by the skin's runtime type, so owning
                // a skin means owning its class.
                if (rootScene.AccountData.OwnedSkinSet.Contains(PreviewSkin.GetType()))
                {
                    // All three handlers are dropped first so repeated openings never stack them.
                    // EquipSkin is then attached only if needed.
                    buttonBar[0].Released -= BuySkin;
                    buttonBar[0].Released -= ShowGoldmemberPopup;
                    buttonBar[0].Released -= EquipSkin;

                    if (Player.EquippedSkin.GetType() != PreviewSkin.GetType())
                    {
                        buttonBar[0].Released += EquipSkin;
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, 0, true);
                    }
                    else
                    {
                        // The previewed skin is already equipped, so there is nothing to do and
                        // the button is hidden.
                        buttonBar[0].Visible = false;
                    }
                }
                else
                {
                    // For a skin that isn't owned: a GoldPlayerSkin leads to the gold member
                    // popup, a VeteranSkin shows a disabled equip button, and any other skin
                    // offers a purchase at its GoldPrice.
                    if (PreviewSkin is GoldPlayerSkin)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, 0, false);
                        buttonBar[0].Released += ShowGoldmemberPopup;
                    }
                    else if (PreviewSkin is VeteranSkin)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, 0, false);
                        buttonBar[0].Enable = false;
                    }
                    else
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, PreviewSkin.GoldPrice, true);
                        buttonBar[0].Released += BuySkin;
                    }
                }
            }
            // The detail tiles are rebuilt after the buttons are configured.
            UpdatePageContent();
        }

        public override void Close()
        {
            base.Close();

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= BuySkin;
                buttonBar[0].Released -= EquipSkin;
                buttonBar[0].Released -= ShowGoldmemberPopup;
            }
        }

        public override void OnBack(BaseControl sender)
        {
            base.OnBack(sender);

            // Resetting the sender and removing slot 0's handlers lets the next Open start from a
            // clean button.
            if (sender != null)
                sender.ControlState = ControlState.None;

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= BuySkin;
                buttonBar[0].Released -= EquipSkin;
                buttonBar[0].Released -= ShowGoldmemberPopup;
            }
        }

        // Check if clicked somewhere to trigger special animation
        protected override void UpdateControl()
        {
            // A touch qualifies only if it was released inside animationClickArea. The mouse is
            // checked below in the same way.
            bool touchReleasedInClickArea = false;

            foreach (TouchData touches in Input.Touch.ActiveButtons)
            {
                if (touches.InputState == InputState.Released)
                {
                    if (animationClickArea.Intersects(touches.Position))
                    {
                        touchReleasedInClickArea = true;
                        break;
                    }
                }
            }

            // The special animation starts only from "MenuIdle", so clicking again while it plays
            // does not restart it.
            if (previewModel.CurrentAnimationName.Equals("MenuIdle"))
            {
                if ((Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.Released && animationClickArea.Intersects(Input.Mouse.Position)) || touchReleasedInClickArea)
                {
                    previewModel.BlendAnimation("MenuIdleSpecial", true);
                }
            }
            base.UpdateControl();
        }

        protected override void UpdatePageContent()
        {
            base.UpdatePageContent();

            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            cache.MoveFromScrollablePanel(cardPanel);

            // Only player skins other than the "HeroBasic" material get an ability tile. Its keys
            // come from TitleText, so a TitleText of "x" gives "tilecontent_x_ability" and
            // "tilecontent_x_ability_desc".
            if (PreviewSkin.BaseType == BaseSkin.SkinType.Player && PreviewSkin.MaterialName != "HeroBasic")
            {
                SkinDetailTile abilityTile = cache.Get<SkinDetailTile>();
                abilityTile.Title = Localization.Get("tilecontent_" + PreviewSkin.TitleText + "_ability");
                abilityTile.Description = Localization.Get("tilecontent_" + PreviewSkin.TitleText + "_ability_desc");
                abilityTile.ShowDetailsButton = false;
                cardPanel.AddContent(abilityTile);
            }
        }

        /// <summary>
        /// On a successful payment the skin's type is recorded as owned and a new instance is
        /// equipped through the type's parameterless constructor. The save flag and OnBack run
        /// whether or not the payment succeeded.
        /// </summary>
        private void BuySkin(BaseControl sender)
        {
            if (rootScene.BuyForGold(PreviewSkin.GoldPrice, 2, PreviewSkin.Id))
            {
                Program.RootScene.AccountData.OwnedSkinSet.Add(PreviewSkin.GetType());
                Player.EquippedSkin = (BasePlayerSkin)System.Activator.CreateInstance(PreviewSkin.GetType());
            }
            rootScene.SaveAccountData = true;
            OnBack(sender);
        }

        private void EquipSkin(BaseControl sender)
        {
            // A fresh instance of the previewed type is equipped rather than the preview object
            // itself.
            Player.EquippedSkin = (BasePlayerSkin)System.Activator.CreateInstance(PreviewSkin.GetType());
            OnBack(sender);
        }

        /// <summary>
        /// Runs only if the root scene supplies a GoldMemberInfoPopup. It closes this popup, gives
        /// the other popup a refreshed, inactive cloned GoldMemberTile as its left card, sets
        /// StartPlayingWhenClosed to false, and opens it.
        /// </summary>
        private void ShowGoldmemberPopup(BaseControl sender)
        {
            if (rootScene.GetUIInstance<GoldMemberInfoPopup>() is GoldMemberInfoPopup pop)
            {
                rootScene.ClosePopupScene();
                pop.StartPlayingWhenClosed = false;
                GoldMemberTile leftCard = rootScene.GetClonedTile<GoldMemberTile>();
                leftCard.Refresh();
                leftCard.Active = false;
                pop.LeftCard = leftCard;
                rootScene.OpenPopupScene(pop);
            }
        }
    }
    #endregion
    #region PetPreviewPopup
    [Delta.Utilities.Helpers.Preloading.UICache]
    public class PetPreviewPopup : MeshPreviewPopup
    {
        public PetPreviewPopup() : this(false) { }
        public PetPreviewPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.ALL)
        {
            contentName = "GoldSkinDetails";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel", true);
            if (cardPanel != null)
            {
                cardPanel.UseOverscrolling = false;
                cardPanel.LockScrolling = true;
            }

            if (buttonBar[3] != null)
                buttonBar[3].ActionState = ActionButtonState.Back;
        }

        public override void Open()
        {
            base.Open();

            if (buttonBar[0] != null && PreviewSkin != null)
            {
                buttonBar[0].Visible = true;
                if (rootScene.AccountData.OwnedPetSet.Contains(PreviewSkin.GetType()))
                {
                    // An owned pet gets an equip button when no pet is equipped or a different one
                    // is. Otherwise the button is hidden.
                    if ((Player.EquippedPetSkin != null && Player.EquippedPetSkin.GetType() != PreviewSkin.GetType()) || Player.EquippedPetSkin == null)
                    {
                        buttonBar[0].Released -= BuyPet;
                        buttonBar[0].Released += EquipPet;
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, 0, true);
                    }
                    else
                    {
                        buttonBar[0].Visible = false;
                    }
                }
                else
                {
                    // A BabyBatPetSkin that isn't owned can't be bought. It shows a disabled equip
                    // button, and its detail text uses the campaign reward description.
                    if (PreviewSkin is BabyBatPetSkin)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, 0, false);
                        buttonBar[0].Enable = false;
                    }
                    else
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, PreviewSkin.GoldPrice, true);
                        buttonBar[0].Released += BuyPet;
                    }
                }
            }
            UpdatePageContent();
        }

        public override void Close()
        {
            base.Close();

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= BuyPet;
                buttonBar[0].Released -= EquipPet;
            }
        }

        public override void OnBack(BaseControl sender)
        {
            base.OnBack(sender);

            if (sender != null)
                sender.ControlState = ControlState.None;

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= BuyPet;
                buttonBar[0].Released -= EquipPet;
            }
        }

        protected override void UpdatePageContent()
        {
            base.UpdatePageContent();

            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            cache.MoveFromScrollablePanel(cardPanel);

            // Pet skins get a single ability tile whose description depends on whether the pet is
            // the BabyBatPetSkin.
            if (PreviewSkin is BasePetSkin)
            {
                SkinDetailTile abilityTile = cache.Get<SkinDetailTile>();
                abilityTile.Title = Localization.Get("tilecontent_pet_ability");
                if (PreviewSkin is BabyBatPetSkin)
                {
                    abilityTile.Description = Localization.Get("tilecontent_pet_campaignreward_desc");
                }
                else
                {
                    abilityTile.Description = Localization.Get("tilecontent_pet_ability_desc");
                }
                abilityTile.ShowDetailsButton = false;
                cardPanel.AddContent(abilityTile);
            }
        }

        private void BuyPet(BaseControl sender)
        {
            // Mirrors BuySkin for pets: ownership is recorded and a new instance is equipped only
            // on success, while saving is flagged and OnBack runs either way.
            if (rootScene.BuyForGold(PreviewSkin.GoldPrice, 3, PreviewSkin.Id))
            {
                Program.RootScene.AccountData.OwnedPetSet.Add(PreviewSkin.GetType());
                Player.EquippedPetSkin = (BasePetSkin)System.Activator.CreateInstance(PreviewSkin.GetType());
            }
            rootScene.SaveAccountData = true;
            OnBack(sender);
        }

        private void EquipPet(BaseControl sender)
        {
            // Equips a new instance of the previewed pet type and returns.
            Player.EquippedPetSkin = (BasePetSkin)System.Activator.CreateInstance(PreviewSkin.GetType());
            OnBack(sender);
        }
    }
    #endregion
}
