/*
 * A reward card button that starts face down and, on FlipCard, shows either an embedded item
 * widget or its numeric reward value, then disables itself so the face chosen by RewardType is
 * drawn. The area set through LocalArea is kept unscaled, and the real base area is rebuilt around
 * the same centre, 1.1 times larger while selected. The item widget is a child kept one layer
 * above the card, and Layer changes are passed on to it.
 */
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.UI.Widgets.ShopItemWidgets;

namespace Soulcraft.UI.Widgets
{
    public class CardWidget : Buttons.Button
    {
        private RewardType rewardType;

        private bool isSelected;
        private bool isFlipped;

        /// <summary>
        /// Unscaled area as last set through LocalArea; RecalculateSize derives the drawn
        /// base.LocalArea from it, so scaling never compounds.
        /// </summary>
        private Rectangle internalArea;

        /// <summary>
        /// Indexed by (int)RewardType in the RewardType setter, so a reward type whose value lies
        /// outside 0 to 4 throws IndexOutOfRangeException.
        /// </summary>
        private Material2DColored[] cardMaterial;

        private ItemWidget itemWidget;

        public override Delta.Rendering.Enums.RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                // Only a real change is passed on, keeping the item widget exactly one layer above
                // the card.
                if (base.Layer != value)
                {
                    base.Layer = value;

                    if (itemWidget != null)
                        itemWidget.Layer = value + 1;
                }
            }
        }

        public RewardType RewardType
        {
            get
            {
                return rewardType;
            }
            set
            {
                rewardType = value;

                // The face is stored as the disabled background because FlipCard disables the
                // control; until then the "CardHidden" background is shown.
                base.Design.DisabledBackground = cardMaterial[(int)rewardType];
            }
        }

        public long RewardValue { get; set; }

        public Equipment.Item RewardItem
        {
            get
            {
                // The as cast yields null when the widget holds no item or one of another type.
                return itemWidget.Item as Item;
            }
            set
            {
                itemWidget.Item = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Size is recomputed only on a real change, so setting the same value twice costs
                // nothing.
                if (isSelected != value)
                {
                    isSelected = value;

                    RecalculateSize();
                }
            }
        }

        public bool IsFlipped
        {
            get { return isFlipped; }
        }

        public override Rectangle LocalArea
        {
            get
            {
                return internalArea;
            }
            set
            {
                internalArea = value;

                // Every area assignment goes through RecalculateSize, so the selection scale is
                // applied on top of the new value.
                RecalculateSize();
            }
        }

        public CardWidget()
        {
            Identifier = "CardWidget";

            // This runs before cardMaterial and itemWidget exist; RecalculateSize tolerates that
            // through its null check on itemWidget.
            this.LocalArea = new Rectangle(0f, 0f, 0.1875f, 0.25f);

            cardMaterial = new Material2DColored[] { new Material2DColored("CardSoul") { DrawLayer = this.Layer },
                                                      new Material2DColored("CardXP") { DrawLayer = this.Layer },
                                                      new Material2DColored("CardGold") { DrawLayer = this.Layer },
                                                      new Material2DColored("CardPotion") { DrawLayer = this.Layer },
                                                      new Material2DColored("CardItem") { DrawLayer = this.Layer } };

            itemWidget = new ItemWidget() { Size = new Size(0.125f, 0.125f),
                Layer = this.Layer + 1,};

            // Centres the item: card centre (0.09375, 0.125) minus half of 0.125 gives (0.03125,
            // 0.0625), the same offset RecalculateSize computes for an unselected card at the
            // origin.
            this.itemWidget.Position = this.LocalArea.Center - (Point)(this.itemWidget.Size * 0.5f);

            Add(itemWidget);

            // Stays hidden until FlipCard reveals an Item reward.
            itemWidget.Visible = false;

            // Goes through the setter so DisabledBackground is set; this needs cardMaterial built
            // above.
            this.RewardType = RewardType.Soul;

            // Needs itemWidget created above, since the setter writes through to it.
            RewardItem = null;

            RewardValue = 0;

            var design = base.Design as Delta.Scenes.UserInterfaces.Designs.TextControlDesign;

            design.Background = new Material2DColored("CardHidden") { DrawLayer = this.Layer };
            // With Hover and Pressed cleared, the face-down background stays visible while hovered
            // or pressed.
            design.Hover = null;
            design.Pressed = null;

            // One layer above the card, so the revealed value draws over the background.
            design.TextFont = Font.GetFont(Font.GameFontName,
                                           Font.GetScaledFontSize(48),
                                           this.Layer + 1);

            design.TextColor = Color.Black;

            // Overwrite generic 'on-click' sound.
            ClickSoundName = "menu_change";
        }

        public override void Preload()
        {
            base.Preload();

            if (this.itemWidget != null)
                this.itemWidget.Preload();

            // Each face material is preloaded by name, not just the current one, because
            // RewardType can change before the flip.
            foreach (var m in this.cardMaterial)
                Preloader.PreloadMaterial(m.Name);
        }

        private void RecalculateSize()
        {
            // Example: a 0.1875 by 0.25 card centred at (0.09375, 0.125), when selected, becomes
            // 0.20625 by 0.275 with its top-left at (-0.009375, -0.0125).
            float selectScale = IsSelected ? 1.1f : 1f;

            var center = this.internalArea.Center;
            var size = this.internalArea.Size * selectScale;

            base.LocalArea = new Rectangle(center - (Point)(size * 0.5f), size);

            // Recentres the item inside the scaled card; selected, that gives ((0.20625-0.125)/2,
            // (0.275-0.125)/2) = (0.040625, 0.075).
            if (itemWidget != null)
                this.itemWidget.Position = (Point)((size - this.itemWidget.Size) * 0.5f);
        }

        public void FlipCard()
        {
            isFlipped = true;

            // Item rewards show the widget; any other type writes RewardValue as text, for example
            // 250 as "250".
            if (this.RewardType == RewardType.Item)
                itemWidget.Visible = true;
            else this.Text = RewardValue.ToString();

            Update();

            // Switching to Disabled makes the control use the DisabledBackground chosen by
            // RewardType.
            this.State = Delta.Scenes.Enums.ControlState.Disabled;
        }
    }
}
