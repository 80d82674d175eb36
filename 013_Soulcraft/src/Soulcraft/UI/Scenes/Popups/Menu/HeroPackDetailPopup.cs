/*
 * Shows details for the all-shapes pack and lets the player buy it for gold while the account has
 * not unlocked it yet. Open binds the first bar button to the purchase handler and Close unbinds
 * it, so the two must stay paired. After a purchase, the left tile buys and refreshes itself, and
 * the button is checked again against the account's unlock flag.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class HeroPackDetailPopup : BaseDetailPopup
    {
        #region constructors

        public HeroPackDetailPopup(bool constructFromContent, ButtonFlags buttonFlags) : base(constructFromContent, buttonFlags)
        {
            // Uses the "PotionDetails" content layout, like the other detail popups in this
            // folder.
            contentName = "PotionDetails";
        }

        public HeroPackDetailPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Back)
        {
        }

        public HeroPackDetailPopup() : this(false)
        {
        }

        #endregion constructors


        #region popup related methods

        public override void AssignReferences()
        {
            base.AssignReferences();

            if (HeaderLabel != null)
            {
                HeaderLabel.Text = Localization.Get("popuphead_allshapes_pack");
            }

            if (DetailLabel != null) 
            {
                DetailLabel.Text = Localization.Get("popuptext_allshapes_pack");
            }
        }

        public override void Open()
        {
            base.Open();

            UpdateBuyButton();
            buttonBar[0].Released += OnBuyHeroPack;
        }

        /// <summary>
        /// Hides the button first. It is shown again as an elite gold button, priced by the shape
        /// manager, only while all shapes are still locked, so it stays hidden after a successful
        /// buy.
        /// </summary>
        private void UpdateBuyButton()
        {
            buttonBar[0].Visible = false;
            if (!rootScene.AccountData.UnlockedAllShapes && buttonBar[0] != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, Skills.Shapes.ShapeManager.Instance.GetAllShapesPackCost(), true);
                buttonBar[0].SetLayout(ActionButton.LayoutType.Elite);
            }
        }

        public override void Close()
        {
            base.Close();
            buttonBar[0].Released -= OnBuyHeroPack;
        }


        #endregion popup related methods

        #region Event Handlers

        /// <summary>
        /// Does nothing unless the left card is a ShapePackTile. The tile carries out the purchase
        /// itself, and the button is then re-evaluated.
        /// </summary>
        private void OnBuyHeroPack(BaseControl sender)
        {
            ShapePackTile shapePackTile = LeftCard as ShapePackTile;
            if (shapePackTile != null) {
                shapePackTile.Buy();
                shapePackTile.Refresh();
                UpdateBuyButton();
            }
        }

        #endregion
    }
}
