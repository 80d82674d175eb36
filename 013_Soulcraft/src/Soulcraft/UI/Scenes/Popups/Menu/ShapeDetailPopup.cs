/*
 * Shows one shape in a popup, with an animated 3D preview of its skin above a scrollable card
 * panel and a four-slot button bar. Open builds the preview model first and then the page content;
 * the page content rebuilds the tiles and then the buttons. Buttons are set up from the shape's
 * ownership, equip and tutorial state, and all four send their presses to PerformButtonAction,
 * which acts on the button's ActionState. That action can switch between the overview and the
 * skills view, buy, equip, start the shape tutorial, open skill details or go back to the shapes
 * page. Shape must be assigned before Open. UpdateControl keeps the idle animation looping, and
 * DrawControl draws the foreground mesh under the model.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    #region Using Statements
    using System;

    using Delta.Rendering;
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
    using Delta.InputSystem;

    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;
    using Soulcraft.UI.Notifications.Tutorial;

    using Soulcraft.Player;
    using Soulcraft.Skills;
    using Soulcraft.Entities.Units.Skins.PlayerSkins;
    using Soulcraft.Skills.Shapes;
    using Soulcraft.Tracking.Custom;
    using Soulcraft.UI.Hooks;
    #endregion

    [UICache]
    public class ShapeDetailPopup : BaseCardPanelPopup
    {
        #region Properties

        /// <summary>
        /// The shape being shown; it must be set before Open, since the header, tiles, buttons,
        /// preview skin and actions all read it.
        /// </summary>
        public ShapeData Shape
        {
            get;
            set;
        }

        /// <summary>
        /// Picks the panel mode: false shows only the info tile with scrolling locked, true adds
        /// four skill tiles; Continue sets it and Back on slot 1 clears it.
        /// </summary>
        public bool SkillsShown
        {
            get;
            set;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Built in UpdateModelPreview: previewSkin supplies the mesh, animation names and draw
        /// matrix, and its SkinId is passed on when buying.
        /// </summary>
        protected LookAtCamera camera;
        protected Model previewModel;
        /// <summary>
        /// Created on the first preview only and reused on later opens, while previewModel is
        /// rebuilt on every Open.
        /// </summary>
        private Model foregroundMesh;
        protected BasePlayerSkin previewSkin;

        #endregion

        #region Constructors

        public ShapeDetailPopup() : this(false)
        {
        }

        public ShapeDetailPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.Right)
        {
        }

        public ShapeDetailPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // Subclasses that chain to this constructor, such as TutorialHeroConfirmationPopup,
            // register under this same identifier.
            HookManager.RegisterElement(UIElementIdentifier.ShapeDetailPopup, this);            
        }

        #endregion

        #region Methods

        public override void Open()
        {
            // The preview comes before the page content, so previewSkin is already set when a Gold
            // press later reads its SkinId.
            base.Open();
            
            UpdateModelPreview();
            UpdatePageContent();
        }

        private void UpdatePageContent()
        {
            // The header key uses the lower-cased enum name, but the description key keeps its
            // case; for a type T the keys are "shape_name_t" and "T_shape_descr".
            HeaderText = Localization.Get("shape_name_" + Shape.Type.ToString().ToLower());

            itemNameLabel.Visible = true;
            itemNameLabel.FontColor = Delta.Utilities.Datatypes.Color.White;
            itemNameLabel.Text = Localization.Get(Shape.Type.ToString() + "_shape_descr");

            SetupCurrentStateTiles();
            UpdateButtons();
        }

        protected virtual void SetupCurrentStateTiles()
        {
            // The panel's current tiles are moved into a cache, and the tiles below are taken from
            // it with Get, so each call rebuilds the whole panel content.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            SkinDetailTile infoTile = tileCache.Get<SkinDetailTile>();
            infoTile.ShowDetailsButton = false;
            infoTile.showBottomLabel = false;
            infoTile.Title = Localization.Get("shape_name_" + Shape.Type.ToString().ToLower());
            infoTile.Description = Localization.Get(Shape.Type.ToString() + "_shape_text");

            // Tile colour follows the state, with equipped checked first: dark blue if equipped,
            // dark green if owned or all shapes are unlocked, and brown otherwise.
            if (rootScene.Player.ShapeId == Shape.Type)
            {
                infoTile.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkBlue;
            }
            else if (rootScene.AccountData.OwnedShapeSet.Contains(Shape.Type.ToString()) || rootScene.AccountData.UnlockedAllShapes)
            {
                infoTile.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen;
            }
            else
            {
                infoTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
            }

            cardPanel.AddContent(infoTile);

            if(SkillsShown)
            {
                // Owned is worked out as in the colour check; each skill tile gets this flag.
                bool shapeOwned = rootScene.AccountData.OwnedShapeSet.Contains(Shape.Type.ToString()) || rootScene.AccountData.UnlockedAllShapes;

                // The four skill tiles always come in the order weapon, magic, movement, armor.
                // Each ActiveSkill is a fresh instance made by reflection from the type that
                // ShapeManager maps the skill name to, so that type needs a public parameterless
                // constructor and must be an ActiveSkill for the cast to work.
                SkillTile weaponTile = tileCache.Get<SkillTile>();
                weaponTile.ParentPopup = this;
                weaponTile.ActiveSkill = (ActiveSkill)Activator.CreateInstance(ShapeManager.Instance.ToClassType((Shape.WeaponSkillName)));
                weaponTile.SkillOwned = shapeOwned;
                weaponTile.Refresh();
                cardPanel.AddContent(weaponTile);

                SkillTile magicTile = tileCache.Get<SkillTile>();
                magicTile.ParentPopup = this;
                magicTile.ActiveSkill = (ActiveSkill)Activator.CreateInstance(ShapeManager.Instance.ToClassType((Shape.MagicSkillName)));
                magicTile.SkillOwned = shapeOwned;
                magicTile.Refresh();
                cardPanel.AddContent(magicTile);

                SkillTile movementTile = tileCache.Get<SkillTile>();
                movementTile.ParentPopup = this;
                movementTile.ActiveSkill = (ActiveSkill)Activator.CreateInstance(ShapeManager.Instance.ToClassType((Shape.MovementSkillName)));
                movementTile.SkillOwned = shapeOwned;
                movementTile.Refresh();
                cardPanel.AddContent(movementTile);

                SkillTile armorTile = tileCache.Get<SkillTile>();
                armorTile.ParentPopup = this;
                armorTile.ActiveSkill = (ActiveSkill)Activator.CreateInstance(ShapeManager.Instance.ToClassType((Shape.ArmorSkillName)));
                armorTile.SkillOwned = shapeOwned;
                armorTile.Refresh();
                cardPanel.AddContent(armorTile);

                // Scrolling is unlocked only when the skill tiles make the panel longer than the
                // info tile.
                cardPanel.LockScrolling = false;
            }
            else
            {
                cardPanel.LockScrolling = true;
            }

            // The info tile starts out selected, so the Detail button, which needs a SkillTile to
            // be active, is not offered at first.
            SetActiveTile(infoTile);
        }

        /// <summary>
        /// Buttons are rebuilt on every change of selection, because slot 2 offers Detail only
        /// while a SkillTile is active.
        /// </summary>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            UpdateButtons();
        }

        protected override void UpdateButtons()
        {
            base.UpdateButtons();

            SetupCurrentStateButtons();
        }

        /// <summary>
        /// Slot roles: 0 is the primary action (Equip, Back or Gold), 1 switches the view, 2 is
        /// Detail or Try-out, and 3 is Play or Back.
        /// </summary>
        protected virtual void SetupCurrentStateButtons()
        {
            bool shapeOwned = rootScene.AccountData.UnlockedAllShapes || rootScene.AccountData.OwnedShapeSet.Contains(Shape.Type.ToString());
            bool shapeEquipped = Shape.Type == rootScene.Player.ShapeId;
            // The tutorial counts as running while the Initial tutorial state is below 1.
            bool tutorial = rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) < 1;

            // If the shape is not equipped, or the tutorial is running: owned gives Equip; not
            // owned gives Back during the tutorial and a Gold button with the shape's price
            // otherwise. If it is equipped outside the tutorial, the price button is shown but
            // disabled when owned. Example: equipped, owned, no tutorial gives a greyed price
            // button.
            if (!shapeEquipped || tutorial)
            {
                if (shapeOwned)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip);
                }
                else if (tutorial)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Back);
                }
                else
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, ShapeManager.Instance.GetShapeCost(Shape.Type));
                }
            }
            else if(!tutorial)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, ShapeManager.Instance.GetShapeCost(Shape.Type));

                if (shapeOwned)
                {
                    buttonBar[0].Enable = false;
                }
            }

            // In the skills view, slot 1 becomes a Back button labelled overview, which
            // PerformButtonAction tells apart from other Back buttons by its slot.
            if (SkillsShown)
            {
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Back);
                buttonBar[1].ButtonLabel.Text = Localization.Get("button_overview");

                if (activeTile != null && activeTile is SkillTile)
                {
                    rootScene.SetupButton(buttonBar[2], ActionButtonState.Detail);
                }
            }
            else
            {
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Continue);
                buttonBar[1].ButtonLabel.Text = Localization.Get("button_view_skills");

                // Try-out is offered only outside the tutorial and is disabled when the shape has
                // no level filename; its Retry state starts the shape tutorial.
                if (!tutorial)
                {
                    rootScene.SetupButton(buttonBar[2], ActionButtonState.Retry);
                    buttonBar[2].ButtonLabel.Text = Localization.Get("button_tryout");
                    buttonBar[2].SoundName = "choose_map";
                    buttonBar[2].Enable = !Shape.LevelFilename.Equals("");
                }
            }

            if (tutorial)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Play);
            }
            else
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Back);
            }           

            // PerformButtonAction acts on ActionState rather than on the slot, except for Back,
            // where slot 1 means "return to overview".
            buttonBar[0].Released += PerformButtonAction;
            buttonBar[1].Released += PerformButtonAction;
            buttonBar[2].Released += PerformButtonAction;
            buttonBar[3].Released += PerformButtonAction;
        }

        private void PerformButtonAction(BaseControl sender)
        {
            // Senders that are not ActionButtons are ignored.
            ActionButton button = sender as ActionButton;

            if (button == null)
            {
                return;
            }

            switch (button.ActionState)
            {
                case ActionButtonState.Back:
                    // Slot 1 Back leaves the skills view: scrolling goes back to the top and the
                    // tiles are rebuilt in overview mode through SwitchTiles.
                    if (sender == buttonBar[1])
                    {
                        if (SkillsShown)
                        {
                            SkillsShown = false;

                            cardPanel.ResetScrolling();
                            cardPanel.ScrollPosition = 0;
                            cardPanel.ForcePanelUpdate();

                            SwitchTiles(UpdatePageContent);
                        }
                    }
                    else
                    {
                        // Any other Back opens the shapes tab, closes and reopens the owning
                        // ShapesPage if it is one so it shows the current state, and then closes
                        // this popup.
                        rootScene.SwitchTab(typeof(ShapesMainPage), typeof(ShapesPage));

                        ShapesPage shapesPage = OwnerPage as ShapesPage;
                        if (shapesPage != null)
                        {
                            shapesPage.Close();
                            shapesPage.Open();
                        }

                        rootScene.ClosePopupScene();
                    }
                    break;

                case ActionButtonState.Continue:
                    // Continue enters the skills view, and the page is rebuilt with the four skill
                    // tiles.
                    SkillsShown = true;
                    SwitchTiles(UpdatePageContent);
                    break;

                case ActionButtonState.Gold:
                    // BuyForGold is given the price, the fixed value 28 and the preview skin id as
                    // a byte. Only if it returns true is the shape added to the owned set,
                    // equipped, saved and refreshed; then this popup is replaced by the
                    // confirmation popup in newly-acquired mode for the same shape.
                    if (rootScene.BuyForGold(ShapeManager.Instance.GetShapeCost(Shape.Type), 28, (byte)previewSkin.SkinId))
                    {
                        rootScene.AccountData.OwnedShapeSet.Add(Shape.Type.ToString());
                        rootScene.Player.ShapeId = Shape.Type;
                        rootScene.Player.UpdateShape();
                        rootScene.SaveAccountData = true;

                        UpdatePageContent();

                        TutorialHeroConfirmationPopup tutorialHeroPopup = rootScene.GetUIInstance<TutorialHeroConfirmationPopup>();
                        tutorialHeroPopup.ConfirmNewlyAcquiredHero = true;
                        tutorialHeroPopup.Shape = Shape;

                        rootScene.ClosePopupScene();
                        rootScene.OpenPopupScene(tutorialHeroPopup);                       
                    }
                    break;

                case ActionButtonState.Equip:
                    // Equipping needs no payment; after the refresh the shape counts as equipped,
                    // so slot 0 turns into the disabled price button.
                    rootScene.Player.ShapeId = Shape.Type;
                    rootScene.Player.UpdateShape();
                    UpdatePageContent();

                    break;

                case ActionButtonState.Play:
                // Play (tutorial mode) and Retry (Try-out) both start the tutorial for this shape.
                case ActionButtonState.Retry:
                    ShapeManager.Instance.StartShapeTutorial(Shape);
                    break;

                case ActionButtonState.Detail:
                    // Detail opens the active skill tile's details with this popup as its parent.
                    if (activeTile != null && activeTile is SkillTile)
                    {
                        (activeTile as SkillTile).OpenDetails(this);
                    }
                    break;
            }            
        }

        private void UpdateModelPreview()
        {
            // The skin comes from the shape type, and it supplies the mesh, animations and preview
            // matrix used below.
            previewSkin = BasePlayerSkin.Create(Shape.Type);

            //Camera setup
            camera = new LookAtCamera(new Vector(-2.05f, -9.29f, -2.67f), new Vector(-1.444f, -5.19f, -0.99f));
            // The camera is locked at a fixed position and target with a narrow 15 degree field of
            // view, framing the preview model.
            camera.IsLocked = true;
            camera.FOV = MathHelper.DegreeToRadians(15);

            Vector lightDirection = new Vector(-2f, -1f, 2f);
            // The light direction is normalized before it is assigned, and the lighting is set
            // again each time the preview is rebuilt.
            lightDirection.Normalize();

            Light.Direction = lightDirection;
            Light.AmbientColor = new Delta.Utilities.Datatypes.Color(0.3f, 0.3f, 0.5f);
            Light.DirectionalColor = new Delta.Utilities.Datatypes.PreciseColor(1.4f, 1.4f, 1.5f);

            //Preview model load
            if (foregroundMesh == null)
            {
                foregroundMesh = new Model("MenuMesh1");
            }

            //Mesh load
            previewModel = new Model(previewSkin.MeshName);

            //Animation load
            previewModel.LoadAnimations(previewSkin.AnimationMetaNames);
            // The model starts on "MenuIdle"; UpdateControl plays it again whenever it finishes.
            previewModel.PlayAnimation("MenuIdle");
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            //Animate the preview model            
            if (previewModel != null)
            {
                // Each update advances the animation; null data is skipped, and a finished clip
                // starts "MenuIdle" again, so the idle loops for as long as the popup updates.
                AnimationData data = previewModel.Tick();

                if(data != null)
                {
                    if (data.Finished)
                    {
                        previewModel.PlayAnimation("MenuIdle");
                    }
                }        
            }
        }
        
        protected override void DrawControl()
        {
            base.DrawControl();

            // The foreground mesh is drawn before the model, which is placed with the skin's
            // PreviewMatrix passed by reference.
            if (foregroundMesh != null)
            {
                foregroundMesh.Draw();
            }

            if (previewModel != null)
            {
                previewModel.Draw(ref previewSkin.PreviewMatrix);
            }
        }

        #endregion
    }
}
