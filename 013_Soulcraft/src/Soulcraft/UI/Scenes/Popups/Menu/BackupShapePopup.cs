/*
 * Shows the player's backup shape next to the equipped one and lets them switch to it or keep the
 * current one. SetupTiles rebuilds the card panel from recycled tiles in one of two layouts,
 * chosen by AccountData.IsShapeBackupAvailable. SetupButtons adds the switch button and relabels
 * the back button as keep only while a backup exists. Switching runs the inherited card swap: the
 * tiles move out, player and account data are updated, tiles and buttons are rebuilt for the
 * no-backup case, and the panel moves back in. Backing out refreshes the owner page so it shows
 * any switch.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.UserInterface.LayoutProperties;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers.Preloading;
    using Soulcraft.Skills.Shapes;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;

    [UICache]
    public class BackupShapePopup : BaseCardPanelPopup
    {
        private Panel characterStatPanel;

        /// <summary>
        /// Shape that OnSwitchShape applies, set by the caller; it is separate from the BackupShape
        /// string that the previous-shape tile is parsed from.
        /// </summary>
        public SkinId BackupShapeId { get; set; }

        public BackupShapePopup()
            : this(false)
        {
        }

        public BackupShapePopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Right | ButtonFlags.BackButton)
        {
            this.CloseOnDoubleClick = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            if (this.cardPanel != null)
            {
                // Scrolling is locked; SetupTiles only ever adds two or three tiles to this panel.
                this.cardPanel.LockScrolling = true;
            }
        }

        public override void Open()
        {
            base.Open();

            this.HeaderText = Localization.Get("popuphead_shape_restore", new string[0]);

            this.SetupTiles();
            this.SetupButtons();
        }

        public override void OnBack(BaseControl sender)
        {
            base.OnBack(sender);

            if (this.OwnerPage != null)
            {
                this.OwnerPage.UpdatePageContent();
            }
        }

        private void SetupTiles()
        {
            this.cardAnimationInProgress = false;

            // Takes the panel's existing tiles into a cache that Get draws from, which leaves the
            // panel empty for the new layout.
            TileCache<BaseTile> backupTiles = new TileCache<BaseTile>();
            backupTiles.MoveFromScrollablePanel(this.cardPanel);

            if (this.rootScene.AccountData.IsShapeBackupAvailable)
            {
                HintTile description = backupTiles.Get<HintTile>();
                description.Title = Localization.Get("tilehead_sariel_backupshape", new string[0]);
                description.SarielsHintText = Localization.Get("tilecontent_sariel_backupshape", new string[0]);
                description.Selectable = false;
                description.ShowDetailsButton = false;
                this.cardPanel.AddContent(description);

                BackupShapeTile prevShape = backupTiles.Get<BackupShapeTile>();
                // Enum.Parse throws when BackupShape is not the name of a SkinId, so the string
                // must hold one whenever a backup is flagged as available.
                prevShape.BackupShapeId = (SkinId)System.Enum.Parse(typeof(SkinId), this.rootScene.Player.BackupShape);
                prevShape.Layout = BackupShapeTile.LayoutStyle.Previous;
                prevShape.Selectable = false;
                prevShape.ShowTimer = false;
                prevShape.Refresh();
                this.cardPanel.AddContent(prevShape);

                BackupShapeTile activeShape = backupTiles.Get<BackupShapeTile>();
                // This layout shows CurrentFreeHero as equipped, while the no-backup layout below
                // shows ShapeId.
                activeShape.BackupShapeId = this.rootScene.Player.CurrentFreeHero;
                activeShape.Layout = BackupShapeTile.LayoutStyle.Equipped;
                activeShape.Selectable = false;
                activeShape.ShowTimer = false;
                activeShape.Refresh();
                this.cardPanel.AddContent(activeShape);
            }
            else
            {
                HintTile description = backupTiles.Get<HintTile>();
                description.Title = Localization.Get("tilehead_sariel_backupshape_success", new string[0]);
                description.SarielsHintText = Localization.Get("tilecontent_sariel_backupshape_success", new string[0]);
                description.Selectable = false;
                description.ShowDetailsButton = false;
                this.cardPanel.AddContent(description);

                BackupShapeTile activeShape = backupTiles.Get<BackupShapeTile>();
                activeShape.BackupShapeId = this.rootScene.Player.ShapeId;
                activeShape.Layout = BackupShapeTile.LayoutStyle.Equipped;
                activeShape.Selectable = false;
                // Only the no-backup layout shows the timer on the equipped tile.
                activeShape.ShowTimer = true;
                activeShape.Refresh();
                this.cardPanel.AddContent(activeShape);
            }
        }

        private void SetupButtons()
        {
            // Hides all four bar buttons and clears their handlers before the needed ones are set
            // up again.
            this.UpdateButtons();

            // The switch button exists only while a backup is available; after a switch,
            // buttonBar[0] stays hidden from UpdateButtons.
            if (this.buttonBar[0] != null && this.rootScene.AccountData.IsShapeBackupAvailable)
            {
                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Retry, 0, false);
                this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_switch_hero", new string[0]);
                this.buttonBar[0].Released += OnSwitchShape;
            }
            // The back button is set up in both layouts, but it is relabelled as keep only when
            // there is a choice; otherwise the label from SetupButton stays.
            if (this.buttonBar[3] != null)
            {
                this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back, 0, false);
                this.buttonBar[3].Released += OnBack;
                if (this.rootScene.AccountData.IsShapeBackupAvailable)
                {
                    this.buttonBar[3].ButtonLabel.Text = Localization.Get("button_keep_hero", new string[0]);
                }
            }
        }

        private void OnSwitchShape(BaseControl sender)
        {
            // The state change runs as the fill callback, after the old tiles have moved out, so
            // the panel holds the no-backup layout before it moves back in.
            this.SwitchTiles(() =>
            {
                this.rootScene.AccountData.IsShapeBackupAvailable = false;
                this.rootScene.Player.CurrentFreeHero = this.BackupShapeId;
                this.rootScene.Player.ShapeId = this.BackupShapeId;
                this.rootScene.Player.UpdateShape();
                // Clearing the backup string together with IsShapeBackupAvailable keeps SetupTiles
                // from parsing an empty string.
                this.rootScene.Player.BackupShape = "";
                // Sets the root scene's save flag for the changed account data.
                this.rootScene.SaveAccountData = true;
                this.SetupTiles();
                this.SetupButtons();
            });
        }
    }
}
