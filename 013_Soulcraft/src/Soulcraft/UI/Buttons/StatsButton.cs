/*
 * Defines a fixed-size rectangular button whose text design is skinned with stats materials for
 * normal, mouseover and pressed, with the normal image reused when disabled. All four materials
 * draw on the button's own Layer.
 */
using Delta.Rendering.Basics.Materials;
using static Delta.Rendering.MaterialManager;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Soulcraft.I18n;
using BralaVan;

namespace Soulcraft.UI.Buttons
{
    public class StatsButton : Button
    {
        public StatsButton()
        {
            Identifier = "StatsButton";
            LocalArea = new Rectangle( 0.0f, 0.0f, 0.09472656f, 0.0703125f );

            TextControlDesign design = Design as TextControlDesign;

            design.Background         = new Material2DColored( "ButtonStatsNormal" )   { DrawLayer = Layer };
            design.Hover              = new Material2DColored( "ButtonStatsMouseover" ){ DrawLayer = Layer };
            design.Pressed            = new Material2DColored( "ButtonStatsPressed" )  { DrawLayer = Layer };
            // Disabled shares the normal image, so only the control state tells a disabled button
            // from an idle one.
            design.DisabledBackground = new Material2DColored( "ButtonStatsNormal" )   { DrawLayer = Layer };
        }
    }
}
