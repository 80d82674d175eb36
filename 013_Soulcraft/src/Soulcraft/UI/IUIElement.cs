using Soulcraft.Engine;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Soulcraft.UI
{
    /// <summary>
    /// Everything in the app interacts with the world via UIElements
    /// </summary>
    public interface IUIElement : IXmlSavable
    {
        /// <summary>
        /// Gets or sets the identifier of this element. Multiple
        /// UIElements can share the same identifier
        /// </summary>
        string Identifier { get; set; }

        /// <summary>
        /// Gets or sets the RenderLayer that this element is drawn on
        /// </summary>
        RenderLayer Layer { get; set; }

        /// <summary>
        /// Gets or sets the layer in which the element will become
        /// hidden when the visibility layer is disabled
        /// </summary>
        int VisibilityLayer { get; set; }

        /// <summary>
        /// Gets or sets wether this UIElement is currently visible
        /// </summary>
        bool Visible { get; set; }
        
        /// <summary>
        /// Gets or sets the position of this element
        /// </summary>
        Point Position { get; set; }

        /// <summary>
        /// Gets or sets the dynamic offset of this element
        /// </summary>
        Point DynamicOffset { get; set; }

        /// <summary>
        /// Gets the actual local area of this element (position is included by default)
        /// </summary>
        Rectangle DrawingArea { get; }

        /// <summary>
        /// Prebuilds everything that is required for this UIElement
        /// and writes it into the Preloader class
        /// </summary>
        void Preload();

        /// <summary>
        /// Adds all required preload data to the "data"
        /// </summary>
        /// <param name="data">
        /// The PreloadData into which the preload data is written
        /// </param>
        void GetPreloadData(PreloadData data);

        /// <summary>
        /// Updates all labels, etc. if language is changed
        /// </summary>
        void UpdateLanguage();
    }
}
