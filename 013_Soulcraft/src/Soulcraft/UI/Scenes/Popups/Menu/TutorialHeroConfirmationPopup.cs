/*
 * Reuses the shape detail popup, with its preview model and Open flow, as a confirmation prompt
 * that has two modes chosen by ConfirmNewlyAcquiredHero. In newly-acquired mode, shown by
 * ShapeDetailPopup after a gold purchase, it offers to skip or try out the shape. Otherwise it
 * asks whether to keep the shape as the first hero, which leads to character naming, or to go back
 * and choose another. The tile and button setup are overridden to one hint tile and the two outer
 * button slots, whose presses go to this class's own handler. Callers set Shape and the mode
 * before opening.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    #region Using Statements

    using Delta.Rendering.Basics;
    using Delta.Rendering.Cameras;
    using Delta.Rendering.Models.Animations;
    using Delta.Rendering.Models;
    using Delta.Rendering.Effects;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.Scenes;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Xml;
    using Delta.Utilities.Tracker;

    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;

    using Soulcraft.Player;
    using Soulcraft.Skills;
    using Soulcraft.Entities.Units.Skins.PlayerSkins;
    using Soulcraft.Skills.Shapes;
    #endregion

    [UICache]
    public class TutorialHeroConfirmationPopup : ShapeDetailPopup
    {
        #region Properties

        /// <summary>
        /// True for the post-purchase prompt; the constructor sets it to false, which gives the
        /// first-hero confirmation.
        /// </summary>
        public bool ConfirmNewlyAcquiredHero
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        public TutorialHeroConfirmationPopup() : this(false)
        {
        }

        public TutorialHeroConfirmationPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Right | ButtonFlags.Left)
        {
        }

        public TutorialHeroConfirmationPopup(bool constructFromContent, ButtonFlags buttonFlags)
            : base(constructFromContent, buttonFlags)
        {
            ConfirmNewlyAcquiredHero = false;
        }
        #endregion

        #region Methods

        protected override void SetupCurrentStateTiles()
        {
            TileCache<BaseTile> cache = new TileCache<BaseTile>();
             cache.MoveFromScrollablePanel(cardPanel);
            // One hint tile, whose text depends on the mode, replaces the info and skill tiles;
            // the panel is scrolled to the top and locked because there is nothing more to scroll.
            HintTile tile = cache.Get<HintTile>();
            tile.SarielsHintText = ConfirmNewlyAcquiredHero ? Localization.Get("tilecontent_new_hero_ask_try") : Localization.Get("tilecontent_first_hero_confirm");
            tile.ShowDetailsButton = false;

            cardPanel.AddContent(tile);
            cardPanel.ScrollTo(0);
            cardPanel.LockScrolling = true;
        }

        protected override void SetupCurrentStateButtons()
        {
            // Only slots 0 and 3 are set up. Both modes use a Continue state, but it means "skip"
            // in newly-acquired mode and "keep shape" in first-hero mode, so the handler checks
            // the mode first.
            if (ConfirmNewlyAcquiredHero)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Continue);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_skip", "");
                buttonBar[0].Released += PerformButtonAction;

                rootScene.SetupButton(buttonBar[3], ActionButtonState.Retry);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_tryout");
                buttonBar[3].Released += PerformButtonAction;
            }
            else
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Back);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_change_shape");
                buttonBar[0].Released += PerformButtonAction;

                rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_keep_shape");
                buttonBar[3].Released += PerformButtonAction;
            }
        }

        private void PerformButtonAction(BaseControl sender)
        {
            ActionButton button = sender as ActionButton;

            if (button != null)
            {
                // Newly-acquired mode: Continue just closes the popup, and Retry closes it before
                // starting the shape tutorial.
                if (ConfirmNewlyAcquiredHero)
                {
                    if (button.ActionState == ActionButtonState.Continue)
                    {
                        rootScene.ClosePopupScene();
                    }
                    else if (button.ActionState == ActionButtonState.Retry)
                    {
                        rootScene.ClosePopupScene();
                        ShapeManager.Instance.StartShapeTutorial(Shape);
                    }               
                }
                else
                {
                    if (button.ActionState == ActionButtonState.Continue)
                    {
                        // Keeping the shape sets Player.ShapeId, shows the shape on a cloned
                        // ShapeTile without its bottom or details button as the left card of
                        // CreateCharacterPopup in tutorial naming mode, swaps popups and then
                        // records a tracker event.
                        Player.ShapeId = Shape.Type;

                        CreateCharacterPopup popup = rootScene.GetUIInstance<CreateCharacterPopup>();

                        ShapeTile tile = rootScene.GetClonedTile<ShapeTile>();
                        tile.AssignReferences();
                        tile.ShowBottom = false;

                        tile.Data = Shape;

                        tile.ShowDetailsButton = false;
                        popup.LeftCard = tile;
                        popup.IsTutorialNaming = true;

                        rootScene.ClosePopupScene();
                        rootScene.OpenPopupScene(popup);

                        Delta.Utilities.Tracker.Tracker.Instance.TrackEvent(27, 0, 0, 1, 0);
                    }
                    else if (button.ActionState == ActionButtonState.Back)
                    {
                        // Changing shape opens the shapes tab so another shape can be picked, and
                        // then closes this popup.
                        rootScene.SwitchTab(typeof(ShapesMainPage), typeof(ShapesPage));
                        rootScene.ClosePopupScene();
                    }
                }
            }
        }
        #endregion
    }
}
