/*
 * Shows one player or pet skin as a shop tile and lets the player buy or equip it. Setting Skin,
 * LimitedOffer or OnSale runs Refresh. Refresh picks the details popup by skin kind and fills in
 * the title, picture and buff info. It then shows exactly one of the equipped, owned or price
 * states, and for unowned skins the offer banner. Buy spends gold through the root scene, adds the
 * skin type to the owned set in the account data, checks achievements and equips a fresh instance.
 * The LimitedOffer and OnSale setters keep those two flags from both being set.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Engine.Achievements;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using System;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Tiles
{
    [UICache(true)]
    [HideFromEditor]
    public class SkinTile : BaseTile
    {
        private BaseSkin skin = null;
        /// <summary>
        /// Assigning a skin redraws the tile at once. Refresh dereferences the skin, so a skin must
        /// be set before the tile is refreshed.
        /// </summary>
        public BaseSkin Skin
        {
            get
            {
                return skin;
            }
            set
            {
                skin = value;
                Refresh();
            }
        }

        bool limitedOffer = false;
        public bool LimitedOffer
        {
            get
            {
                return limitedOffer;
            }
            set
            {
                limitedOffer = value;
                // Turning the limited offer on during a sale clears the sale through OnSale, whose
                // setter does the single refresh; returning here avoids a second one. Example:
                // with onSale true, LimitedOffer = true sets limitedOffer to true, then OnSale =
                // false runs with value false and only refreshes.
                if(value && onSale)
                {
                    OnSale = false;
                    return;
                }
                Refresh();
            }
        }

        bool onSale = false;
        public bool OnSale
        {
            get
            {
                return onSale;
            }
            set
            {
                onSale = value;
                // Mirror of LimitedOffer: a sale clears a running limited offer, and the cleared
                // setter does the one refresh.
                if (value && limitedOffer)
                {
                    LimitedOffer = false;
                    return;
                }
                Refresh();
            }
        }

        /// <summary>
        /// Child elements looked up by name in AssignReferences; Refresh uses them without null
        /// checks, so they must be assigned before the first refresh.
        /// </summary>
        protected Panel skinPicture = null;//Skin picture
        protected Panel offerPanel = null;
        protected Panel offerPanelLeft = null;
        protected Panel offerPanelRight = null;
        protected Label offerLabelLeft = null;
        protected Panel offerPanelExpired = null;
        protected Panel pricePanel = null;
        protected Label priceLabel = null;
        protected Panel ownedPanel = null;
        protected Panel equippedPanel = null;

        Panel goldIcon = null;
        Panel buffPanel = null;
        Panel buffIcon = null;
        Label buffLabel = null;

        public SkinTile() : this(false) { }

        public SkinTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SkinTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            // The child named HeroPicture serves as the skin picture for pet skins as well as
            // player skins.
            skinPicture = this.GetChild<Panel>("HeroPicture");
            offerPanel = this.GetChild<Panel>("OfferPanel");
            offerPanelLeft = this.GetChild<Panel>("OfferLeft");
            offerLabelLeft = this.GetChild<Label>("OfferLeftLabel");
            offerPanelRight = this.GetChild<Panel>("OfferRight");
            offerPanelExpired = this.GetChild<Panel>("ExpiredOffer");
            pricePanel = this.GetChild<Panel>("GoldPanel");
            priceLabel = this.GetChild<Label>("GoldPrice");
            ownedPanel = this.GetChild<Panel>("OwnedPanel");
            equippedPanel = this.GetChild<Panel>("EquippedPanel");
            goldIcon = this.GetChild<Panel>("GoldIcon");

            buffPanel = this.GetChild<Panel>("BuffPanel");
            buffIcon = this.GetChild<Panel>("BuffIcon");
            buffLabel = this.GetChild<Label>("BuffLabel");
        }

        public override void Refresh()
        {
            base.Refresh();

            // Player skins open the player skin popup and every other skin opens the pet preview
            // popup; OnOpenDetailsPopup later casts either one to MeshPreviewPopup.
            if (skin is BasePlayerSkin)
            {
                detailsPopup = Program.RootScene.GetUIInstance<PlayerSkinPopup>();
            }
            else
            {
                detailsPopup = Program.RootScene.GetUIInstance<PetPreviewPopup>();
            }
            titleLabel.Text = Localization.Get(Skin.TitleText);
            skinPicture.DefaultMaterial.Name = Skin.MaterialName;


            // Only player skins whose material is not HeroBasic show a buff. Its icon material is
            // the skin material plus Buff (material X gives XBuff), and its text key is built from
            // the title text.
            if (Skin.BaseType == BaseSkin.SkinType.Player && Skin.MaterialName != "HeroBasic")
            {
                buffPanel.Visible = true;
                buffIcon.DefaultMaterial.Name = Skin.MaterialName + "Buff";
                buffLabel.Text = Localization.Get("tilecontent_" + Skin.TitleText + "_ability");
            }
            else
            {
                buffPanel.Visible = false;
            }
            // Every state panel and the price text is cleared first, so a tile given another skin
            // does not keep the previous skin's state.
            ownedPanel.Visible = false;
            equippedPanel.Visible = false;
            pricePanel.Visible = false;
            priceLabel.Text = "";
            offerPanel.Visible = false;

            // Equipped takes precedence over owned, and both paths return early, so the offer
            // banner below only appears on unowned skins.
            if (Skin.IsEquipped)
            {
                equippedPanel.Visible = true;
                DefaultMaterial.BlendColor = TileColor_DarkBlue;
                return;
            }
            else if (Skin.IsOwned)
            {
                ownedPanel.Visible = true;
                DefaultMaterial.BlendColor = TileColor_DarkGreen;
                return;
            }
            else
            {
                pricePanel.Visible = true;
                priceLabel.FontColor = TileColor_Gold;
                // The gold member skin shows a label instead of a number. The veteran and baby bat
                // skins hide the gold icon and show campaign progress against a fixed level:
                // LevelId 12 reads 12/30 or 12/40. All other skins show their gold price.
                if (skin is GoldPlayerSkin)
                {
                    priceLabel.Text = Localization.Get("button_goldmember").ToUpper();
                    goldIcon.DefaultMaterial.Name = "MiniGoldmember";
                }
                else if (skin is VeteranSkin)
                {
                    priceLabel.Text = Localization.Get("tilecontent_unlock") + ": " + rootScene.Player.LastSolvedCampaignLevel.LevelId + "/30";
                    goldIcon.Visible = false;
                }
                else if (skin is BabyBatPetSkin)
                {
                    priceLabel.Text = Localization.Get("tilecontent_unlock") + ": " + rootScene.Player.LastSolvedCampaignLevel.LevelId + "/40";
                    goldIcon.Visible = false;
                }
                else
                {
                    priceLabel.Text = Skin.GoldPrice.ToString();
                }

                // Only these unowned skins override the tile tint; the rest keep their current
                // tint.
                if (skin is ThiefPlayerSkin || skin is SnailPetSkin)
                {
                    DefaultMaterial.BlendColor = TileColor_Purple;
                }
                else if (skin is CrystalPlayerSkin || skin is BabyRaptorPetSkin)
                {
                    DefaultMaterial.BlendColor = TileColor_Anthracite;
                }
            }
            if (limitedOffer || onSale)
            {
                offerPanel.Visible = true;
                offerPanelLeft.Visible = true;
                offerPanelRight.Visible = false;
                offerPanelExpired.Visible = false;
                // A limited offer on the veteran or baby bat skin is labelled free. The sale text
                // is written last, so it would win if both flags were set.
                if (limitedOffer)
                {
                    if (skin is VeteranSkin || skin is BabyBatPetSkin)
                    {
                        offerLabelLeft.Text = Localization.Get("tilestate_free");
                    }
                    else
                    {
                        offerLabelLeft.Text = Localization.Get("tilecontent_limited_offer");
                    }
                }

                if (onSale)
                {
                    offerLabelLeft.Text = Localization.Get("tilecontent_on_sale");
                }
            }
        }
        /// <summary>
        /// Equips a new instance of the skin's type rather than the shown object.
        /// Activator.CreateInstance needs a public parameterless constructor on that type. It only
        /// flags the account data for saving and does not refresh the tile.
        /// </summary>
        public void Equip()
        {
            if (skin is BasePlayerSkin)
            {
                player.EquippedSkin = (BasePlayerSkin)Activator.CreateInstance(Skin.GetType());
            }
            else
            {
                player.EquippedPetSkin = (BasePetSkin)Activator.CreateInstance(Skin.GetType());
            }
            rootScene.SaveAccountData = true;
        }
        public void Buy()
        {
            bool isHero = skin is BasePlayerSkin;
            // BuyForGold gets the price, the tracking category as int (skin for player skins, pet
            // otherwise) and the skin id. The owned set, achievement check and equip only run when
            // it returns true.
            if (rootScene.BuyForGold(skin.GoldPrice, (int)(isHero ? Soulcraft.Tracking.TrackingMainCategory.Skin : Soulcraft.Tracking.TrackingMainCategory.Pet), Skin.Id))
            {
                if (isHero)
                {
                    Program.RootScene.AccountData.OwnedSkinSet.Add(Skin.GetType());
                    AchievementManager.CheckSkinAchievements();
                }
                else
                {
                    Program.RootScene.AccountData.OwnedPetSet.Add(Skin.GetType());
                    AchievementManager.CheckPetAchievements();
                }
                Equip();
            }
            // Saving is flagged and the tile redrawn whether or not the purchase succeeded.
            rootScene.SaveAccountData = true;
            Refresh();
        }
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // Resets the sender's control state to None before the popup opens.
            var be = sender as BaseControl;
            be.ControlState = ControlState.None;
            // Relies on the popup chosen in Refresh being a MeshPreviewPopup; the preview skin and
            // header are set before the base class opens it.
            MeshPreviewPopup f = detailsPopup as MeshPreviewPopup;
            f.PreviewSkin = Skin;
            f.HeaderText = Localization.Get(Skin.TitleText);
            base.OnOpenDetailsPopup(sender);
        }
    }
}
