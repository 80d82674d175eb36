/*
 * Wraps the engine slider as a UI element that can be saved to and loaded from XML. It keeps its
 * own render layer and pushes it into the slider design: the track bar sits on the base layer and
 * the knob materials sit one layer above. Optional icons can be drawn at both ends of the track.
 * Instance data (identifier, position, layer and visibility layer) is written only in instance
 * mode, with numbers in the invariant culture so they parse back the same way.
 */
using System.Globalization;

using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using BralaVan;

using Soulcraft.Engine;

namespace Soulcraft.UI.Sliders
{
    public class Slider : Delta.Scenes.UserInterfaces.Controls.Slider, IUIElement, IXmlSavable
    {
        #region Constants

        /// <summary>
        /// Element name for the XML node, and the default Identifier.
        /// </summary>
        public const string SliderKeyword = "Slider";

        private const string IdentifierProperty      = "Identifier";
        private const string LayerProperty           = "Layer";
        private const string VisibilityLayerProperty = "VisibilityLayer";
        private const string PositionProperty        = "Position";

        #endregion
        #region Properties

        public string Identifier { get; set; }

        /// <summary>
        /// Backing field for Layer; the constructor writes it directly, before Design is built.
        /// </summary>
        private RenderLayer drawLayer;

        public virtual RenderLayer Layer
        {
            get
            {
                return drawLayer;
            }

            set
            {
                // Only a real change touches the materials; setting the same layer again does
                // nothing.
                if ( value != drawLayer )
                {
                    drawLayer = value;

                    #region Update the material layers

                    // Update to the new layer
                    SliderDesign design = Design as SliderDesign;

                    if ( design != null )
                    {
                        if ( design.Trackerbar != null )    design.Trackerbar.DrawLayer    = drawLayer;
                        // Tracker, hover and pressed knob images sit one layer above the bar so
                        // the knob draws over it; for example, layer 3 puts the bar on 3 and the
                        // knob on 4.
                        if ( design.Tracker != null )       design.Tracker.DrawLayer       = (RenderLayer)((int)drawLayer + 1);
                        if ( design.Hover != null )         design.Hover.DrawLayer         = (RenderLayer)((int)drawLayer + 1);
                        if ( design.Pressed != null )       design.Pressed.DrawLayer       = (RenderLayer)((int)drawLayer + 1);
                    }

                    // The icons share the bar's layer, not the knob's.
                    if ( fullIcon != null ) fullIcon.DrawLayer = drawLayer;
                    if ( emptyIcon != null ) emptyIcon.DrawLayer = drawLayer;

                    #endregion
                }
            }
        }

        public int VisibilityLayer { get; set; }

        /// <summary>
        /// Reading treats any state other than Invisible as visible; setting true always gives
        /// Enabled, even when the control was Disabled before.
        /// </summary>
        public bool Visible
        {
            get { return State != Delta.Scenes.Enums.ControlState.Invisible; }

            set
            {
                if ( value == true )
                {
                    State = Delta.Scenes.Enums.ControlState.Enabled;
                }
                else
                {
                    State = Delta.Scenes.Enums.ControlState.Invisible;
                }
            }
        }

        /// <summary>
        /// Reads and writes LocalPosition directly, with DynamicOffset not applied.
        /// </summary>
        public Point Position
        {
            get { return LocalPosition; }

            set { LocalPosition = value; }
        }

        public Point DynamicOffset { get; set; }

        #endregion
        #region DefaultButton

        //********************************
        public Slider( )
        {
            // The field is set instead of Layer so the setter's material updates are skipped; the
            // design built below reads Layer to place its materials.
            drawLayer       = (RenderLayer)1;
            Identifier      = SliderKeyword;
            VisibilityLayer = 1;

            LocalArea = new Rectangle( 0.0f, 0.0f, 0.3955078f, 0.0107421875f );

            // Value range
            MinValue = 0.0f;
            MaxValue = 1.0f;
            // Starts in the middle of the 0 to 1 range.
            Value    = 0.5f;

            DynamicOffset = new Point( 0.0f, 0.0f );

            Design = new SliderDesign()
            {
                Trackerbar  = new Material2DColored( "MusicLine" )    { DrawLayer = Layer },
                Tracker     = new Material2DColored( "DotNormal" )    { DrawLayer = Layer + 1 },
                Hover       = new Material2DColored( "DotMouseover" ) { DrawLayer = Layer + 1 },
                Pressed     = new Material2DColored( "DotPressed" )   { DrawLayer = Layer + 1 }
            };

            TrackerKnobSize = new Size( 0.0390625f, 0.0390625f );

            // Icons
            fullIcon = null;
            // No icons by default, so DrawControl draws only the base slider; subclasses can fill
            // the protected icon fields and sizes.
            emptyIcon = null;

            fullIconSize = Size.Zero;
            emptyIconSize = Size.Zero;
        }

        public virtual void Preload()
        {
            // Asks the Preloader for each material named by the design and the icons, skipping any
            // that are null.
            if ( Design != null )
            {
                SliderDesign design = Design as SliderDesign;

                if ( design != null )
                {
                    // Preload all slider materials
                    if ( design.Trackerbar != null )    Preloader.PreloadMaterial(design.Trackerbar.Name);
                    if ( design.Tracker != null )       Preloader.PreloadMaterial(design.Tracker.Name);
                    if ( design.Hover != null )         Preloader.PreloadMaterial(design.Hover.Name);
                    if ( design.Pressed != null )       Preloader.PreloadMaterial(design.Pressed.Name);

                    // Preload the used font
                    if ( design.TextFont != null ) design.TextFont.Write( Point.Zero, " " );
                }
            }

            // Icons
            if ( fullIcon != null ) Preloader.PreloadMaterial(fullIcon.Name);
            if ( emptyIcon != null ) Preloader.PreloadMaterial(emptyIcon.Name);
        }

        /// <summary>
        /// Left empty: the slider holds no localized text of its own.
        /// </summary>
        public virtual void UpdateLanguage()
        {

        }

        public virtual void GetPreloadData( PreloadData data )
        {

        }

        #endregion

        #region Drawing

        protected Material2DColored fullIcon;
        protected Size fullIconSize;

        protected Material2DColored emptyIcon;
        protected Size emptyIconSize;

        /// <summary>
        /// Draws the base slider first, then each icon that is set, centred vertically on the
        /// track: the empty icon just left of DrawingArea and the full icon just right of it.
        /// </summary>
        protected override void DrawControl()
        {
            base.DrawControl();

            if ( emptyIcon != null )
            {
                // Example: with DrawingArea.Left 0.3, Center.Y 0.5 and a 0.04 by 0.04 icon, the
                // empty icon fills (0.26, 0.48, 0.04, 0.04), so its right edge touches the track's
                // left edge.
                Rectangle emptyIconArea = new Rectangle(
                    DrawingArea.Left - emptyIconSize.Width,
                    DrawingArea.Center.Y - emptyIconSize.HeightHalf,
                    emptyIconSize.Width,
                    emptyIconSize.Height );

                emptyIcon.Draw( emptyIconArea, 0.0f );
            }

            if ( fullIcon != null )
            {
                Rectangle fullIconArea = new Rectangle(
                    DrawingArea.Right,
                    DrawingArea.Center.Y - fullIconSize.HeightHalf,
                    fullIconSize.Width,
                    fullIconSize.Height );

                fullIcon.Draw( fullIconArea, 0.0f );
            }
        }

        #endregion

        #region IUIElement

        /// <summary>
        /// Numeric identifier set through SetIdentifier; it is separate from the string Identifier.
        /// </summary>
        private int identifier;

        public void SetIdentifier( int identifier )
        {
            this.identifier = identifier;
        }

        /// <summary>
        /// Returns 1 when asked whether an identifier is needed; otherwise returns the number
        /// stored by SetIdentifier.
        /// </summary>
        public int GetIdentifier( bool tellIfIdentifierNeeded )
        {
            if ( tellIfIdentifierNeeded )
            {
                return 1;
            }
            else
            {
                return identifier;
            }
        }

        public virtual XmlNode SaveToXml( XmlNode parentNode, XmlInfo info )
        {
            // The XmlInfo helper creates the node, and the attributes below are added only for
            // instance saves.
            XmlNode node = info.SaveToXml<Slider>( parentNode, SliderKeyword, this );

            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                node.AddAttribute( IdentifierProperty, Identifier );
                node.AddAttribute( PositionProperty, Position.ToString() );
                // Layer and VisibilityLayer are written as invariant-culture integers so
                // LoadFromXml can parse them the same way under any locale.
                node.AddAttribute( LayerProperty, ( (int)Layer ).ToString( CultureInfo.InvariantCulture.NumberFormat ) );
                node.AddAttribute( VisibilityLayerProperty, VisibilityLayer.ToString( CultureInfo.InvariantCulture.NumberFormat ) );
            }

            return node;
        }

        public virtual void LoadFromXml( XmlNode node, XmlInfo info )
        {
            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                Identifier                  = node.GetAttribute( IdentifierProperty, false );
                // Assigns LocalPosition and then Position, which writes the same LocalPosition
                // again.
                Position = LocalPosition    = Point.FromString( node.GetAttribute( PositionProperty, false ) );
                // Goes through the Layer setter, so the design materials and icons move to the
                // loaded layer.
                Layer                       = (RenderLayer)int.Parse( node.GetAttribute( LayerProperty, false ), CultureInfo.InvariantCulture.NumberFormat );

                // VisibilityLayer is read only when CheckVersion(5) passes; otherwise it keeps its
                // current value, which is 1 on a fresh slider.
                if ( info.CheckVersion( 5 ) )
                {
                    VisibilityLayer = int.Parse( node.GetAttribute( VisibilityLayerProperty, false ), CultureInfo.InvariantCulture.NumberFormat );
                }
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the engine's DrawingArea to IUIElement callers.
        /// </summary>
        Rectangle IUIElement.DrawingArea
        {
            get
            {
                return base.DrawingArea;
            }
        }

        #endregion
    }
}
