using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    /// <summary>
    /// Where a HUD element goes: its parent and the layout values to give it. Only the values
    /// that were set are applied, so an unset value leaves the element's own value.
    /// </summary>
    public class LayoutData
    {
        // Properties

        /// <summary>
        /// Identifier of the element to place this one under.
        /// </summary>
        public string ParentIdentifier { get; set; }

        public Size Size
        {
            get { return size; }
            set
            {
                size = value;
                isSizeSet = true;
            }
        }

        public Margin Margin
        {
            get { return margin; }
            set
            {
                margin = value;
                isMarginSet = true;
            }
        }

        public HorizontalAlignmentType HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                isHorizontalAlignmentSet = true;
            }
        }

        public VerticalAlignmentType VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                isVerticalAlignmentSet = true;
            }
        }

        public int Layer
        {
            get { return layer; }
            set
            {
                layer = value;
                isLayerSet = true;
            }
        }

        /// <summary>
        /// Widens the input area of the element around its drawn area.
        /// </summary>
        public float UserInputControlOffsetMultiplier
        {
            get { return userInputControlOffsetMultiplier; }
            set
            {
                userInputControlOffsetMultiplier = value;
                isUserInputControlOffsetMultiplierSet = true;
            }
        }

        // Methods

        /// <summary>
        /// Applies the set values to the element.
        /// </summary>
        /// <param name="element">Element to apply the values to.</param>
        public virtual void Apply(BaseElement element)
        {
            if (isSizeSet)
                element.Size = Size;

            if (isMarginSet)
                element.Margin = Margin;

            if (isHorizontalAlignmentSet)
                element.HorizontalAlignment = HorizontalAlignment;

            if (isVerticalAlignmentSet)
                element.VerticalAlignment = VerticalAlignment;

            if (isLayerSet)
                element.Layer = Layer;

            if (isUserInputControlOffsetMultiplierSet)
                element.UserInputControlOffsetMultiplier = UserInputControlOffsetMultiplier;
        }

        // Fields

        private Size size;
        private bool isSizeSet;

        private Margin margin;
        private bool isMarginSet;

        private HorizontalAlignmentType horizontalAlignment;
        private bool isHorizontalAlignmentSet;

        private VerticalAlignmentType verticalAlignment;
        private bool isVerticalAlignmentSet;

        private int layer;
        private bool isLayerSet;

        private float userInputControlOffsetMultiplier;
        private bool isUserInputControlOffsetMultiplierSet;
    }
}
