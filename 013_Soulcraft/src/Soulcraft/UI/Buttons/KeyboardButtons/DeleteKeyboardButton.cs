/*
 * Defines a fixed-size keyboard delete button that differs from a plain Button only in look. The
 * constructor sets its identifier and area, then gives the inherited design's four background
 * states named materials drawn on the button's own layer.
 */
#region Using Statements

using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

#endregion

namespace Soulcraft.UI.Buttons.KeyboardButtons
{
  public class DeleteKeyboardButton : Button
  {
    #region Constructors

    public DeleteKeyboardButton()
    {
      this.Identifier = "DeleteKeyboardButton";
      this.LocalArea = new Rectangle(0, 0, 0.078125f, 0.05859375f);

      // Relies on the inherited Design being a TextControlDesign, since every following line goes
      // through it.
      TextControlDesign design = this.Design as TextControlDesign;
      design.Background = new Material2DColored("KeyboardDeleteNormal");
      design.Background.DrawLayer = this.Layer;
      design.Hover = new Material2DColored("KeyboardDeleteMouseover");
      design.Hover.DrawLayer = this.Layer;
      design.Pressed = new Material2DColored("KeyboardDeletePressed");
      design.Pressed.DrawLayer = this.Layer;
      // The disabled state reuses the normal material, so a disabled button looks the same as an
      // idle one.
      design.DisabledBackground = new Material2DColored("KeyboardDeleteNormal");
      design.DisabledBackground.DrawLayer = this.Layer;
    }

    #endregion // Constructors
  }
}
