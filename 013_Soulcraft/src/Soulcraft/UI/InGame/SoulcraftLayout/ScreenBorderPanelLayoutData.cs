using System.Linq;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    /// <summary>
    /// Metadata for screen border panel element.
    /// </summary>
    public class ScreenBorderPanelLayoutData : LayoutData
    {
        // Properties

        /// <summary>
        /// Alpha value of the border.
        /// </summary>
        public float BorderAlpha
        {
            // Setting this marks the alpha as explicitly set. After that Apply will overwrite the
            // panel's value, even when it equals the default.
            get { return borderAlpha; }
            set
            {
                // Set value
                borderAlpha = value;

                // Mark value as set
                isBorderAlphaSet = true;
            }
        }

        /// <summary>
        /// Border blend color of the border.
        /// </summary>
        public Color BorderBlendColor
        {
            get { return borderBlendColor; }
            set
            {
                // Set value
                borderBlendColor = value;

                // Mark value as set
                isBorderBlendColorSet = true;
            }
        }

        // Constructors

        /// <summary>
        /// Creates new screen border panel layout data.
        /// </summary>
        public ScreenBorderPanelLayoutData()
        {
            // Set alpha to default value
            borderAlpha = 1.0f;
            // Starting as unset means Apply leaves the panel's own alpha alone unless a caller
            // assigns one.
            isBorderAlphaSet = false;

            // Set blend color to default value
            borderBlendColor = Color.White;
            // Starting as unset means the White default here is never pushed to the panel unless a
            // caller assigns a colour.
            isBorderBlendColorSet = false;
        }

        // Methods

        /// <summary>
        /// Applies the metadata to element.
        /// </summary>
        /// <param name="element">Element to apply the metadata to.</param>
        public override void Apply(BaseElement element)
        {
            // Apply from ancestor
            base.Apply(element);

            // Check element type
            if (element is ScreenBorderPanel panel)
            {
                // Apply border alpha if set
                if (isBorderAlphaSet)
                    panel.BorderAlpha = BorderAlpha;

                // Apply border blend color if set
                if (isBorderBlendColorSet)
                    panel.BorderBlendColor = BorderBlendColor;
            }
        }

        // Fields

        /// <summary>
        /// Border alpha.
        /// </summary>
        private float borderAlpha;

        /// <summary>
        /// Is the border alpha set?
        /// </summary>
        private bool isBorderAlphaSet;

        /// <summary>
        /// Border blend color.
        /// </summary>
        private Color borderBlendColor;

        /// <summary>
        /// Is the border blend color set?
        /// </summary>
        private bool isBorderBlendColorSet;
    }
}
