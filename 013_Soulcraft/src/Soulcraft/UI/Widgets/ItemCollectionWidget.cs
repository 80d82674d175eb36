/*
 * Shows a paged shop grid. One list holds every IShopItem, and six ShopItemWidget slots, three
 * across by two down, show the items of the current 1-based page. Add, Remove, Sort and Clear
 * change the list and then call UpdateItems. UpdateItems refills the six slots and replaces a
 * slot's widget when the item names a different widget type. The left and right buttons step the
 * page, refill the slots and recompute their enabled states from Page and Pages (Capacity / 6).
 * Clicks are forwarded to public events, or marked handled when no one listens. Capacity is stored
 * in instance-mode XML.
 */
using System.Collections.Generic;
using System.Globalization;

using Delta;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

using Soulcraft.Interfaces;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Widgets.ShopItemWidgets;

namespace Soulcraft.UI.Widgets
{
    public class ItemCollectionWidget : BaseWidget
    {
        #region Fields

        /// <summary>
        /// Six slots per page. The constructor's 3-column by 2-row layout and the y * 3 + x slot
        /// index depend on this value.
        /// </summary>
        public static readonly int DefaultItemCountPerPage = 6; // = 2 * 3

        /// <summary>
        /// The default of 24 gives Pages = 24 / 6 = 4.
        /// </summary>
        private const int DefaultCapacity = 24;
        private const string CapacityProperty = "Capacity";

        private int capacity;
        /// <summary>
        /// The page is 1-based. The constructor sets it to 1, and every index formula subtracts
        /// one.
        /// </summary>
        private int page;

        private LeftButton leftButton;
        private RightButton rightButton;

        /// <summary>
        /// The array always has six entries. UpdateItems may swap an entry for a new widget
        /// instance of another type.
        /// </summary>
        private ShopItemWidget[] itemWidgets;
        /// <summary>
        /// Holds the items of all pages in order. The capacity only presizes the list, so Add never
        /// rejects items beyond Capacity.
        /// </summary>
        private List<IShopItem> items;
        #endregion

        #region Events

        /// <summary>
        /// When no handler is attached, the click command is marked handled instead. The same
        /// applies to ClickedLeft and ClickedRight.
        /// </summary>
        public event ControlInputEvent ItemClicked;
        public event ControlInputEvent ClickedLeft;
        public event ControlInputEvent ClickedRight;

        #endregion

        #region Properties

        public override RenderLayer Layer
        {
            get { return base.Layer; }
            set
            {
                // Propagates only on an actual change, to every slot and both buttons. Widgets
                // created later in UpdateItems copy their slot's layer.
                if (base.Layer != value)
                {
                    base.Layer = value;
                    for (int i = 0; i < this.itemWidgets.Length; i++)
                    {
                        if (this.itemWidgets[i] != null)
                        {
                            this.itemWidgets[i].Layer = value;
                        }
                    }
                    this.leftButton.Layer = value;
                    this.rightButton.Layer = value;
                }
            }
        }

        /// <summary>
        /// Capacity of the items
        /// </summary>
        public int Capacity
        {
            get { return this.capacity; }

            set
            {
                if (this.capacity != value)
                {
                    // A value that is not a multiple of six only logs a warning and is still
                    // stored. Pages then rounds down, for example 20 / 6 = 3.
                    if ((value % DefaultItemCountPerPage) != 0)
                    {
                        Log.Warning("Only capacity divided by 6 is alowed.");
                    }
                    // The field is assigned directly in the constructor, not through this setter,
                    // because the setter copies from the items list before that list exists.
                    this.capacity = value;

                    // Save items because a new list is created when the capacity has been changed!
                    var tempItems = this.items;
                    // Rebuilds the list with the new initial capacity. Order is kept and every
                    // existing item is copied, even when there are more items than the new
                    // capacity.
                    this.items = new List<IShopItem>(this.capacity);
                    this.items.AddRange(tempItems);

                    // Pages depends on Capacity, so the buttons are re-evaluated. Page itself is
                    // left unchanged.
                    this.UpdateButtonNavigationsStates();
                }
            }
        }

        /// <summary>
        /// Number of pages the shop contains
        /// </summary>
        public int Pages { get { return this.Capacity / ItemCollectionWidget.DefaultItemCountPerPage; } }

        /// <summary>
        /// Actual page
        /// </summary>
        public int Page
        {
            get { return this.page; }

            set
            {
                // Only stores the value. Slots refresh on the next Add, Remove, Sort or Clear, and
                // button states refresh on a navigation click or a Capacity change.
                if (this.page != value)
                {
                    this.page = value;
                }
            }
        }

        /// <summary>
        /// Indexer to get values
        /// </summary>
        /// <param name="id">Index</param>
        /// <returns>Shop item</returns>
        public IShopItem this[int id]
        {
            get
            {
                // The id is a slot within the current page. Example: page 2, id 4 gives (2 - 1) *
                // 6 + 4 = 10. An index outside the list returns null.
                int index = (this.page - 1) * ItemCollectionWidget.DefaultItemCountPerPage + id;
                if ((index >= 0) && (index < this.items.Count))
                {
                    return this.items[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Get if the shop is empty
        /// </summary>
        public bool IsEmpty { get { return this.items.Count == 0; } }

        /// <summary>
        /// Returns the count of items
        /// </summary>
        public int Count { get { return this.items.Count; } }

        /// <summary>
        /// If not null show this border when the item is empty
        /// </summary>
        public string EmptyBorderName { get; set; }

        #endregion

        #region Constructor

        public ItemCollectionWidget()
        {
            Identifier = "ItemCollectionWidget";
            this.EmptyBorderName = "";
            // The field is set directly because the Capacity setter would read the items list,
            // which is created further down.
            this.capacity = ItemCollectionWidget.DefaultCapacity;
            this.page = 1;

            LocalArea = new Rectangle(0f, 0f, 0.30273438f, 0.1953125f);
            // Clears the background so only the slots and the two buttons are drawn.
            if (Design != null)
            {
                Design.Background = null;
            }

            // Create the left button for navigation
            this.leftButton = new LeftButton();
            // Places the left button just outside the left edge. The right button starts at
            // Size.Width, just outside the right edge, at the same height.
            this.leftButton.Position = new Point(-(this.leftButton.Size.Width), 0.06201172f);
            this.leftButton.Clicked += this.OnLeftButtonClicked;
            Add(this.leftButton);

            // Create the right button for navigation
            this.rightButton = new RightButton();
            this.rightButton.Position = new Point(Size.Width, 0.06201172f);
            this.rightButton.Clicked += this.OnRightButtonClicked;
            Add(this.rightButton);

            // Create array with shop item widgets
            this.itemWidgets = new ShopItemWidget[ItemCollectionWidget.DefaultItemCountPerPage];
            // y runs 0 to 1 and x runs 0 to 2, filling slot y * 3 + x. Example: slot 4 is x = 1, y
            // = 1, at (0.107421875, 0.107421875).
            for (int y = 0; y < (ItemCollectionWidget.DefaultItemCountPerPage / 3); y++)
            {
                for (int x = 0; x < (ItemCollectionWidget.DefaultItemCountPerPage / 2); x++)
                {
                    this.itemWidgets[y * 3 + x] = new ShopItemWidget
                    {
                        Position = new Point(0.107421875f * x, 0.107421875f * y),
                        Layer = this.Layer
                    };
                    this.itemWidgets[y * 3 + x].Clicked += this.OnItemClicked;
                    Add(this.itemWidgets[y * 3 + x]);
                }
            }

            this.items = new List<IShopItem>(ItemCollectionWidget.DefaultCapacity);
            // At this point page is 1, so the left button starts disabled and the right one
            // enabled, unless Pages is 1.
            this.UpdateButtonNavigationsStates();
            // Subscribed last, after all children are positioned, so later resizes scale them from
            // these starting values.
            SizeChanged += this.OnSizeChanged;
        }

        #endregion

        #region Methods

        public override void Preload()
        {
            base.Preload();
            // Preloads every slot and both buttons along with the base, so their materials are
            // ready before the first draw.
            for (int i = 0; i < this.itemWidgets.Length; i++)
            {
                if (this.itemWidgets[i] != null)
                {
                    this.itemWidgets[i].Preload();
                }
            }
            this.leftButton.Preload();
            this.rightButton.Preload();
        }

        /// <summary>
        /// Add an array/list of items to the shop
        /// </summary>
        /// <param name="itemList">List of items</param>
        public void Add(IList<Equipment.Item> itemList)
        {
            // Items are appended one at a time, followed by a single UpdateItems call.
            foreach (Equipment.Item item in itemList)
            {
                this.items.Add(item);
            }

            this.UpdateItems();
        }

        /// <summary>
        /// Adds a item to the shop
        /// </summary>
        /// <param name="item">Item to add</param>
        public void Add(Equipment.Item item)
        {
            this.items.Add(item);
            this.UpdateItems();
        }

        public void Add(IList<IShopItem> itemList)
        {
            // Appends the whole list in order, then refreshes the slots once.
            this.items.AddRange(itemList);
            this.UpdateItems();
        }

        public void Add(IShopItem item)
        {
            this.items.Add(item);
            this.UpdateItems();
        }

        /// <summary>
        /// Remove an item from the shop
        /// </summary>
        /// <param name="item">Item to remove</param>
        public bool Remove(Equipment.Item item)
        {
            int index = -1;

            for (int i = 0; i < this.items.Count; i++)
            {
                if (item == this.items[i])
                {
                    index = i;
                    break;
                }
            }

            // Runs only when the item was found.
            if (index != -1)
            {
                // Clears the slot at index mod 6, the slot the item takes on its own page.
                // Example: index 8 gives slot 2. UpdateItems then refills the current page.
                this.itemWidgets[index % ItemCollectionWidget.DefaultItemCountPerPage].Item = null;

                // List.Remove takes out the first matching element, the same one found by the loop
                // above.
                if (this.items.Remove(item))
                {
                    this.UpdateItems();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sort the collection by the item sort condition
        /// </summary>
        public void Sort()
        {
            // List.Sort with the default comparer needs the elements to be comparable. Otherwise
            // it throws InvalidOperationException.
            this.items.Sort();
            this.UpdateItems();
        }

        /// <summary>
        /// Clears the item collection
        /// </summary>
        public void Clear()
        {
            this.items.Clear();
            this.UpdateItems();
        }

        #endregion

        #region Private Methods

        private void UpdateItems()
        {
            for (int i = 0; i < ItemCollectionWidget.DefaultItemCountPerPage; i++)
            {
                // Maps the slot to a list position. Example: page 2, slot 3 gives 6 + 3 = 9.
                int realPos = (this.page - 1) * ItemCollectionWidget.DefaultItemCountPerPage + i;
                if (this.itemWidgets[i] != null)
                {
                    if (realPos < this.items.Count)
                    {
                        // The item names the widget type that should show it. On a mismatch, a new
                        // widget is made through reflection. That name must be resolvable by
                        // Type.GetType for the next line to get a type.
                        if (this.itemWidgets[i].GetType().FullName != this.items[realPos].WidgetFullTypeName)
                        {
                            var type = System.Type.GetType(this.items[realPos].WidgetFullTypeName);
                            ShopItemWidget widget = (ShopItemWidget)System.Activator.CreateInstance(type);
                            // Position, size and layer are copied so the new widget sits exactly
                            // where the old slot was.
                            widget.Position = this.itemWidgets[i].Position;
                            widget.Size = this.itemWidgets[i].Size;
                            widget.Layer = this.itemWidgets[i].Layer;
                            widget.Clicked += this.OnItemClicked;

                            // The handler is removed from the old widget before it leaves the
                            // child list, so the old widget no longer raises OnItemClicked.
                            this.itemWidgets[i].Clicked -= this.OnItemClicked;
                            Remove(this.itemWidgets[i]);
                            this.itemWidgets[i] = widget;
                            Add(this.itemWidgets[i]);
                        }

                        // The border name is set again on every refresh, so a changed
                        // EmptyBorderName takes effect on the next update.
                        this.itemWidgets[i].EmptyBorderName = this.EmptyBorderName;

                        this.itemWidgets[i].Item = this.items[realPos];
                    }
                    else
                    {
                        // Slots past the end of the list get a null item and show as empty.
                        this.itemWidgets[i].Item = null;
                    }
                }
            }
        }

        private void UpdateButtonNavigationsStates()
        {
            // Right is disabled only when page equals Pages exactly. Example: Capacity 24 gives
            // Pages 4, and right is disabled on page 4.
            if (this.page == this.Pages)
            {
                this.rightButton.State = ControlState.Disabled;
            }
            else
            {
                this.rightButton.State = ControlState.Enabled;
            }

            // Left is disabled on page 1, the first page.
            if ((this.page - 1) == 0)
            {
                this.leftButton.State = ControlState.Disabled;
            }
            else
            {
                this.leftButton.State = ControlState.Enabled;
            }
        }

        protected virtual void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // The ratio of new to old size. Example: width 0.3 to 0.6 gives 2, doubling the
            // buttons' and slots' sizes and positions.
            Size scaling = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            this.leftButton.Size *= scaling;
            this.rightButton.Size *= scaling;

            this.leftButton.Position *= scaling;
            this.rightButton.Position *= scaling;

            for (int i = 0; i < ItemCollectionWidget.DefaultItemCountPerPage; i++)
            {
                // All six slots are scaled, including widgets that UpdateItems swapped in, since
                // those took the slot's earlier position and size.
                this.itemWidgets[i].Position *= scaling;
                this.itemWidgets[i].Size *= scaling;
            }
        }

        /// <summary>
        /// Event in the case that item has been clicked.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Command</param>
        private void OnItemClicked(BaseUIElement sender, Delta.InputSystem.Command e)
        {
            // Forwards the click to the listener. With no listener, it marks the command handled
            // so it goes no further.
            if (this.ItemClicked != null)
            {
                this.ItemClicked(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }

        /// <summary>
        /// Event in the case that left button has been clicked.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Command</param>
        private void OnLeftButtonClicked(BaseUIElement sender, Delta.InputSystem.Command e)
        {
            // The page is decremented before UpdateItems so the refill reads the new page. The
            // buttons are recomputed afterwards.
            --this.page;
            // Fills the slots from the new page, swapping widget types as needed.
            this.UpdateItems();
            this.UpdateButtonNavigationsStates();

            if (this.ClickedLeft != null)
            {
                this.ClickedLeft(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }

        /// <summary>
        /// Event in the case that right button has been clicked.
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Command</param>
        private void OnRightButtonClicked(BaseUIElement sender, Delta.InputSystem.Command e)
        {
            // The page is incremented first, so UpdateItems and the button states both see the new
            // page.
            ++this.page;
            // Fills the slots from the new page, swapping widget types as needed.
            this.UpdateItems();
            this.UpdateButtonNavigationsStates();

            if (this.ClickedRight != null)
            {
                this.ClickedRight(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }

        #endregion

        #region Load / Save

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // Capacity is written only in instance mode, in invariant culture, so the number reads
            // back the same under any locale.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(ItemCollectionWidget.CapacityProperty, this.Capacity.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // The value is assigned through the property, so the list is rebuilt and the
                // buttons are updated. int.Parse throws if the attribute text is not an integer.
                this.Capacity = int.Parse(node.GetAttribute(ItemCollectionWidget.CapacityProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion
    }
}
