namespace Soulcraft.UI.Widgets
{
    using Soulcraft.Engine;

    using Delta.InputSystem;
    using Delta.Rendering.Basics.Materials;
    using Delta.Rendering.Enums;
    using Delta.Rendering.Basics.Fonts;
    using Delta.Scenes.BaseUI;
    using Delta.Scenes.UserInterfaces.Designs;
    using Delta.Scenes.UserInterfaces.Controls;
    using Delta.Utilities.Datatypes;
    using System.Collections.Generic;

    /// <summary>
    /// List widget, that shows one item at a time and allows switching to next/previous ones with two arrow buttons beside item display
    /// </summary>
    /// <typeparam name="T">List item type</typeparam>
    public class HorizontalOneItemVisibleList<T> : Panel
    {
        /// <summary>
        /// Defines the item changed delegate, which is called, when the displayed item changes
        /// </summary>
        /// <param name="newItem">Item, that will be shown</param>
        public delegate void ItemChanged(T newItem);

        /// <summary>
        /// On item changed event
        /// </summary>
        private ItemChanged itemChanged;

        /// <summary>
        /// Layer to draw the control on.
        /// </summary>
        private RenderLayer drawLayer;

        /// <summary>
        /// Label, that shows the current item.
        /// </summary>
        private Label currentItemLabel;

        /// <summary>
        /// Left arrow button.
        /// </summary>
        private Button leftArrowButton;

        /// <summary>
        /// Right arrow button.
        /// </summary>
        private Button rightArrowButton;

        /// <summary>
        /// List of selectable items
        /// </summary>
        private List<T> items;

        /// <summary>
        /// Current item index
        /// </summary>
        private int currentItemIndex;

        /// <summary>
        /// Font to use for rendering items
        /// </summary>
        private Font textFont;

        /// <summary>
        /// On changed event. Is triggered, when arrow button further changes the currently displayed item.
        /// </summary>
        public event ItemChanged OnItemChanged
        {
            // Same compare-and-swap loop as the sell event: the handler list is only ever replaced
            // as a whole.
            add
            {
                ItemChanged current;
                ItemChanged snapshot;
                do
                {
                    current = this.itemChanged;
                    snapshot = current;
                    ItemChanged newValue = (ItemChanged)System.Delegate.Combine(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<ItemChanged>(ref itemChanged, newValue, snapshot);
                } while (current != snapshot);
            }
            remove
            {
                ItemChanged current;
                ItemChanged snapshot;
                do
                {
                    current = this.itemChanged;
                    snapshot = current;
                    ItemChanged newValue = (ItemChanged)System.Delegate.Remove(snapshot, value);
                    current = System.Threading.Interlocked.CompareExchange<ItemChanged>(ref itemChanged, newValue, snapshot);
                } while (current != snapshot);
            }
        }

        /// <summary>
        /// Gets or sets the control's area relative to its parent's local coordinate system.
        /// </summary>
        public new Rectangle LocalArea { get; set; }

        /// <summary>
        /// Gets or sets the type of the render layer.
        /// </summary>
        public RenderLayer DrawLayer
        {
            get
            {
                return this.drawLayer;
            }

            set
            {
                // Setting an equal layer is a no-op, so materials assigned later pick up the layer
                // through their own setters instead.
                if (value != this.drawLayer)
                {
                    this.drawLayer = value;
                    this.leftArrowButton.Design.Background.DrawLayer = this.drawLayer;
                    this.leftArrowButton.Design.Hover.DrawLayer = this.drawLayer;
                    ((Delta.Scenes.UserInterfaces.Designs.TextControlDesign)leftArrowButton.Design).Pressed.DrawLayer = this.drawLayer;

                    this.rightArrowButton.Design.Background.DrawLayer = this.drawLayer;
                    this.rightArrowButton.Design.Hover.DrawLayer = this.drawLayer;
                    ((Delta.Scenes.UserInterfaces.Designs.TextControlDesign)rightArrowButton.Design).Pressed.DrawLayer = this.drawLayer;

                    this.currentItemLabel.Design.Background.DrawLayer = this.drawLayer;
                }
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for background displaying for left arrow
        /// </summary>
        public Material2DColored LeftArrow
        {
            get
            {
                return this.leftArrowButton.Design.Background;
            }

            set
            {
                this.leftArrowButton.Design.Background = value;
                // The new material takes the current layer so it is not drawn on its own default
                // layer.
                this.leftArrowButton.Design.Background.DrawLayer = this.DrawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for background displaying for left arrow, when hover
        /// </summary>
        public Material2DColored LeftArrowHover
        {
            get
            {
                return this.leftArrowButton.Design.Hover;
            }

            set
            {
                this.leftArrowButton.Design.Hover = value;
                this.leftArrowButton.Design.Hover.DrawLayer = this.DrawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for background displaying for left arrow, when pressed
        /// </summary>
        public Material2DColored LeftArrowPressed
        {
            get
            {
                return ((TextControlDesign)leftArrowButton.Design).Pressed;
            }

            set
            {
                ((TextControlDesign)leftArrowButton.Design).Pressed = value;
                ((TextControlDesign)leftArrowButton.Design).Pressed.DrawLayer = drawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for background displaying for right arrow
        /// </summary>
        public Material2DColored RightArrow
        {
            get
            {
                return this.rightArrowButton.Design.Background;
            }

            set
            {
                this.rightArrowButton.Design.Background = value;
                this.rightArrowButton.Design.Background.DrawLayer = this.drawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for background displaying for right arrow, when hover
        /// </summary>
        public Material2DColored RightArrowHover
        {
            get
            {
                return this.rightArrowButton.Design.Hover;
            }

            set
            {
                this.rightArrowButton.Design.Hover = value;
                this.rightArrowButton.Design.Hover.DrawLayer = this.drawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for background displaying for right arrow, when pressed
        /// </summary>
        public Material2DColored RightArrowPressed
        {
            get
            {
                return ((TextControlDesign)rightArrowButton.Design).Pressed;
            }

            set
            {
                ((TextControlDesign)rightArrowButton.Design).Pressed = value;
                ((TextControlDesign)rightArrowButton.Design).Pressed.DrawLayer = drawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the texture to use for category label's background displaying
        /// </summary>
        public Material2DColored Background
        {
            get
            {
                return this.currentItemLabel.Design.Background;
            }

            set
            {
                this.currentItemLabel.Design.Background = value;
                this.currentItemLabel.Design.Background.DrawLayer = this.drawLayer;
            }
        }

        /// <summary>
        /// Gets or sets the current item of the list
        /// </summary>
        public T CurrentItem
        {
            get
            {
                // Throws on an empty list, because the index starts at 0 with no items.
                return items[currentItemIndex];
            }
            set
            {
                int newIndex = -1;

                // Matching uses Equals on each stored item, so a null item in the list would throw
                // here.
                newIndex = items.FindIndex(i => i.Equals(value));

                if (newIndex != -1)
                {
                    currentItemIndex = newIndex;
                }
                else
                {
                    // A value not yet in the list is appended and selected, so setting CurrentItem
                    // also grows the list.
                    items.Add(value);
                    currentItemIndex = items.Count - 1;
                }

                currentItemLabel.Text = items[currentItemIndex].ToString();
            }
        }

        /// <summary>
        /// Creates new instance of the customizable one-item only list
        /// </summary>
        /// <param name="localArea">Local area, this will be placed inside</param>
        public HorizontalOneItemVisibleList(Rectangle localArea)
        {
            this.LocalArea = localArea;

            // Text height is three quarters of the control height, e.g. a height of 0.08 gives a
            // font size of 0.06.
            this.textFont = Font.GetFont(Font.GameFontName, localArea.Height * 0.75f, (RenderLayer)4);

            this.leftArrowButton = new Button()
            {
                Design = new TextControlDesign()
                {
                    Background = null,
                    Hover = null,
                    Pressed = null
                },
                LocalArea = new Rectangle(LocalArea.X + 0, LocalArea.Y + 0, LocalArea.Width * 0.08f, LocalArea.Height),
            };

            this.leftArrowButton.Clicked += this.OnLeftArrowClicked;
            this.Add(this.leftArrowButton);

            this.currentItemLabel = new Label()
            {
                Design = new TextControlDesign()
                {
                    TextFont = textFont,
                    TextColor = Color.White,
                    Background = null,
                },
                Text = "",
                LocalArea = new Rectangle(LocalArea.X + leftArrowButton.LocalArea.Width, LocalArea.Y + 0, LocalArea.Width * 0.84f, LocalArea.Height),
                TextAlignment = TextAlignmentType.Center
            };

            this.Add(this.currentItemLabel);

            this.rightArrowButton = new Button()
            {
                Design = new TextControlDesign()
                {
                    Background = null,
                    Hover = null,
                    Pressed = null
                },
                LocalArea = new Rectangle(LocalArea.X + leftArrowButton.LocalArea.Width + currentItemLabel.LocalArea.Width, LocalArea.Y + 0, leftArrowButton.LocalArea.Width, LocalArea.Height),
            };

            this.rightArrowButton.Clicked += this.OnRightArrowClicked;
            this.Add(this.rightArrowButton);

            // The list is created after the children, and it starts empty until items are added.
            this.items = new List<T>();
            this.currentItemIndex = 0;
        }

        /// <summary>
        /// Preloads all resources needed in the control
        /// </summary>
        public void Preload()
        {
            // The same preload runs for all three children; each material slot is checked for null
            // because the designs start with none.
            if (this.leftArrowButton != null && this.leftArrowButton.Design is TextControlDesign)
            {
                TextControlDesign design = this.leftArrowButton.Design as TextControlDesign;
                if (design != null)
                {
                    if (design.Background != null)
                    {
                        Preloader.PreloadMaterial(design.Background.Name);
                    }

                    if (design.Hover != null)
                    {
                        Preloader.PreloadMaterial(design.Hover.Name);
                    }

                    if (design.Pressed != null)
                    {
                        Preloader.PreloadMaterial(design.Pressed.Name);
                    }

                    if (design.DisabledBackground != null)
                    {
                        Preloader.PreloadMaterial(design.DisabledBackground.Name);
                    }
                }
            }

            if (this.currentItemLabel != null && this.currentItemLabel.Design is TextControlDesign)
            {
                TextControlDesign design = this.currentItemLabel.Design as TextControlDesign;
                if (design != null)
                {
                    if (design.Background != null)
                    {
                        Preloader.PreloadMaterial(design.Background.Name);
                    }

                    if (design.Hover != null)
                    {
                        Preloader.PreloadMaterial(design.Hover.Name);
                    }

                    if (design.Pressed != null)
                    {
                        Preloader.PreloadMaterial(design.Pressed.Name);
                    }

                    if (design.DisabledBackground != null)
                    {
                        Preloader.PreloadMaterial(design.DisabledBackground.Name);
                    }
                }
            }

            if (this.rightArrowButton != null && this.rightArrowButton.Design is TextControlDesign)
            {
                TextControlDesign design = this.rightArrowButton.Design as TextControlDesign;
                if (design != null)
                {
                    if (design.Background != null)
                    {
                        Preloader.PreloadMaterial(design.Background.Name);
                    }

                    if (design.Hover != null)
                    {
                        Preloader.PreloadMaterial(design.Hover.Name);
                    }

                    if (design.Pressed != null)
                    {
                        Preloader.PreloadMaterial(design.Pressed.Name);
                    }

                    if (design.DisabledBackground != null)
                    {
                        Preloader.PreloadMaterial(design.DisabledBackground.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Adds new item to the list
        /// </summary>
        /// <param name="item">Item to add</param>
        public void AddListItem(T item)
        {
            // Adding does not refresh the label, so it stays empty until CurrentItem is set or an
            // arrow is clicked.
            this.items.Add(item);
        }

        /// <summary>
        /// Called, when right arrow was pressed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="inputData">Button input data</param>
        private void OnRightArrowClicked(BaseUIElement sender, Command inputData)
        {
            // The right arrow steps backwards and wraps to the last item. With an empty list the
            // index becomes -1 and the next line throws.
            if (--this.currentItemIndex < 0)
            {
                this.currentItemIndex = this.items.Count - 1;
            }

            this.currentItemLabel.Text = this.items[this.currentItemIndex].ToString();

            if (this.itemChanged != null)
            {
                this.itemChanged(this.items[this.currentItemIndex]);
            }

            inputData.IsHandled = true;
        }

        /// <summary>
        /// Called, when left arrow was pressed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="inputData">Button input data</param>
        private void OnLeftArrowClicked(BaseUIElement sender, Command inputData)
        {
            // The left arrow steps forward and wraps to 0. With an empty list index 0 is out of
            // range and the next line throws.
            if (++this.currentItemIndex >= this.items.Count)
            {
                this.currentItemIndex = 0;
            }

            this.currentItemLabel.Text = this.items[this.currentItemIndex].ToString();

            if (this.itemChanged != null)
            {
                this.itemChanged(this.items[this.currentItemIndex]);
            }

            inputData.IsHandled = true;
        }
    }
}
