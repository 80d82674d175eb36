/*
 * Implements an on-screen button that polls touch or mouse input on each Tick and reports it
 * through the Press, IsPressed and Released events. A press landing inside drawArea claims the
 * button by storing that touch or mouse id in touchID. Later ticks follow only that id until it is
 * let go or moves outside. Whenever an event with a handler fires, lastPressTime is stamped and
 * input is ignored for the next 500 ms. Render draws the normal or hover material plus text, and
 * the optional click animation and IsSelected both enlarge the drawn area to 1.2 times its size
 * around its center.
 */
using System;

using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Utilities.Helpers;
using Delta.Rendering.Basics.Fonts;
using BralaVan;
using Delta.Rendering.Cameras;

using Soulcraft.Engine;
using Delta.Utilities.Xml;

namespace Soulcraft.UI
{
    internal class GameButton : IUIElement, IXmlSavable
    {
        public delegate void StateCallback( GameButton sender );

        /// <summary>
        /// Milliseconds, compared with Time.Milliseconds in Tick; for example, an event handled at
        /// 1000 blocks input checks until after 1500.
        /// </summary>
        private const long PressCooldown = 500;


        private enum States
        {
            None,
            Pressed,
            Released,
        }


        public event StateCallback Press;
        public event StateCallback IsPressed;
        public event StateCallback Released;

        private RenderLayer drawLayer;
        private Size size;


        public string Identifier { get; set; }

        public virtual RenderLayer Layer
        {
            get { return drawLayer; }
            set
            {
                // The text font is drawn two layers above the button, so the button layer must
                // leave room for that below RenderLayer.Text; the constructor sets the field
                // directly and skips this check.
                if ( (int) value + 2 > (int) RenderLayer.Text )
                {
                    throw new Exception( "Gamebutton not allowed higher than Layer.Text" );
                }

                drawLayer = value;

                if ( material != null )
                {
                    material.DrawLayer = drawLayer;
                }
                if ( hoverMaterial != null )
                {
                    hoverMaterial.DrawLayer = drawLayer;
                }

                if ( TextFont != null )
                {
                    // Rebuilds the font on the new text layer so the text stays above the
                    // background materials.
                    TextFont = Font.GetFont( TextFont, (RenderLayer) ( (int) drawLayer + 2 ) );
                }
            }
        }

        public int VisibilityLayer { get; set; }
        public bool Visible { get; set; }

        public Point Position
        {
            get
            {
                return drawArea.Position;
            }
            set
            {
                drawArea.Position = value;
            }
        }
        public Point Center
        {
            get
            {
                return drawArea.Center;
            }
            set
            {
                drawArea.Center = value;
            }
        }

        public Size Size
        {
            get { return size; }
            set
            {
                // Sets both the drawn size and the base size that selection and the click
                // animation return to.
                drawArea.Size = value;
                this.size = value;
            }
        }
        public Rectangle DrawingArea
        {
            get
            {
                return new Rectangle( Position, Size );
            }
        }

        public bool Active { get; set; }
        public bool ClickAnimation { get; set; }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Resizing happens only when the value changes, and the current center is kept;
                // for example, a 100x50 button grows to 120x60 when selected and returns to 100x50
                // when deselected.
                if ( !isSelected && value == true )
                {
                    Point oldCenter = Center;
                    drawArea.Size = bigSize;
                    Center = oldCenter;
                }
                else if ( isSelected && !value )
                {
                     Point oldCenter = Center;
                    drawArea.Size = size;
                    Center = oldCenter;
                }

                isSelected = value;
            }
        }

        public string Text { get; set; }
        public Font TextFont { get; set; }
        public Color TextColor { get; set; }
        public TextAlignmentType TextAlignment { get; set; }
        public Point TextPositionOffset { get; set; }
        public string ClickSoundName { get; set; }

        public bool Hover { get; set; }
        private Delta.Rendering.Basics.Materials.Material2DColored hoverMaterial;
        public string HoverMaterialName
        {
            get { return hoverMaterial != null ? hoverMaterial.Name : ""; }
            set
            {
                // An empty name is ignored, and a material is rebuilt only when the name differs,
                // so the hover material can be replaced but never removed here.
                if ( value != "" )
                {
                    if ( hoverMaterial == null || (hoverMaterial != null && hoverMaterial.Name != value ) )
                    {
                        hoverMaterial = new Material2DColored( value ) { DrawLayer = drawLayer };
                    }
                }
            }
        }
        public Color HoveredBlendColor
        {
            get { return hoverMaterial != null ?  hoverMaterial.BlendColor : Color.White; }
            // Without a hover material the getter reports white and the setter only logs a
            // warning.
            set { if ( hoverMaterial != null ) hoverMaterial.BlendColor = value; else Log.Warning( "You try to set a blend color without any material!" ); }
        }

        /// <summary>
        /// The rectangle that is actually drawn and hit-tested; it differs from size while the
        /// button is selected or animating.
        /// </summary>
        protected Rectangle drawArea;

        protected Material2DColored material;

        private States currentState;
        private States lastState;
        private States State
        {
            get
            {
                return currentState;
            }
            set
            {
                // Keeps the previous state in lastState on every assignment.
                lastState = currentState;
                currentState = value;
            }
        }

        private bool scaleDown;
        /// <summary>
        /// Id of the touch or mouse that currently owns the button, or -1 when none does.
        /// </summary>
        private int touchID;

        public int DeviceId { get { return touchID; } }

        public Point DynamicOffset { get; set; }

        /// <summary>
        /// Time.Milliseconds of the last event that had a handler; events without handlers do not
        /// start the cooldown.
        /// </summary>
        private long lastPressTime;


        private Size bigSize
        {
            get
            {
                return size * 1.2f;
            }
        }

        public GameButton( string texture, Point setPosition, Size setSize )
        {
            drawLayer = RenderLayer.Text;
            // An empty texture leaves material null, and Render then draws only the text.
            if ( texture != "" )
            {
                material = new Material2DColored( texture ) { DrawLayer = drawLayer };
            }

            size = setSize;

            drawArea = new Rectangle( setPosition, setSize );

            State = States.None;
            Active = true;
            ClickAnimation = false;

            touchID = -1;

            DynamicOffset = new Point( 0, 0 );

            Text = "";
            TextFont = Font.GetFont( Font.GameFontName, Font.GetScaledFontSize( 24 ), RenderLayer.Text );
            TextColor = Color.White;
            TextAlignment = TextAlignmentType.Center;
            TextPositionOffset = Point.Zero;

            ClickSoundName = "";

            Hover = false;
        }

        public virtual void Preload()
        {
            if ( material != null )
            {
                Preloader.PreloadMaterial(material.Name);
            }

            if ( hoverMaterial != null )
            {
                Preloader.PreloadMaterial(hoverMaterial.Name);
            }

            if ( TextFont != null )
            {
                // Writes a single space once so the font is used before the first real frame.
                TextFont.Write( Point.Zero, " " );
            }

            if ( ClickSoundName != "" )
            {
                Sound.Add( ClickSoundName );
                Sound.Load( ClickSoundName );
            }
        }

        public virtual void UpdateLanguage()
        {
            // Only a font other than the game font is replaced, keeping its layer and passing its
            // size through GetScaledFontSize.
            if ( TextFont != null && TextFont.FontName != Font.GameFontName )
            {
                TextFont = Font.GetFont( Font.GameFontName, Font.GetScaledFontSize( TextFont.FontSize ), TextFont.DrawLayer );
            }
        }

        public virtual void GetPreloadData( PreloadData data )
        {
        }

        public virtual void Tick()
        {
            // While the cooldown runs no input is read at all, including a release, but the click
            // animation below still advances.
            if ( Active && ( Time.Milliseconds - lastPressTime > PressCooldown ) )
            {
                //no touch yet
                if ( touchID == -1 )
                {
                    // Touches are read unless the mouse was the device used last.
                    if ( Input.ActiveDevice != DeviceType.Mouse )
                    {
                        // Every new touch inside the area fires Press and overwrites touchID, so
                        // with several such touches the last one in the list owns the button.
                        for ( int i = 0; i < Input.Touch.ActiveButtons.Count; ++i )
                        {
                            TouchData touch = (TouchData)Input.Touch.ActiveButtons[i];
                            if ( touch.InputState == InputState.Pressed && drawArea.Intersects( touch.Position ) )
                            {
                                touchID = touch.Id;

                                if ( Press != null )
                                {
                                    lastPressTime = Time.Milliseconds;
                                    Press( this );
                                }

                                if ( ClickSoundName != "" )
                                {
                                    Sound.Play( ClickSoundName );
                                }
                            }
                        }
                    }
                    else
                    {
                        // Only the Pressed state claims the button; the held branch below looks
                        // for IsPressed instead.
                        if ( Input.Mouse.GetState( MouseButton.MouseLeft ) == InputState.Pressed
                            && drawArea.Intersects( Input.Mouse.Position ) )
                        {
                            // For the mouse the device id serves as the owning id.
                            touchID = Input.Mouse.Id;

                            if ( Press != null )
                            {
                                lastPressTime = Time.Milliseconds;
                                Press( this );
                            }

                            if ( ClickSoundName != "" )
                            {
                                Sound.Play( ClickSoundName );
                            }
                        }
                    }
                }
                else
                {
                    // Press itself leaves State unchanged; the ticks that follow move it to
                    // Pressed, None or Released here.
                    Point pos = Point.Zero;
                    bool pressed = false;

                    if ( Input.ActiveDevice != DeviceType.Mouse )
                    {
                        //update positions
                        TouchData touch = Input.Touch.GetActiveTouch( touchID );

                        // Only a touch that is still held counts; any other state or a vanished
                        // touch is handled as a release.
                        if ( touch != null && touch.InputState == InputState.IsPressed )
                        {
                            pos = touch.Position;
                            pressed = true;
                        }
                    }
                    else
                    {
                        if ( Input.Mouse.GetState( MouseButton.MouseLeft ) == InputState.IsPressed )
                        {
                            pos = Input.Mouse.Position;
                            pressed = true;
                        }
                    }

                    if ( pressed )
                    {
                        if ( drawArea.Intersects( pos ) )
                        {
                            State = States.Pressed;

                            // Because a handled IsPressed stamps lastPressTime, it fires at most
                            // about once every 500 ms while held, and a release is only noticed
                            // once the cooldown has passed.
                            if ( IsPressed != null )
                            {
                                lastPressTime = Time.Milliseconds;
                                IsPressed( this );
                            }
                        }
                        else
                        {
                            // Leaving the area drops ownership without firing Released.
                            State = States.None;
                            touchID = -1;
                        }
                    }
                    else
                    {
                        // Released fires once per release, after which touchID is -1 and a new
                        // press is needed.
                        State = States.Released;
                        //released
                        if ( Released != null )
                        {
                            lastPressTime = Time.Milliseconds;
                            Released( this );
                        }
                        touchID = -1;
                    }

                }
            }

            // The animation is skipped while the button is selected, since selection already holds
            // the enlarged size.
            if ( ClickAnimation && !IsSelected )
            {
                ProcessClickAnimation();
            }
        }

        public virtual void Render()
        {
            // The hover material replaces the normal one only when Hover is set and a hover
            // material was named; otherwise material is drawn if present.
            if ( Hover && hoverMaterial != null )
            {
                hoverMaterial.Draw( drawArea, 0 );
            }
            else if ( material != null )
            {
                material.Draw( drawArea, 0 );
            }

            if ( Text != "" )
            {
                // Text gets a box the size of the drawn area shifted by TextPositionOffset, so it
                // grows with selection or animation.
                Rectangle textArea = new Rectangle( drawArea.TopLeft + TextPositionOffset, drawArea.Size );
                TextFont.Write( textArea, Text, TextColor, 0, TextAlignment );
            }
        }

        private void ProcessClickAnimation()
        {
            // Scaling up happens once per press: scaleDown blocks repeats until the shrink back
            // has finished.
            if ( State == States.Pressed && touchID != -1 && !scaleDown )
            {
                Point oldCenter = Center;
                drawArea.Size = bigSize;
                Center = oldCenter;
                scaleDown = true;
            }
            else if ( ( State == States.Released || State == States.None ) )
            {
                if ( scaleDown )
                {
                    // Shrinking continues while both sides are larger than the base size. For
                    // example, going from 120x60 back to 100x50 with a Time.Delta of 16, each tick
                    // takes 1.6 off both sides, so the height reaches 48.8 after seven ticks and
                    // the next tick snaps to exactly 100x50.
                    if ( drawArea.Width > size.Width && drawArea.Height > size.Height )
                    {
                        Point oldCenter = Center;
                        drawArea.Size -= new Size( Time.Delta * 0.1f, Time.Delta * 0.1f );
                        Center = oldCenter;
                    }
                    else
                    {
                        Point oldCenter = Center;
                        drawArea.Size = size;
                        Center = oldCenter;
                        scaleDown = false;
                    }
                }
            }
        }

        public void SetIdentifier( int identifier )
        {
        }

        public int GetIdentifier( bool tellIfIdentifierNeeded )
        {
            return -1;
        }

        public XmlNode SaveToXml( XmlNode parentNode, XmlInfo info )
        {
            // Writes nothing and returns null, and LoadFromXml reads nothing, so a button's
            // settings are not saved or restored through XML.
            return null;
        }

        public void LoadFromXml( XmlNode node, XmlInfo info )
        {
        }
    }
}
