/*
 * Presents a booster for sale as a gold-priced tile and buys it. Assigning Booster fills in the
 * title, picture and gold price and hides the soul price, owned and equipped markers.
 * InitializeCustomElements binds the booster detail popup; the details handler fills it with a
 * cloned tile before the base handler runs. BuyForGold charges the gold and makes the booster the
 * account's active one.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Booster;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Entities.Environment.LifeTimeEntities;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class BoosterTile : PriceTile
    {
        private BaseBooster booster;

        protected Panel potionPanel;

        public string PotionPicture
        {
            get
            {
                if (potionPanel == null || potionPanel.DefaultMaterial == null)
                {
                    return "";
                }
                return potionPanel.DefaultMaterial.Name;
            }
            protected set
            {
                if (potionPanel != null)
                {
                    potionPanel.DefaultMaterial.Name = value;
                }
            }
        }

        public BaseBooster Booster
        {
            get
            {
                return booster;
            }
            set
            {
                booster = value;
                // The value is dereferenced at once, so a booster must be assigned here, not null;
                // its Name is a localization key formatted with the maximum display value.
                Title = Localization.Get(booster.Name, booster.GetMaxDisplayValue().ToString());
                PotionPicture = booster.ShopMaterialName;
                GoldPrice = booster.GoldPrice;
                GoldPriceVisible = true;
                SoulPriceVisible = false;
                OwnedVisible = false;
                EquippedVisible = false;
            }
        }

        /// <summary>
        /// The essence of the permanent booster the tile stands for.
        /// </summary>
        public EssenceType Type { get; set; }

        /// <summary>
        /// The tile shows a permanent booster rather than one for a number of games.
        /// </summary>
        public bool UsePermanentBoosterLayout { get; set; }

        public BoosterTile() : this(false) { }

        public BoosterTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "BoosterTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            potionPanel = this.GetChild<Panel>("PotionPicture", true);
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            // Must run before OnOpenDetailsPopup, which casts this popup and sets its Booster and
            // LeftCard.
            detailsPopup = Program.RootScene.GetUIInstance<BoosterDetailPopup>();
        }

        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            // The popup gets its own cloned tile carrying the same picture and booster as this
            // one.
            var card = Program.RootScene.GetClonedTile<BoosterTile>();
            card.PotionPicture = PotionPicture;
            card.Booster = Booster;

            (detailsPopup as BoosterDetailPopup).Booster = Booster;
            (detailsPopup as BoosterDetailPopup).LeftCard = card;
            base.OnOpenDetailsPopup(sender);
        }

        public void BuyForGold()
        {
            // Only a successful gold purchase stores the booster as active, activates it and flags
            // a save; the literal 5 and the booster id go to rootScene.BuyForGold unchanged.
            if (rootScene.BuyForGold(booster.GoldPrice, 5, Booster.Id))
            {
                rootScene.AccountData.ActiveBooster = Booster;
                rootScene.AccountData.ActiveBooster.Activate();
                rootScene.SaveAccountData = true;
            }
        }
    }
}
