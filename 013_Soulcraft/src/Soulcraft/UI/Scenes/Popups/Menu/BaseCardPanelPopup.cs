/*
 * Base for popups that show tiles in a horizontally scrolling card panel. It supports next and
 * previous selection, an animated swap of the whole panel content, and a height morph between two
 * tiles. Selection runs through the radio group inside the panel: its ActiveChanged event and
 * SetActiveTile both update activeTile, which the selection and scroll methods read. SwitchTiles
 * starts a move-out animation; CardAnimationFinished, subscribed in Open, then calls the fill
 * delegate, starts the move-in and finally calls the finished delegate. MorphTile only records
 * state, while UpdateControl advances the shrink and grow phases each frame and calls the two
 * completion hooks.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using System;
    using Delta.InputSystem;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.Controls.Groups;
    using Delta.UserInterface.Scenes;
    using Delta.Utilities.Datatypes;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Tiles;

    [HideFromEditor]
    public class BaseCardPanelPopup : BasePopupScene
    {
        /// <summary>
        /// Called after the move-out animation ends, to refill the panel while its content is out
        /// of view.
        /// </summary>
        protected FillCardsDelegate fillCardsDelegate;
        /// <summary>
        /// Called after the move-in animation ends; may be null.
        /// </summary>
        protected FillCardsDelegate animationFinishedDelegate;

        /// <summary>
        /// Set by SwitchTiles and cleared when the move-in animation ends; Open also resets it.
        /// </summary>
        protected bool cardAnimationInProgress;
        protected BaseTile morphSource;
        protected BaseTile morphTarget;
        /// <summary>
        /// Phase flags for UpdateControl: morphDown shrinks morphSource and morphUp grows
        /// morphTarget.
        /// </summary>
        protected bool morphDown;
        protected bool morphUp;
        /// <summary>
        /// Fraction of full height changed per second in each phase, derived by MorphTile from the
        /// total duration.
        /// </summary>
        protected float morphStep;
        /// <summary>
        /// Current height fraction: 1 at full size and 0 when collapsed.
        /// </summary>
        protected float scaleFactor;
        protected float morphSrcOrigSize;
        protected float morphTargetOrigSize;
        /// <summary>
        /// Top margin of the source before the morph, restored by CancelMorphing.
        /// </summary>
        protected float morphSrcMargin;

        protected Label itemNameLabel;
        protected Label instructionLabel;
        protected ScrollablePanel cardPanel;
        protected RadioGroup radioGroup;
        protected BaseTile activeTile;

        public BaseCardPanelPopup()
            : this(false)
        {
        }

        public BaseCardPanelPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.BackButton | ButtonFlags.Right | ButtonFlags.Left | ButtonFlags.SelectButton)
        {
        }

        public BaseCardPanelPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // Default content layout; AssignReferences looks up the labels, the scrollable panel
            // and its radio group in it.
            this.contentName = "ForgePopup";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            this.itemNameLabel = base.GetChild<Delta.UserInterface.Controls.Label>("ItemNameLabel");
            if (this.itemNameLabel != null)
            {
                // Both labels start hidden.
                this.itemNameLabel.Visible = false;
            }
            this.instructionLabel = base.GetChild<Delta.UserInterface.Controls.Label>("InstructionLabel");
            if (this.instructionLabel != null)
            {
                this.instructionLabel.Visible = false;
            }
            this.cardPanel = base.GetChild<Delta.UserInterface.Controls.ScrollablePanel>("ScrollablePanel");
            if (this.cardPanel != null)
            {
                this.radioGroup = this.cardPanel.GetChild<RadioGroup>("ScrollPanel");
                if (this.radioGroup != null)
                {
                    // Keeps activeTile in step with selections made directly in the radio group.
                    this.radioGroup.ActiveChanged += ActiveTileChanged;
                }
                this.cardPanel.UseOverscrolling = false;
            }
        }

        public override void Open()
        {
            base.Open();

            if (this.cardPanel != null)
            {
                // Removed before subscribing, so repeated opens keep a single handler.
                this.cardPanel.OnCardAnimationFinished -= CardAnimationFinished;
                this.cardPanel.OnCardAnimationFinished += CardAnimationFinished;
            }
            this.cardAnimationInProgress = false;
            this.pageUpdated = true;
        }

        /// <summary>
        /// Hides every bar button from index 3 down to 0 and drops their handlers; BackupShapePopup
        /// calls this first and then sets up only the buttons it needs.
        /// </summary>
        protected virtual void UpdateButtons()
        {
            if (this.buttonBar[3] != null)
            {
                this.buttonBar[3].RemoveAllEventHandlers();
                this.buttonBar[3].Visible = false;
            }
            if (this.buttonBar[2] != null)
            {
                this.buttonBar[2].RemoveAllEventHandlers();
                this.buttonBar[2].Visible = false;
            }
            if (this.buttonBar[1] != null)
            {
                this.buttonBar[1].RemoveAllEventHandlers();
                this.buttonBar[1].Visible = false;
            }
            if (this.buttonBar[0] != null)
            {
                this.buttonBar[0].RemoveAllEventHandlers();
                this.buttonBar[0].Visible = false;
            }
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            if (this.morphDown)
            {
                // Shrinks by morphStep per second, clamped at 0. With the default 0.33 s duration,
                // morphStep is about 6.06, so a full shrink takes about 0.165 s.
                this.scaleFactor -= this.morphStep * BralaVan.Time.Delta;
                this.scaleFactor = Math.Max(this.scaleFactor, 0.0f);
                this.morphSource.Size = new Delta.Utilities.Datatypes.Size(this.morphSource.Size.Width, this.morphSrcOrigSize * this.scaleFactor);
                // The tile collapses toward its middle: the top and bottom margins each grow by
                // half the lost fraction, for example 0.25 each at scale 0.5.
                this.morphSource.Margin = new Delta.UserInterface.LayoutProperties.Margin(
                    this.morphSource.Margin.Left, 0.5f * (1.0f - this.scaleFactor),
                    this.morphSource.Margin.Right, 0.5f * (1.0f - this.scaleFactor));
                if (this.scaleFactor <= 0.0f)
                {
                    // Without a target the morph ends after the shrink. With a target, morphUp is
                    // set and the grow block below starts from scale 0 in the same frame.
                    if (this.morphTarget == null)
                    {
                        this.OnMorphDownCompleted(this.morphSource, this.morphTarget);
                        this.morphDown = false;
                    }
                    else
                    {
                        this.OnMorphDownCompleted(this.morphSource, this.morphTarget);
                        this.morphDown = false;
                        this.morphUp = true;
                    }
                }
            }

            if (this.morphUp)
            {
                this.scaleFactor += this.morphStep * BralaVan.Time.Delta;
                this.scaleFactor = Math.Min(this.scaleFactor, 1.0f);
                // The target grows toward morphSrcOrigSize, which is the source's original height,
                // or the target's own height when MorphTile had no source.
                this.morphTarget.Size = new Delta.Utilities.Datatypes.Size(this.morphTarget.Size.Width, this.morphSrcOrigSize * this.scaleFactor);
                this.morphTarget.Margin = new Delta.UserInterface.LayoutProperties.Margin(
                    this.morphTarget.Margin.Left, 0.5f * (1.0f - this.scaleFactor),
                    this.morphTarget.Margin.Right, 0.5f * (1.0f - this.scaleFactor));
                if (this.scaleFactor >= 1.0f)
                {
                    this.morphDown = false;
                    this.morphUp = false;
                    // Both flags are already cleared when the hook runs, so a MorphTile call from
                    // the hook is not undone here.
                    OnMorphUpCompleted();
                }
            }
        }

        protected virtual void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            // Controls that are not tiles give null.
            this.activeTile = active as BaseTile;
        }

        protected virtual void SetActiveTile(BaseTile active)
        {
            this.activeTile = active;
            this.radioGroup.SetSelectedElement(active);
        }

        protected virtual void ScrollToActiveTile()
        {
            if (this.activeTile != null)
            {
                // Scroll offset that centres the tile: its centre (left margin plus half its
                // width) minus half the panel width, not below 0. Example: left 400, width 200 and
                // panel width 600 give 400 + 100 - 300 = 200; a tile near the start gives a
                // negative value and scrolls to 0.
                float pos = Math.Max(
                    0f,
                    this.activeTile.Margin.Left + this.activeTile.Size.WidthHalf
                    - this.cardPanel.DrawArea.Width * 0.5f);
                this.cardPanel.ScrollTo(pos);
            }
        }

        public override void SelectNextCard()
        {
            if (this.cardPanel != null)
            {
                // Set once the walk passes the active tile, and the first selectable tile after it
                // becomes active. The callback returns false once it has moved the selection and
                // true otherwise. If nothing selectable follows, the selection stays.
                bool foundOld = false;

                this.cardPanel.ForEachContentElement((BaseElement sender) =>
                {
                    BaseTile tile = sender as BaseTile;
                    if (tile != null)
                    {
                        if (tile == this.activeTile)
                        {
                            foundOld = true;
                            return true;
                        }
                        if (foundOld && tile.Selectable == true)
                        {
                            this.activeTile.Active = false;
                            this.SetActiveTile(tile);
                            this.activeTile.Active = true;
                            this.ScrollToActiveTile();
                            return false;
                        }
                    }
                    return true;
                });
            }
        }

        public override void SelectPrevCard()
        {
            if (this.cardPanel != null)
            {
                bool foundOld = false;
                // Last selectable tile seen before the active one. Example: A (selectable), B (not
                // selectable), C (active) moves the selection to A.
                BaseTile prevTile = null;

                this.cardPanel.ForEachContentElement((BaseElement sender) =>
                {
                    BaseTile tile = sender as BaseTile;
                    if (tile != null)
                    {
                        if (tile == this.activeTile)
                        {
                            foundOld = true;
                        }
                        else if (tile.Selectable == true)
                        {
                            prevTile = tile;
                        }
                        if (foundOld)
                        {
                            if (prevTile != null)
                            {
                                tile.Active = false;
                                this.SetActiveTile(prevTile);
                                prevTile.Active = true;
                                this.ScrollToActiveTile();
                            }
                            // The walk stops at the active tile whether or not an earlier
                            // selectable tile was found.
                            return false;
                        }
                    }
                    return true;
                });
                // With no earlier selectable tile, the selection stays and the panel is scrolled
                // back to its start.
                if (prevTile == null)
                {
                    this.cardPanel.ForcePanelUpdate();
                    this.cardPanel.ScrollPosition = 0.0f;
                }
            }
        }

        protected virtual void SwitchTiles(FillCardsDelegate newCardsDelegate)
        {
            this.SwitchTiles(newCardsDelegate, null);
        }

        protected void SwitchTiles(FillCardsDelegate newCardsDelegate, FillCardsDelegate animationFinishedDelegate)
        {
            this.fillCardsDelegate = newCardsDelegate;
            this.animationFinishedDelegate = animationFinishedDelegate;
            this.cardAnimationInProgress = true;
            // Relies on the CardAnimationFinished subscription made in Open; without it the fill
            // delegate never runs and the flag stays set.
            this.cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
        }

        /// <summary>
        /// Called by the panel when an animation phase ends, with the phase that just finished.
        /// </summary>
        protected virtual void CardAnimationFinished(CardAnimationState prevState)
        {
            if (prevState == CardAnimationState.MoveOut)
            {
                if (this.fillCardsDelegate != null)
                {
                    // The panel is refilled while it is moved out, and then the new content moves
                    // in.
                    this.fillCardsDelegate();
                }
                cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
            }
            else if (prevState == CardAnimationState.MoveIn)
            {
                if (this.animationFinishedDelegate != null)
                {
                    this.animationFinishedDelegate();
                }
                this.cardAnimationInProgress = false;
            }
        }

        /// <summary>
        /// Stops both phases and restores the source's height and top margin; the target's height
        /// is set to morphSrcOrigSize.
        /// </summary>
        protected virtual void CancelMorphing()
        {
            this.morphDown = false;
            this.morphUp = false;
            if (this.morphSource != null)
            {
                this.morphSource.Size = new Size(this.morphSource.Size.Width, this.morphSrcOrigSize);
                this.morphSource.Margin = new Delta.UserInterface.LayoutProperties.Margin(
                    this.morphSource.Margin.Left, this.morphSrcMargin,
                    this.morphSource.Margin.Right, this.morphSource.Margin.Bottom);
            }
            if (this.morphTarget != null)
            {
                this.morphTarget.Size = new Size(this.morphTarget.Size.Width, this.morphSrcOrigSize);
            }
        }

        protected virtual void MorphTile(BaseTile src, BaseTile target, float duration = 0.33f)
        {
            this.morphSource = src;
            this.morphTarget = target;
            // The duration covers both phases, so each lasts half of it: 0.33 s gives morphStep =
            // 1 / 0.165, about 6.06 per second.
            this.morphStep = 1.0f / (duration * 0.5f);
            if (src != null)
            {
                this.scaleFactor = 1.0f;
                this.morphDown = true;
                this.morphUp = false;
                this.morphSrcMargin = src.Margin.Top;
                this.morphSrcOrigSize = src.Size.Height;
            }
            if (target != null)
            {
                // Without a source the shrink is skipped: the target starts at scale 0 and grows
                // back to its own current height.
                if (src == null)
                {
                    this.scaleFactor = 0.0f;
                    this.morphDown = false;
                    this.morphUp = true;
                    this.morphSrcOrigSize = target.Size.Height;
                }
                this.morphTargetOrigSize = target.Size.Height;
            }
        }

        /// <summary>
        /// Hook called when the shrink ends, before any grow phase; dest may be null.
        /// </summary>
        protected virtual void OnMorphDownCompleted(BaseTile source, BaseTile dest)
        {}

        protected virtual void OnMorphUpCompleted()
        {}
    }
}
