namespace Soulcraft.UI.Widgets.ShopItemWidgets
{
    using System;
    using Soulcraft.Booster;
    using Soulcraft.Interfaces;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Labels;
    using Delta.Rendering.Enums;
    using Delta.Scenes.BaseUI;
    using Delta.Utilities.Datatypes;
    using Delta.Rendering.Basics.Fonts;
    using Delta.Scenes.Enums;

    /// <summary>
    /// A Widget containing a booster.
    /// </summary>
    public class BoosterWidget : ShopItemWidget
    {
        /// <summary>
        /// The boosters duration label.
        /// </summary>
        private Label durationLabel;

        /// <summary>
        /// The shown booster.
        /// </summary>
        private BaseBooster booster = null;

        /// <summary>
        /// Gets or sets the layer of the control.
        /// </summary>
        public override RenderLayer Layer {
            get {
                return base.Layer;
            }
            set {
                // Check if is a new layer.
                if (this.Layer != value) {
                    // The base layer is assigned before the range check, so an invalid value still
                    // takes effect and then throws.
                    base.Layer = value;

                    // Check if value is too high.
                    if ((int)value + 1 > (int)RenderLayer.Text) {
                        throw new Exception("Highest allowed item drawlayer is Layer.Text");
                    }

                    // Order the durationLabel on top of everything.
                    if (this.durationLabel != null) {
                        this.durationLabel.Layer = value + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the item showen by the widget.
        /// </summary>
        public override IShopItem Item {
            get {
                return this.booster;
            }
            set {
                // Items that are not a BaseBooster are treated as null, which clears the tile.
                this.booster = value as BaseBooster;

                // Clear the old duration.
                if (this.durationLabel != null) {
                    this.durationLabel.Text = "";
                }

                // Check if we have a booster.
                if (this.booster != null) {
                    // Set new booster background.
                    if (this.Design != null) {
                        this.Design.Background = new Delta.Rendering.Basics.Materials.Material2DColored(
                            this.booster.ShopMaterialName) { DrawLayer = this.Layer };
                    }

                    // Check if we have a new timebooster.
                    if (this.booster is TimeBooster) {
                        // Time-booster durations are in milliseconds and are shown as whole days,
                        // so 172800000 shows 2; the label is also shifted right.
                        this.durationLabel.Text = (this.booster.Duration.GetValue()
                            / (((1000L * 60L) * 60L) * 24L)).ToString();
                        this.durationLabel.Position = new Point(0.0244140625f, 0f);
                    } else {
                        this.durationLabel.Text = this.booster.Duration.GetValue().ToString();
                        this.durationLabel.Position = new Point(0f, 0f);
                    }
                }
                // If we want to reset the value.
                else {
                    // set the backgound to an empty material.
                    if (this.Design != null) {
                        this.Design.Background = this.emptyMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoosterWidget"/> class.
        /// </summary>
        public BoosterWidget() {
            // The identifier string is kept exactly as written because other code may look it up
            // by name.
            this.Identifier = "BosterWidget";
            this.durationLabel = new Label {
                Size = this.Size,
                Layer = this.Layer + 1,
                FontColor = Color.Black,
                FontSize = 32
            };
            this.Add(this.durationLabel);

            // Add control button.
            this.controlButton = new Button {
                Design = new UIElementDesign() {
                    Background = null,
                    Hover = null,
                    DisabledBackground = null
                },
                ClickSoundName = "menu_button"
            };
            this.controlButton.Clicked += this.OnClicked;
            this.Add(this.controlButton);
        }

        /// <summary>
        /// Preloads this instance.
        /// </summary>
        public override void Preload() {
            base.Preload();
            this.controlButton.Preload();
        }

        /// <summary>
        /// Executes any behaviour upon changing of the widget size.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="newSize">The new size.</param>
        /// <param name="oldSize">The old size.</param>
        protected override void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            base.OnSizeChanged(sender, newSize, oldSize);

            // This is a ratio, not a difference; an old size of zero would divide by zero.
            var sizeDifference = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            // Update labels to new sizes.
            if (this.durationLabel != null) {
                this.durationLabel.Position = this.Position;
                this.durationLabel.Size = this.Size;
                // The font scales by the height ratio, so doubling the height doubles the font
                // size, truncated to an integer.
                this.durationLabel.FontSize = (int)(this.durationLabel.FontSize * sizeDifference.Height);
            }
        }
    }
}
