/*
 * Defines a fixed-size square button whose text design is skinned with news materials for normal,
 * mouseover and pressed, with the normal image reused for the disabled state. Every material is
 * drawn on the button's own Layer.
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
    public class NewsButton : Button
    {
        public NewsButton()
        {
            Identifier = "NewsButton";
            LocalArea = new Rectangle( 0.0f, 0.0f, 0.078125f, 0.078125f );

            // The base Button's Design is cast and used without a null check, so the base
            // constructor must already have created a TextControlDesign.
            TextControlDesign design = Design as TextControlDesign;

            design.Background         = new Material2DColored( "RoundbuttonNewsNormal" )   { DrawLayer = Layer };
            design.Hover              = new Material2DColored( "RoundbuttonNewsMouseover" ){ DrawLayer = Layer };
            design.Pressed            = new Material2DColored( "RoundbuttonNewsPressed" )  { DrawLayer = Layer };
            design.DisabledBackground = new Material2DColored( "RoundbuttonNewsNormal" )   { DrawLayer = Layer };
        }
    }
}
