using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Buttons.KeyboardButtons
{
    /// <summary>
    /// Represents a shift button used in keyboards.
    /// </summary>
    public class ShiftKeyboardButton : Button
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShiftKeyboardButton"/> class.
        /// </summary>
        public ShiftKeyboardButton()
        {
           // The button starts inactive, showing the normal material.
           Identifier = "ShiftKeyboardButton";
           LocalArea = new Rectangle(0, 0, 0.078125f, 0.05859375f);
           isActive = false;

           // The normal and active materials are kept as fields so IsActive can swap the design
           // background between them.
           this.normalMaterial = new Material2DColored("KeyboardShiftNormal");
           // The materials take the layer at construction time. After that, only the active
           // material follows changes through Layer; the design's materials are left to the base
           // class.
           this.normalMaterial.DrawLayer = this.Layer;

           this.activeMaterial = new Material2DColored("KeyboardShiftActive");
           this.activeMaterial.DrawLayer = this.Layer;

           TextControlDesign design = this.Design as TextControlDesign;
           design.Background = normalMaterial;
           design.Hover = new Material2DColored("KeyboardShiftMouseover");
           design.Hover.DrawLayer = this.Layer;
           design.Pressed = new Material2DColored("KeyboardShiftPressed");
           design.Pressed.DrawLayer = this.Layer;
           design.DisabledBackground = new Material2DColored("KeyboardShiftNormal");
           design.DisabledBackground.DrawLayer = this.Layer;
       }

        #endregion

        #region Preloading

        /// <summary>
        /// Preloads all necessary elements to display this UserInterfaceObject.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            // The active material is not the design's background until the button is activated, so
            // it is preloaded here on its own to be ready before first use.
            if (this.activeMaterial != null)
            {
                Soulcraft.Engine.Preloader.PreloadMaterial(this.activeMaterial.Name);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the layer on which the element should be drawn.
        /// </summary>
        /// <value>The layer on which the element should be drawn.</value>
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

                    // Update the active material if it exists
                    if (this.activeMaterial != null)
                    {
                        // Without this update, the active material would draw on the old layer
                        // once the button is switched on.
                        this.activeMaterial.DrawLayer = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this shift button is active or not.
        /// </summary>
        /// <value>A value indicating whether this shift button is active or not.</value>
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                if (this.isActive != value)
                {
                    TextControlDesign design = this.Design as TextControlDesign;

                    // If the design is not a TextControlDesign, the state stays unchanged and the
                    // background is not switched.
                    if (design != null)
                    {
                        isActive = value;

                        if (isActive)
                        {
                            design.Background = activeMaterial;
                        }
                        else
                        {
                            design.Background = normalMaterial;
                        }
                    }
                }
            }
        }

        #endregion

        #region Fields

        private bool isActive;

        private Material2DColored activeMaterial;
        private Material2DColored normalMaterial;

        #endregion
    }
}
