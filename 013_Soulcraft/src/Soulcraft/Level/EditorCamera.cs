using System;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Devices;
using Delta.PhysicsEngine;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Engine;
using WelveVio.Geometry.Primitives;

namespace Soulcraft.Level
{
  /// <summary>
  /// An experimental iso-camera adapted to be used for a level editor.
  /// </summary>
  public class EditorCamera : LookAtCamera
  {
    public Vector DragTarget;

    /// <summary>
    /// Holds the ground point under the cursor when the middle-button drag began; it is null while
    /// no drag is running.
    /// </summary>
    Vector? startIntersection;

    /// <summary>
    /// Create a new EditorCamera with certain settings.
    /// </summary>
    /// <param name="position">The initial position for the camera.</param>
    /// <param name="target">The initial target to look at.</param>
    public EditorCamera(Vector position, Vector target)
      : base(position, target)
    {
      DragTarget = Target;
    }

    /// <summary>
    /// Drags the camera target with the middle mouse button and moves the
    /// camera to the dragged target once the button is released.
    /// </summary>
    public override void Run()
    {
      BaseMouse mouse = Input.Mouse;

      if (InputHelper.IsNoKeyboardModifierPressed() && mouse.GetState(MouseButton.MouseMiddle) == InputState.IsPressed)
      {
        // The drag is measured on a horizontal plane through the current target, so mouse movement
        // maps to motion across the ground.
        WelveVio.Geometry.Primitives.Plane p = new WelveVio.Geometry.Primitives.Plane(Delta.Utilities.Datatypes.Vector.UnitZ, Target);

        if (startIntersection == null)
        {
          startIntersection = PhysicsHelper.GetPlaneIntersectionFromScreenPoint(mouse.Position, p);
        }

        Vector intersection = PhysicsHelper.GetPlaneIntersectionFromScreenPoint(mouse.Position, p);

        Vector intersectionDiff = intersection - startIntersection.Value;

        // While dragging only DragTarget moves; the real camera stays put until the button is
        // released.
        DragTarget = Target + intersectionDiff;
      }
      else
      {
        if (startIntersection != null)
        {
          startIntersection = null;

          // On release both position and target shift by the same amount, so the view angle and
          // distance stay unchanged.
          Vector positionDiff = DragTarget - Target;
          Target = DragTarget;
          Position = Position + positionDiff;
          UpdatePosition();
        }
      }

      base.Run();
    }

    public void RenderDebug()
    {
      Box.DrawOutline(Target - Vector.Half, Target + Vector.Half, Color.Green);
      Box.DrawOutline(DragTarget - Vector.Half, DragTarget + Vector.Half, Color.Red);
    }
  }
}
