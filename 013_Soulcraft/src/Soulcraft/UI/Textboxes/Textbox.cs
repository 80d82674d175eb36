/*
 * Wraps the engine text box as a saveable UI element whose background and font follow its own
 * layer, font size and language. The background sits on the chosen layer, and the font is rebuilt
 * one layer above it whenever the layer, the font size or the game font name changes. Clicking the
 * box marks the input handled and opens the keyboard overlay for it. Instance saves write nine
 * attributes with invariant-culture numbers, and loading applies them through the property setters
 * so each side effect runs.
 */
using System.Globalization;

using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using BralaVan;

using Soulcraft.Engine;
using Soulcraft.I18n;
using Soulcraft.Scenes;

namespace Soulcraft.UI.Textboxes
{
    public class Textbox : TextBox, IUIElement, IXmlSavable
    {
        #region Constants

        /// <summary>
        /// Element name for the XML node, and the default Identifier.
        /// </summary>
        public const string TextboxKeyword = "Textbox";

        private const string IdentifierProperty       = "Identifier";
        private const string LayerProperty            = "Layer";
        private const string VisibilityLayerProperty  = "VisibilityLayer";
        private const string I18nIdentifierProperty   = "I18nIdentifier";
        private const string PositionProperty         = "Position";
        private const string SizeProperty             = "Size";
        private const string FontSizeProperty         = "FontSize";
        private const string ClippingProperty         = "Clipping";
        private const string UsePasswordProperty      = "UsePassword";
        #endregion
        #region Properties

        public string Identifier { get; set; }

        /// <summary>
        /// Backing field for Layer; FontSize and the constructor read it to put the font one layer
        /// above.
        /// </summary>
        private RenderLayer drawLayer;

        public virtual RenderLayer Layer
        {
            get { return drawLayer; }

            set
            {
                // Nothing is rebuilt when the layer does not change.
                if ( value != drawLayer )
                {
                    // The maximum drawable layer is Layer.Hud
                    if ( value + 1 > RenderLayer.Overlay )
                    {
                        // The font needs value + 1, so any layer whose next layer lies past
                        // RenderLayer.Overlay is replaced by RenderLayer.UI after this warning
                        // rather than by the highest allowed value.
                        Log.Warning( "Highest allowed button drawlayer is Layer.Overlay" );

                        value = RenderLayer.UI;
                    }

                    drawLayer = value;

                    #region Update to the new draw layer

                    // Update to the new layer
                    TextControlDesign design = Design as TextControlDesign;

                    if ( design != null )
                    {
                        // The background takes the layer itself, which may be the replacement
                        // value.
                        if ( design.Background != null ) design.Background.DrawLayer = value;

                        // Update the font for the new layer
                        if ( design.TextFont != null )
                        {
                            // The font is fetched again at the current size on the layer above;
                            // this happens only when a font is already set.
                            design.TextFont = Font.GetFont(
                                Font.GameFontName,
                                Font.GetScaledFontSize( fontSize ),
                                value + 1 );
                        }
                    }

                    #endregion
                }
            }
        }

        public int VisibilityLayer { get; set; }

        /// <summary>
        /// Reading treats Disabled as visible; setting true always gives Enabled, and false gives
        /// Invisible.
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

        private string i18nIdentifier;

        /// <summary>
        /// Setting a key stores it and replaces Text with the translated string; an empty key
        /// clears Text without any lookup.
        /// </summary>
        public string I18nIdentifier
        {
            get { return i18nIdentifier; }
            set
            {
                i18nIdentifier  = value;

                if ( value != "" )
                {
                    Text = Language.Get( value );
                }
                else Text = "";
            }
        }

        public Point Position
        {
            get { return LocalPosition; }

            set { LocalPosition = value; }
        }

        /// <summary>
        /// Changing Size keeps the current top-left corner and replaces only the width and height.
        /// </summary>
        public Size Size
        {
            get { return LocalArea.Size; }

            set
            {
                LocalArea = new Rectangle( LocalArea.Position, value );
            }
        }

        /// <summary>
        /// Unscaled font size; Font.GetScaledFontSize turns it into the size actually requested.
        /// </summary>
        private int fontSize;

        public int FontSize
        {
            get { return fontSize; }

            set
            {
                // Rebuilds the font only on a real change, one layer above the background like
                // Layer does.
                if ( fontSize != value )
                {
                    fontSize = value;

                    TextControlDesign design = Design as TextControlDesign;

                    if ( design != null )
                    {
                        design.TextFont = Font.GetFont(
                            Font.GameFontName,
                            Font.GetScaledFontSize( fontSize ),
                            drawLayer + 1 );
                    }
                }
            }
        }

        /// <summary>
        /// Clipping and UsePassword are thin aliases for the base TextClipping and IsPasswordText,
        /// exposed under the names used in XML.
        /// </summary>
        public bool Clipping
        {
            get { return TextClipping; }

            set
            {
                TextClipping = value;
            }
        }

        public bool UsePassword
        {
            get { return IsPasswordText; }

            set { IsPasswordText = value; }
        }

        public Point DynamicOffset { get; set; }

        #endregion
        #region DefaultButton

        //********************************
        public Textbox( )
        {
            // Fields are set directly, not through Layer and FontSize, so those setters do not
            // run. The design below then reads drawLayer and fontSize, which puts the background
            // on layer 1 and a size-24 font on layer 2.
            drawLayer       = (RenderLayer)1;
            Identifier      = TextboxKeyword;
            i18nIdentifier  = "";
            fontSize        = 24;
            // Clipping and UsePassword go to the base control's own properties and need no design.
            Clipping        = true;
            UsePassword     = false;
            VisibilityLayer = 1;
            DynamicOffset   = new Point( 0.0f, 0.0f );

            LocalArea = new Rectangle( 0.0f, 0.0f, 0.41992188f, 0.05859375f );

            // Only a background and a black font are given; the hover, pressed and disabled images
            // are left null.
            Design = new TextControlDesign()
            {
                Background         = new Material2DColored( "TextBox" ){ DrawLayer = drawLayer },
                Hover              = null,
                Pressed            = null,
                DisabledBackground = null,
                TextFont           = Font.GetFont( Font.GameFontName, Font.GetScaledFontSize( fontSize ), drawLayer + 1 ),
                TextColor          = Color.Black
            };

            // Set the style of the text and the text distance to the border of the textbox
            TextAlignment = TextAlignmentType.Left;
            // Equal padding on both sides keeps left-aligned text off the frame.
            PaddingLeft   = 0.013671875f;
            PaddingRight  = 0.013671875f;

            // The click handler opens the on-screen keyboard for this box.
            Clicked += Textbox_Clicked;
        }

        /// <summary>
        /// Requests the background material and writes a single space with the font so both are
        /// used once ahead of time.
        /// </summary>
        public void Preload()
        {
            if ( Design != null )
            {
                TextControlDesign design = Design as TextControlDesign;

                if ( design != null )
                {
                    // Preload all stuff from the design
                    if ( design.Background != null ) Preloader.PreloadMaterial(design.Background.Name);

                    // Preload the used font
                    if ( design.TextFont != null ) design.TextFont.Write( Point.Zero, " " );
                }
            }
        }

        /// <summary>
        /// When the design's font is not the current game font, a new one is made with that name at
        /// the same scaled size and on the font's existing layer. This lets a language switch
        /// change the font without moving it between layers.
        /// </summary>
        public virtual void UpdateLanguage()
        {
            TextControlDesign design = Design as TextControlDesign;

            if ( design != null
                 && design.TextFont != null
                 && design.TextFont.FontName != Font.GameFontName )
            {
                design.TextFont = Font.GetFont(
                    Font.GameFontName,
                    Font.GetScaledFontSize( fontSize ),
                    design.TextFont.DrawLayer );
            }
        }

        public virtual void GetPreloadData( PreloadData data )
        {

        }

        #endregion

        /// <summary>
        /// Marks a non-null command as handled and then opens the keyboard overlay scene for this
        /// textbox; a null command still opens the overlay.
        /// </summary>
        private void Textbox_Clicked( BaseUIElement sender, Command e )
        {
            if ( e != null )
            {
                // Mark the click as handled
                e.IsHandled = true;
            }

            // Activate the keyboard overlay to enter the text
            KeyboardOverlayScene.Show( this );
        }

        #region IUIElement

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
            // Attributes are added only in instance mode; booleans use bool.ToString so bool.Parse
            // can read them back.
            XmlNode node = info.SaveToXml<Textbox>( parentNode, TextboxKeyword, this );

            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                node.AddAttribute( IdentifierProperty, Identifier );
                node.AddAttribute( PositionProperty, Position.ToString() );
                node.AddAttribute( SizeProperty, Size.ToString() );
                // Integers are written in the invariant culture to match the invariant int.Parse
                // calls in LoadFromXml.
                node.AddAttribute( LayerProperty, ( (int)Layer ).ToString( CultureInfo.InvariantCulture.NumberFormat ) );
                node.AddAttribute( I18nIdentifierProperty, I18nIdentifier );
                node.AddAttribute( FontSizeProperty, FontSize.ToString( CultureInfo.InvariantCulture.NumberFormat ) );
                node.AddAttribute( ClippingProperty, Clipping.ToString() );
                node.AddAttribute( UsePasswordProperty, UsePassword.ToString() );
                node.AddAttribute( VisibilityLayerProperty, VisibilityLayer.ToString( CultureInfo.InvariantCulture.NumberFormat ) );
            }

            return node;
        }

        /// <summary>
        /// Applies values through the setters in order. Layer comes before FontSize, so the font
        /// rebuilt by FontSize already sits one layer above the loaded layer. I18nIdentifier
        /// replaces Text with the translation or clears it.
        /// </summary>
        public void LoadFromXml( XmlNode node, XmlInfo info )
        {
            if ( info.Mode == LoadSaveMode.InstanceMode )
            {
                Identifier                  = node.GetAttribute( IdentifierProperty, false );
                Position                    = Point.FromString( node.GetAttribute( PositionProperty, false ) );
                Size                        = Size.FromString( node.GetAttribute( SizeProperty, false ) );
                Layer                       = (RenderLayer)int.Parse( node.GetAttribute( LayerProperty, false ), CultureInfo.InvariantCulture.NumberFormat );
                I18nIdentifier              = node.GetAttribute( I18nIdentifierProperty, false );
                FontSize                    = int.Parse( node.GetAttribute( FontSizeProperty, false ), CultureInfo.InvariantCulture.NumberFormat );
                Clipping                    = bool.Parse( node.GetAttribute( ClippingProperty, false ) );
                UsePassword                 = bool.Parse( node.GetAttribute( UsePasswordProperty, false ) );

                // VisibilityLayer is read only when CheckVersion(5) passes; otherwise it keeps its
                // current value, which is 1 on a fresh textbox.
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
