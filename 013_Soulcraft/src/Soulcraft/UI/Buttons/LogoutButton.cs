/*
 * Defines a round logout button with a fixed square area and materials for its normal, hover and
 * pressed states. The disabled state reuses the normal material, so a disabled button looks like
 * an enabled one. No click sound is set here.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Buttons
{
    public class LogoutButton : Button
    {
        #region Constructor

        public LogoutButton()
        {
            Identifier = "LogoutButton";
            LocalArea = new Rectangle(0f, 0f, 0.078125f, 0.078125f);
            var design = Design as TextControlDesign;

            design.Background = new Material2DColored("RoundbuttonLogoutNormal") { DrawLayer = Layer };
            design.Hover = new Material2DColored("RoundbuttonLogoutMouseover") { DrawLayer = Layer };
            design.Pressed = new Material2DColored("RoundbuttonLogoutPressed") { DrawLayer = Layer };
            design.DisabledBackground = new Material2DColored("RoundbuttonLogoutNormal") { DrawLayer = Layer };
        }

        #endregion
    }
}
