/*
 * Renders a tinted panel tile that can pulse one of two frame sets while active, flash its base
 * color for a set time, show a notification badge, and open a details popup. UpdateControl
 * advances the pulse alpha, computes the frame and badge rectangles each update, and Draw paints
 * them over the base panel, so the frames use the areas from the last update in which the tile was
 * active. Blink stores a start color and timer that UpdateControl then steps, and Update copies
 * the default color into the active material so the flash also shows while active.
 * AssignReferences binds named children, and the details button, a double click and OpenDetails
 * all end in OnOpenDetailsPopup.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Delta.UserInterface.Commands;
using System;

namespace Soulcraft.UI.Scenes.Tiles
{
    using Engine = BralaVan;

    /// <summary>
    /// Panel tile whose tint, frames and badge are driven by the base control's update and draw
    /// cycle.
    /// </summary>
    public class BaseTile : Panel
    {
        /// <summary>
        /// Static, so setting it hides the glow frame on every tile at once; the red frame in Draw
        /// and UpdateControl ignores it.
        /// </summary>
        public static Boolean SuppressActiveBorder = false;

        public static readonly Color TileColor_Origin = Color.White;

        public static readonly Color TileColor_LightGreen = new Color(0.7f, 1f, 0.4f, 1f);

        public static readonly Color TileColor_DarkBlue = new Color(0.2f, 0.6f, 1f, 1f);

        public static readonly Color TileColor_DarkGreen = new Color(0.545f, 0.686f, 0.3f, 1f);

        public static readonly Color TileColor_BlueGray = new Color(0.686f, 0.749f, 0.8f, 1f);

        public static readonly Color TileColor_Anthracite = new Color(0.333f, 0.333f, 0.333f, 1f);

        public static readonly Color TileColor_Brown = new Color(1f, 0.769f, 0.467f, 1f);

        public static readonly Color TileColor_Purple = new Color(0.67f, 0.28f, 0.93f, 1f);

        public static readonly Color TileColor_GreenBlue = new Color(0.286f, 1f, 0.858f, 1f);

        public static readonly Color TileColor_Gold = new Color(0.97f, 0.8f, 0.2f, 1f);

        public static readonly Color TileColor_Blue = new Color(0.36f, 0.44f, 1f, 1f);

        public static readonly Color TileColor_LightRed = new Color(0.9f, 0.12f, 0.24f, 1f);

        public static readonly Color TileColor_DarkRed = new Color(0.33f, 0.123f, 0.14f, 1f);

        public static readonly Color TileColor_LightBrown = new Color(0.84f, 0.75f, 0.5f, 1f);

        public static readonly Color TileColor_Lavender = new Color(0.84f, 0.52f, 1f, 1f);

        public static readonly Color TileColor_TargasColor = new Color(0.57f, 0.42f, 0.42f, 1f);
        
        /// <summary>
        /// Shared color constants with alpha 1 for tile tints and labels; the constructor uses
        /// TileColor_Brown when no tint is passed.
        /// </summary>
        public static readonly Color GreyScaleColor = new Color(0.5f, 0.5f, 0.5f, 1f);
        
        public static readonly Color FontColor_Gold = new Color(1f, 0.69f, 0f, 1f);
        public static readonly Color FontColor_Souls = new Color(0f, 1f, 0.69f, 1f);
        public static readonly Color FontColor_XP = new Color(0.9f, 0f, 0.8f, 1f);
        public static readonly Color FontColor_DefensePoints = new Color(0.4f, 0.75f, 1f, 1f);



        protected Button detailsButton;

        protected Boolean showDetailsButton;

        protected Label titleLabel;

        protected Label subTitleLabel;

        protected BasePopupScene detailsPopup;

        /// <summary>
        /// Checked by Refresh, where it overrides any title color with grey.
        /// </summary>
        public Boolean GreyscaleOnly;


        /// <summary>
        /// When true together with Active, the red frame replaces the glow frame in both
        /// UpdateControl and Draw.
        /// </summary>
        protected Boolean showRedBorder;

        private Material tileRedBottom;

        private Material tileRedLeft;

        private Material tileRedRight;

        private Material tileRedTop;

        protected Material tileGlowBottom;

        protected Material tileGlowLeft;

        protected Material tileGlowRight;

        protected Material tileGlowTop;

        /// <summary>
        /// Counter that drives the frame pulse; it grows by 180 times Engine.Time.Delta per update
        /// and drops back to 0 once above 360.
        /// </summary>
        private Single currentGlowBlendColor;

        /// <summary>
        /// Length of the current flash; 0 means no flash is running, and UpdateControl sets it back
        /// to 0 when the flash ends.
        /// </summary>
        private Single maxBlinkTime;

        private Single currentBlinkTime;

        /// <summary>
        /// Flash target color and the tint saved by Blink, which UpdateControl restores at the end.
        /// </summary>
        private Color blinkBlendColor;

        private Color originalBlendColor;

        /// <summary>
        /// Distance the frame bars reach past the tile edges, recomputed from DrawArea on each
        /// active update.
        /// </summary>
        protected Size frameOffset;

        protected Rectangle redBottomDrawArea;

        protected Rectangle redTopDrawArea;

        protected Rectangle redLeftDrawArea;

        protected Rectangle redRightDrawArea;

        protected Rectangle glowBottomDrawArea;

        protected Rectangle glowTopDrawArea;

        protected Rectangle glowLeftDrawArea;

        protected Rectangle glowRightDrawArea;

        /// <summary>
        /// Badge rectangle, set in UpdateControl only while the tile is in NotifiedElements.
        /// </summary>
        private Rectangle notificationDrawArea;

        /// <summary>
        /// Badge alpha, stepped down each draw and reset to 1 once below 0.1, so the badge fades
        /// and then reappears.
        /// </summary>
        private Single notificationAlpha;

        /// <summary>
        /// Reads as an empty string and ignores writes until AssignReferences has found the
        /// "Headline" label.
        /// </summary>
        public String Title
        {
            get
            {
                if (this.titleLabel == null)
                {
                    return "";
                }
                return this.titleLabel.Text;
            }
            set
            {
                if (this.titleLabel != null)
                {
                    this.titleLabel.Text = value;
                }
            }
        }

        /// <summary>
        /// Returns Color.Unused when no title label exists; Refresh compares against that value to
        /// choose a fallback color.
        /// </summary>
        public Color TitleColor
        {
            get
            {
                if (this.titleLabel != null)
                {
                    return this.titleLabel.FontColor;
                }
                return Color.Unused;
            }
            set
            {
                if (this.titleLabel != null)
                {
                    this.titleLabel.FontColor = value;
                }
            }
        }

        public String SubTitle
        {
            get
            {
                if (this.subTitleLabel == null)
                {
                    return "";
                }
                return this.subTitleLabel.Text;
            }
            set
            {
                if (this.subTitleLabel != null)
                {
                    this.subTitleLabel.Text = value;
                }
            }
        }

        public Boolean ShowDetailsButton
        {
            get
            {
                return this.showDetailsButton;
            }
            set
            {
                // Refresh runs right away, so the details button's visibility follows the new
                // value at once.
                this.showDetailsButton = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Passed on to the details popup as its own ParentPopup, and tells OnOpenDetailsPopup to
        /// close the popup that is open first.
        /// </summary>
        public BasePopupScene ParentPopup { get; set; }

        protected RootScene rootScene
        {
            get
            {
                return Program.RootScene;
            }
        }

        protected BasePlayer player
        {
            get
            {
                return this.rootScene.Player;
            }
        }

        /// <summary>
        /// Both shorter constructors forward to the main one with TileColor_Brown as the tint.
        /// </summary>
        public BaseTile(): this(false, TileColor_Brown)
        {
        }

        public BaseTile(Boolean constructFromContent): this(constructFromContent, TileColor_Brown)
        {
        }

        /// <summary>
        /// Frame bar sizes as fractions of the tile's DrawArea; the divide gives 1.064638 by
        /// 0.047404 for top and bottom bars and 0.079847 by 0.961625 for side bars.
        /// </summary>
        public readonly Size horizontalSize = new Size(1064638.0f, 47404.0f) / 1000000f;

        public readonly Size verticalSize = new Size(79847.0f, 961625.0f) / 1000000f;

        /// <summary>
        /// Creates or reuses the three state materials named "Tile", tints the default and active
        /// ones, and loads the eight frame materials.
        /// </summary>
        public BaseTile(Boolean constructFromContent, Color tileColor): base(constructFromContent)
        {
            this.detailsPopup = null;
            this.showDetailsButton = true;
            // Gives a size of 0.25683594 by 0.4326172.
            this.Size = new Size(0.12841797f, 0.2163086f) * 2f;
            // Materials that base(constructFromContent) already created are kept and only renamed
            // and tinted.
            if (base.DefaultMaterial == null)
            {
                base.DefaultMaterial = new Material();
            }
            base.DefaultMaterial.Name = "Tile";
            base.DefaultMaterial.BlendColor = tileColor;
            if (base.ActiveMaterial == null)
            {
                base.ActiveMaterial = new Material();
            }
            base.ActiveMaterial.Name = "Tile";
            base.ActiveMaterial.BlendColor = tileColor;
            if (base.DisabledMaterial == null)
            {
                base.DisabledMaterial = new Material();
            }
            base.DisabledMaterial.Name = "Tile";
            this.tileRedBottom = new Material("TileRedBottom");
            this.tileRedLeft = new Material("TileRedLeft");
            this.tileRedRight = new Material("TileRedRight");
            this.tileRedTop = new Material("TileRedTop");
            this.tileGlowBottom = new Material("TileGlowBottom");
            this.tileGlowLeft = new Material("TileGlowLeft");
            this.tileGlowRight = new Material("TileGlowRight");
            this.tileGlowTop = new Material("TileGlowTop");
            // Starts inactive, with no flash, and without keeping pressed focus.
            this.Active = false;
            this.maxBlinkTime = 0;
            this.KeepPressedFocus = false;
        }

        /// <summary>
        /// Paints the base panel first, then at most one frame set, then the badge on top, and only
        /// while Visible.
        /// </summary>
        public override void Draw()
        {
            base.Draw();
            if (this.Visible)
            {
                // The red frame takes precedence; the glow is drawn only when the red flag is off
                // and SuppressActiveBorder is false.
                if (this.Active && this.showRedBorder)
                {
                    this.tileRedBottom.Draw(this.redBottomDrawArea, Engine.Screen.Area);
                    this.tileRedTop.Draw(this.redTopDrawArea, Engine.Screen.Area);
                    this.tileRedLeft.Draw(this.redLeftDrawArea, Engine.Screen.Area);
                    this.tileRedRight.Draw(this.redRightDrawArea, Engine.Screen.Area);
                }
                else if (this.Active && !SuppressActiveBorder)
                {
                    this.tileGlowBottom.Draw(this.glowBottomDrawArea, Engine.Screen.Area);
                    this.tileGlowTop.Draw(this.glowTopDrawArea, Engine.Screen.Area);
                    this.tileGlowLeft.Draw(this.glowLeftDrawArea, Engine.Screen.Area);
                    this.tileGlowRight.Draw(this.glowRightDrawArea, Engine.Screen.Area);
                }
                // The badge shows only for tiles found in the shared NotifiedElements collection.
                if (NotifiedElements.Contains(this))
                {
                    // Alpha falls by Sin(75 * Delta) per draw; from 1 it keeps falling until it
                    // passes below 0.1, and the next draw sets it back to 1.
                    this.notificationAlpha = (this.notificationAlpha < 0.1f ? 1f : (this.notificationAlpha - MathHelper.Sin(75f * Engine.Time.Delta)));
                    RootScene.NotificationMaterialBig.BlendColor = new Color(RootScene.NotificationMaterialBig.BlendColor, this.notificationAlpha);
                    RootScene.NotificationMaterialBig.Draw(this.notificationDrawArea, Engine.Screen.Area);
                }
            }
        }

        /// <summary>
        /// Runs the base update, then steps the flash, the active frame and the badge position, in
        /// that order.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();
            // Flash in three phases: toward the flash color, back toward the original, then
            // restore and stop.
            if (this.maxBlinkTime > 0)
            {
                this.currentBlinkTime += Engine.Time.Delta;
                // The factor currentBlinkTime * 2.5 reaches 1 exactly at 0.4 of maxBlinkTime when
                // that is 1; for example at 0.2 the tint is halfway to the flash color.
                if (this.currentBlinkTime <= this.maxBlinkTime * 0.4f)
                {
                    base.DefaultMaterial.BlendColor = this.originalBlendColor.Lerp(this.blinkBlendColor, this.currentBlinkTime * 2.5f);
                }
                else if (this.currentBlinkTime < this.maxBlinkTime)
                {
                    // Here the lerp factor is currentBlinkTime itself, so with maxBlinkTime 1 it
                    // goes from 0.4 to 1 before the restore.
                    base.DefaultMaterial.BlendColor = this.blinkBlendColor.Lerp(this.originalBlendColor, this.currentBlinkTime);
                }
                else
                {
                    // Clearing maxBlinkTime stops the flash until Blink is called again.
                    base.DefaultMaterial.BlendColor = this.originalBlendColor;
                    this.maxBlinkTime = 0;
                }
            }
            // Both frame branches share one counter and the same layout math; only the materials
            // and rectangles they write differ.
            if (this.Active && this.showRedBorder)
            {
                this.currentGlowBlendColor += Engine.Time.Delta * 180f;
                if (this.currentGlowBlendColor > 360f)
                {
                    this.currentGlowBlendColor = 0f;
                }
                Single barWidth = base.DrawArea.Width * this.horizontalSize.Width;
                Single barHeight = base.DrawArea.Height * this.horizontalSize.Height;
                Color color = Color.White;
                // Alpha is the absolute sine of the counter, so it stays between 0 and 1.
                color.A = MathHelper.Abs(MathHelper.Sin(this.currentGlowBlendColor));
                this.tileRedBottom.BlendColor = color;
                this.tileRedTop.BlendColor = color;
                this.tileRedLeft.BlendColor = color;
                this.tileRedRight.BlendColor = color;
                // Example: with DrawArea width 0.5 the offset width is 0.016155, pushing the side
                // bars that far past the left and right edges.
                this.frameOffset = new Size(0.03231f * base.DrawArea.Width, 0.02821f * base.DrawArea.Height);
                // Horizontal bars are centered on the tile; with width 0.5 a bar is 0.532319 wide,
                // a little wider than the tile.
                this.redBottomDrawArea = new Rectangle(base.DrawArea.Center.X - barWidth * 0.5f, base.DrawArea.Bottom - barHeight + this.frameOffset.Height, barWidth, barHeight);
                this.redTopDrawArea = new Rectangle(base.DrawArea.Center.X - barWidth * 0.5f, base.DrawArea.Top - this.frameOffset.Height, barWidth, barHeight);
                // Side bars reuse the locals with the vertical fractions and are centered on the
                // tile's vertical middle.
                barWidth = base.DrawArea.Width * this.verticalSize.Width;
                barHeight = base.DrawArea.Height * this.verticalSize.Height;
                this.redLeftDrawArea = new Rectangle(base.DrawArea.Left - this.frameOffset.Width, base.DrawArea.Center.Y - barHeight * 0.5f, barWidth, barHeight);
                this.redRightDrawArea = new Rectangle(base.DrawArea.Right - barWidth + this.frameOffset.Width, base.DrawArea.Center.Y - barHeight * 0.5f, barWidth, barHeight);
            }
            else if (this.Active && !SuppressActiveBorder)
            {
                this.currentGlowBlendColor += Engine.Time.Delta * 180f;
                if (this.currentGlowBlendColor > 360f)
                {
                    this.currentGlowBlendColor = 0f;
                }
                Single barWidth = base.DrawArea.Width * this.horizontalSize.Width;
                Single barHeight = base.DrawArea.Height * this.horizontalSize.Height;
                Color color = Color.White;
                color.A = MathHelper.Abs(MathHelper.Sin(this.currentGlowBlendColor));
                this.tileGlowBottom.BlendColor = color;
                this.tileGlowTop.BlendColor = color;
                this.tileGlowLeft.BlendColor = color;
                this.tileGlowRight.BlendColor = color;
                this.frameOffset = new Size(0.03231f * base.DrawArea.Width, 0.02821f * base.DrawArea.Height);
                this.glowBottomDrawArea = new Rectangle(base.DrawArea.Center.X - barWidth * 0.5f, base.DrawArea.Bottom - barHeight + this.frameOffset.Height, barWidth, barHeight);
                this.glowTopDrawArea = new Rectangle(base.DrawArea.Center.X - barWidth * 0.5f, base.DrawArea.Top - this.frameOffset.Height, barWidth, barHeight);
                barWidth = base.DrawArea.Width * this.verticalSize.Width;
                barHeight = base.DrawArea.Height * this.verticalSize.Height;
                this.glowLeftDrawArea = new Rectangle(base.DrawArea.Left - this.frameOffset.Width, base.DrawArea.Center.Y - barHeight * 0.5f, barWidth, barHeight);
                this.glowRightDrawArea = new Rectangle(base.DrawArea.Right - barWidth + this.frameOffset.Width, base.DrawArea.Center.Y - barHeight * 0.5f, barWidth, barHeight);
            }
            // Pins the badge to the top-right corner: X is the left edge plus the tile width minus
            // the badge width, e.g. 0.2 + 0.5 - 0.1 = 0.6.
            if (Delta.UserInterface.Base.BaseElement.NotifiedElements.Contains(this))
            {
                this.notificationDrawArea = default;
                this.notificationDrawArea.Size = RootScene.NotificationMaterialBig.Size;
                this.notificationDrawArea.Position = base.DrawArea.Position;
                this.notificationDrawArea.Position.X += base.DrawArea.Size.Width - this.notificationDrawArea.Size.Width;
            }
        }

        /// <summary>
        /// Binds children by name; any missing child stays null, which the properties and null
        /// checks allow for.
        /// </summary>
        public override void AssignReferences()
        {
            base.AssignReferences();
            this.titleLabel = this.GetChild<Label>("Headline", true);
            this.subTitleLabel = this.GetChild<Label>("SubTitleLabel", true);
            this.detailsButton = this.GetChild<Button>("Details", true);
            Panel child = this.GetChild<Panel>("MiddleBlock", true);
            if (this.detailsButton != null)
            {
                this.detailsButton.KeepPressedFocus = false;
                // Clearing the button's handlers first means repeated calls leave exactly one
                // Released handler.
                this.detailsButton.RemoveAllEventHandlers();
                this.detailsButton.Released += new ControlEvent(this.OnOpenDetailsPopup);
                this.detailsButton.Visible = this.showDetailsButton;
            }
            // Called after the shared children are bound.
            this.InitializeCustomElements();
        }

        /// <summary>
        /// Mirrors the default tint into the active material before the base update, so a flash
        /// started by Blink also shows while the tile is active.
        /// </summary>
        public override void Update()
        {
            if (base.ActiveMaterial != null && base.DefaultMaterial != null)
            {
                base.ActiveMaterial.BlendColor = base.DefaultMaterial.BlendColor;
            }
            base.Update();
        }

        /// <summary>
        /// Reapplies the details button visibility and the title color from the current flags.
        /// </summary>
        public virtual void Refresh()
        {
            if (this.detailsButton != null)
            {
                this.detailsButton.Visible = this.showDetailsButton;
            }
            // Greyscale wins; otherwise a set title color is kept, and Color.Unused falls back to
            // white.
            if (GreyscaleOnly)
            {
                this.titleLabel.FontColor = Color.Grey;
            }
            else if (this.TitleColor != Color.Unused)
            {
                this.titleLabel.FontColor = this.TitleColor;
            }
            else
            {
                this.titleLabel.FontColor = Color.White;
            }
        }

        /// <summary>
        /// Marks this tile active in its sub page, closes an open popup when the tile belongs to
        /// one, then opens detailsPopup; when detailsPopup is null only the first two steps run.
        /// </summary>
        protected virtual void OnOpenDetailsPopup(BaseElement sender)
        {
            this.SetActiveInParent();
            // Closing first means the details popup replaces the popup this tile sits in.
            if (this.ParentPopup != null && Program.RootScene.IsAnyPopupOpen())
            {
                this.rootScene.ClosePopupScene();
            }
            if (this.detailsPopup != null)
            {
                this.detailsPopup.ParentPopup = this.ParentPopup;
                Program.RootScene.OpenPopupScene(this.detailsPopup);
            }
        }

        /// <summary>
        /// Opens the details popup as the details button does.
        /// </summary>
        public void OpenDetails(BaseElement sender)
        {
            this.OnOpenDetailsPopup(sender);
        }

        /// <summary>
        /// Looks three levels up and calls SetActiveTile only when that ancestor is a BaseSubPage;
        /// any other layout leaves the tile as it is.
        /// </summary>
        protected void SetActiveInParent()
        {
            if (Parent != null && Parent.Parent != null && Parent.Parent.Parent != null)
            {
                if (this.Parent.Parent.Parent is BaseSubPage p)
                    p.SetActiveTile(this);
            }
        }

        /// <summary>
        /// A double click opens the details only when the button is visible or absent; with no
        /// button, a null sender is passed.
        /// </summary>
        protected override void OnDoubleClicked()
        {
            if (this.detailsButton != null && !this.detailsButton.Visible)
            {
                return;
            }
            base.OnDoubleClicked();
            this.OnOpenDetailsPopup(this.detailsButton);
        }

        /// <summary>
        /// Drag start, drag and drag release return false at once and never reach the base handler;
        /// all other commands go through as usual.
        /// </summary>
        protected override bool OnHandleInputCommand(BaseControl childControl, InputCommand command, BaseControl compareControl = null)
        {
            if (command.State == InputState.DragStart || command.State == InputState.Drag || command.State == InputState.DragReleased)
            {
                return false;
            }
            return base.OnHandleInputCommand(childControl, command, compareControl);
        }

        /// <summary>
        /// Starts a flash of setBlinkTime length that UpdateControl runs; the tint jumps to the
        /// flash color at once and the timer restarts.
        /// </summary>
        public void Blink(Single setBlinkTime, Color setBlinkBlendColor)
        {
            this.maxBlinkTime = setBlinkTime;
            this.blinkBlendColor = setBlinkBlendColor;
            // Calling Blink again mid-flash saves the current partly blended tint, which is then
            // the color the flash ends on.
            this.originalBlendColor = DefaultMaterial.BlendColor;
            DefaultMaterial.BlendColor = setBlinkBlendColor;
            this.currentBlinkTime = 0;
        }
    }
}
