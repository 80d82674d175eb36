using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;

using Delta.Utilities.Xml;

namespace Delta.UserInterface.Controls
{
    /// <summary>
    /// Basic hierarchical ui element which can contain further elements.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class RadioButton : Button
    {
        #region Constructors

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public RadioButton() : this(false)
        {
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="constructFromContent">Sets if the object should be constructed from XML content ot not (default=false)</param>
        public RadioButton(bool constructFromContent) : base(constructFromContent)
        {
            // Off/on state images; hover uses the off-hover image and pressed shows the on-hover
            // image so it looks selected while being pressed.
            DefaultMaterial = new Material("DefaultRadiobuttonOff");
            HoveredMaterial = new Material("DefaultRadioButtonOffHover");
            PressedMaterial = new Material("DefaultRadioButtonOnHover");
            ActiveMaterial = new Material("DefaultRadiobuttonOn");
            // Default size of 8 by 8 pixels.
            PixelSize = new Size(8, 8);
        }
        #endregion
    }
}
