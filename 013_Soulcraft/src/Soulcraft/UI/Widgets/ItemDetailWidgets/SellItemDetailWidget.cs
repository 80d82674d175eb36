namespace Soulcraft.UI.Widgets.ItemDetailWidgets
{
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Equipment;
    using Soulcraft.I18n;
    using Soulcraft.UI.Buttons;

    using HoneyTracks;

    using Delta.InputSystem;
    using Delta.Scenes.BaseUI;
    using Delta.Utilities.Datatypes;
    using Delta.Rendering.Enums;
    using Item = Soulcraft.Equipment.Item;

    /// <summary>
    /// Widget, that represents the visual equipment (items) information of the inventory
    /// </summary>
    public class SellItemDetailWidget : BaseItemDetailWidget
    {
        /// <summary>
        /// Defines the sell callback delegate, which is called on sell item message
        /// </summary>
        /// <param name="soldItem">Sold item</param>
        public delegate void SellCallback(Item soldItem);

        /// <summary>
        /// Callback, which is called on sell button press
        /// </summary>
        private SellCallback sellCallback;

        /// <summary>
        /// Button to validate sale
        /// </summary>
        private SoulButton soulButton;

        /// <summary>
        /// Callback, that is called, when sell button is pressed
        /// </summary>
        public event SellCallback Sell
        {
            // Lock-free add: combine into a new delegate and publish it only if the field still
            // holds the snapshot, otherwise retry with the newer value.
            add
            {
                SellCallback current;
                SellCallback snapshot;
                do
                {
                    current = this.sellCallback;
                    snapshot = current;
                    SellCallback newValue = (SellCallback)System.Delegate.Combine(snapshot, value);
                    // CompareExchange returns the value it found; a mismatch means another
                    // subscriber changed the field, so the loop rebuilds from that value.
                    current = System.Threading.Interlocked.CompareExchange<SellCallback>(ref sellCallback, newValue, snapshot);
                } while (current != snapshot);
            }
            remove
            {
                SellCallback current;
                SellCallback snapshot;
                do
                {
                    current = this.sellCallback;
                    snapshot = current;
                    // Removing a handler that is not subscribed leaves the list unchanged, and
                    // removing the last one leaves the field null.
                    SellCallback newValue = (SellCallback)System.Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<SellCallback>(ref sellCallback, newValue, snapshot);
                } while (current != snapshot);
            }
        }

        /// <summary>
        /// Gets or sets the layer of the control
        /// </summary>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;
                    // The sell button must draw one layer above the widget, so it follows every
                    // layer change, e.g. layer 3 puts the button on 4.
                    int layerInt = (int)value + 1;
                    this.soulButton.Layer = (RenderLayer)layerInt;
                }
            }
        }

        /// <summary>
        /// Defines the empty constructor
        /// </summary>
        public SellItemDetailWidget()
        {
            Identifier = "SellItemDetailWidget";

            // The constructor sets the layer field once and leaves it there; the setter only runs
            // on later changes.
            this.BlendColor = new Color(0.88235295f, 0.70980394f, 0.63529414f, 1);

            // The layer is fixed here at creation, so layer changes made afterwards reach the
            // button only through the Layer setter.
            this.soulButton = new SoulButton() { Position = new Point(LocalArea.Center.X - 0.13671875f - this.LocalArea.Left, this.LocalArea.Bottom - 0.024414062f - 0.061523438f - this.LocalArea.Top), Layer = Layer + 1, ClickSoundName = "sell_item" };
            this.soulButton.Clicked += this.SoulButtonClicked;

            this.Add(this.soulButton);
        }

        /// <summary>
        /// Preloads all resources needed in the widget
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if (this.soulButton != null)
            {
                this.soulButton.Preload();
            }
        }

        /// <summary>
        /// Sets the sell item
        /// </summary>
        /// <param name="sellItem">Item to sell</param>
        /// <param name="itemToCompare">Compare item</param>
        /// <param name="player">Player</param>
        public override void SetItem(Item sellItem, Item itemToCompare, BasePlayer player)
        {
            base.SetItem(sellItem, itemToCompare, player);

            if (sellItem != null)
            {
                // The shown price is the soul price scaled by the sell percentage and truncated to
                // a long, so any fraction of a soul is dropped.
                this.soulButton.Value = (long)(sellItem.SoulPrice * Item.SellPersentage);
                ((Delta.Scenes.UserInterfaces.Controls.Label)this.soulButton).Text = Language.Get("menu_sell");
            }
        }

        /// <summary>
        /// Called, when the sell button is clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="inputData">Input data</param>
        private void SoulButtonClicked(BaseUIElement sender, Command inputData)
        {
            // Without subscribers nothing is sold or tracked, but the click still counts as
            // handled.
            if (this.sellCallback != null)
            {
                Item sellItem = this.Equipment;
                if (sellItem != null)
                {
                    // Listeners run before tracking, so if a listener throws, the sale is not
                    // reported.
                    this.sellCallback(sellItem);

                    // The feature key joins type and level with no separator, and the value is the
                    // untruncated product, so it can differ from the whole number on the button.
                    HoneyTracks.Tracking.GetInstance().TrackFeatureUsage("Sell", sellItem.Type.ToString() + sellItem.Level.ToString(), (sellItem.SoulPrice * Item.SellPersentage).ToString(), 1);
                }
            }

            inputData.IsHandled = true;
        }
    }
}
