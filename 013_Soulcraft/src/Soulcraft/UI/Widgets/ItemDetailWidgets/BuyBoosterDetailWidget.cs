namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    using System;
    using System.Linq;
    using Soulcraft.Booster;
    using Soulcraft.I18n;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Widgets.ShopItemWidgets;
    using Delta.InputSystem;
    using Delta.Rendering.Basics.Fonts;
    using Delta.Rendering.Enums;
    using Delta.Scenes.BaseUI;
    using Delta.Scenes.Enums;
    using Delta.Utilities.Datatypes;
    using HoneyTracks;

    /// <summary>
    /// A widget showing a details for booster decinitions to be purchased.
    /// </summary>
    public class BuyBoosterDetailWidget : BaseItemDetailWidget
    {
        /// <summary>
        /// A BuyCallback function delegate.
        /// </summary>
        public delegate void BuyCallback(BaseBooster boughtItem);

        /// <summary>
        /// The buyClick button.
        /// </summary>
        private GoldButton goldButton;

        /// <summary>
        /// An event raised when a booster is bought.
        /// </summary>
        public event BuyBoosterDetailWidget.BuyCallback Buy;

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
                    base.Layer = value;

                    int newLayer = (int)value + 1;
                    this.goldButton.Layer = (RenderLayer)newLayer;
                }
            }
        }

        /// <summary>
        /// Gets the current booster in show.
        /// </summary>
        public BaseBooster Booster {
            // The right item widget takes priority whenever it holds an item; otherwise the single
            // item widget is used.
            get {
                // Check if we should give the active rune.
                if (this.rightItemWidget.Item != null) {
                    return this.rightItemWidget.Item as BaseBooster;
                }

                return this.singleItemWidget.Item as BaseBooster;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuyBoosterDetailWidget" /> class.
        /// </summary>
        public BuyBoosterDetailWidget() {
            this.Identifier = "BuyBoosterDetailWidget";

            // BaseItemDetailWidget only builds for single item.
            // Create and position a booster widget in the middle.
            this.singleItemWidget = new BoosterWidget {
                Position = new Point(0.0957031250f, 0f),
                Size = new Size(0.125f, 0.125f),
                Layer = this.Layer + 1
            };

            // Add the booster widget to the details page.
            this.pages[0].Add(this.singleItemWidget);

            // The button is placed relative to this panel's own area, so the Left and Top values
            // turn screen positions into local ones.
            this.goldButton = new GoldButton {
                Position = new Point(this.LocalArea.Center.X
                    - 0.13671875f - this.LocalArea.Left, this.LocalArea.Bottom
                    - 0.024414062f - 0.061523438f - this.LocalArea.Top),
                Layer = this.Layer + 1
            };
            this.goldButton.Clicked += GoldButtonClicked;
            this.Add(this.goldButton);

            // Make all other layout options invisible.
            this.leftButton.Visible = false;
            this.rightButton.Visible = false;
            this.leftItemWidget.Visible = false;
            this.leftItemWidgetThirdPage.Visible = false;
            this.rightItemWidget.Visible = false;
            this.rightItemWidgetThirdPage.Visible = false;
            this.singleItemBackground.Visible = false;
            this.singleItemBackgroundThirdPage.Visible = false;
            this.multiItemBackground.Visible = false;
            this.multiItemBackgroundThirdPage.Visible = false;
        }

        /// <summary>
        /// Preloads this instance.
        /// </summary>
        public override void Preload() {
            base.Preload();

            // Check if we have the buy button.
            if (this.goldButton != null) {
                this.goldButton.Preload();
            }
        }

        /// <summary>
        /// Sets the item.
        /// </summary>
        /// <param name="booster">The booster.</param>
        public void SetItem(BaseBooster booster) {
            // Remove all leftovers from last item.
            var childrenList = new System.Collections.Generic.List<BaseUIElement>();
            // The children are copied first so that removing them does not change the collection
            // being iterated.
            childrenList.AddRange(this.pages[0].Children.ToArray());

            foreach (BaseUIElement childItem in childrenList) {
                if (childItem != this.singleItemWidget
                    && childItem != this.rightItemWidget
                    && childItem != this.rightItemWidgetThirdPage
                    && childItem != this.leftItemWidget
                    && childItem != this.leftItemWidgetThirdPage
                    && childItem != this.singleItemWidgetThirdPage) {
                    this.pages[0].Remove(childItem);
                }
            }

            // The number of lines is the item height divided by the line height, rounded up, so
            // 0.125 / 0.022460938 is about 5.57, which becomes 6.
            this.lines[0] = (int)Math.Ceiling(
                this.singleItemWidget.Size.Height / 0.022460938f);

            // Check if we received a new booster.
            if (booster != null) {
                this.singleItemWidget.Item = booster;
                this.singleItemWidget.Visible = true;

                // Enable widget.
                this.goldButton.State = ControlState.Enabled;
                this.goldButton.Value = booster.GoldPrice;
                this.goldButton.Text = Language.Get("menu_buy");

                // Check if we have a timebooster.
                if (booster is TimeBooster) {
                    // A time booster's duration is in milliseconds and the title shows it in whole
                    // days, matching BoosterWidget.
                    this.titleLabel.Text = (booster.Duration.GetValue()
                        / (((1000L * 60L) * 60L) * 24L)) + " "
                        + Language.Get(booster.Name);
                } else {
                    this.titleLabel.Text = booster.Duration.GetValue() + " "
                        + Language.Get(booster.Name);
                }

                // Add Description
                this.AddDescription(0, Language.Get(booster.Description),
                    TextAlignmentType.Center);
            }
            // Resetting the View.
            else {
                this.singleItemWidget.Item = null;
                this.singleItemWidget.Visible = false;

                // Disable buy button.
                this.goldButton.State = ControlState.Disabled;
            }
        }

        /// <summary>
        /// The buy button has been clicked event handler.
        /// </summary>
        /// <param name="sender">UIElement, which raised the event.</param>
        /// <param name="inputData">Events Inputdata.</param>
        private void GoldButtonClicked(BaseUIElement sender, Command inputData) {
            // Check if we have a BuyCallback.
            if (this.Buy != null) {
                BaseBooster item = this.Booster;
                if (item != null) {
                    // Buying while a booster is still active needs a Yes/No confirmation first,
                    // and the purchase is only made and tracked after Yes.
                    if(Program.MasterScene != null && Program.MasterScene.AccountData != null
                        && Program.MasterScene.AccountData.ActiveBooster != null
                        && Program.MasterScene.AccountData.ActiveBooster.IsActive)
                    {
                        //Hide widget.
                        Visible = false;

                        MessageBox.Show(Language.Get("msg_booster_error"),
                            Language.Get("msg_booster_error_desc"),
                            MessageButton.YesNo,
                            result => {
                            //Try to buy booster.
                            if(result == MessageResult.Yes) {
                                Buy(item);

                                // The purchase is tracked with the gold price as the amount spent
                                // and the item name plus its duration as the item id.
                                GameCurrency payout = new GameCurrency();
                                payout.Add("Gold", item.GoldPrice.ToString());
                                Tracking.GetInstance().TrackVirtualGoodsItemPurchase("Booster",
                                                      new Item(item.GetType().Name,
                                                      item.GetType().Name + item.Duration, ""),
                                                      item.GoldPrice, payout, 1, false);
                            }
                        });
                    }
                    else {
                        this.Buy(item);

                        GameCurrency payout = new GameCurrency();
                        payout.Add("Gold", item.GoldPrice.ToString());
                        Tracking.GetInstance().TrackVirtualGoodsItemPurchase("Booster",
                                              new Item(item.GetType().Name,
                                              item.GetType().Name + item.Duration, ""),
                                              item.GoldPrice, payout, 1, false);
                    }
                }
            }

            // The click is marked handled on every path, so it does not pass to elements
            // underneath even when nothing was bought.
            inputData.IsHandled = true;
        }
    }
}
