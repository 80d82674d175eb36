/*
 * Defines the abstract base for UI widgets. It is a Panel that also implements IUIElement and
 * IXmlSavable. The constructor gives each widget a default area and a black colored background
 * material. Layer and BlendColor are passed on to that material whenever one is present. SaveToXml
 * and LoadFromXml write and read identifier, position, size, layer and visibility layer, but only
 * in instance mode. Derived widgets override these methods and call the base version first, so the
 * base attributes come before their own.
 */
using System.Globalization;
using Soulcraft.Engine;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Rendering;

namespace Soulcraft.UI.Widgets
{

    /// <summary>
    /// Simple widget that support the implemented interface functions
    /// </summary>
    public abstract class BaseWidget : Panel, IUIElement, IXmlSavable
    {

        #region KEYWORD & PROPERTIES

        /// <summary>
        /// Node name passed to info.SaveToXml. The attribute names below are shared by SaveToXml
        /// and LoadFromXml, so renaming one means existing saved data no longer loads that value.
        /// </summary>
        public const string WidgetKeyword = "Widget";
        private const string IdentifierProperty = "Identifier";
        private const string LayerProperty = "Layer";
        private const string VisibilityLayerProperty = "VisibilityLayer";
        private const string PositionProperty = "Position";
        private const string SizeProperty = "Size";

        #endregion KEYWORD & PROPERTIES

        #region MEMBERS

        /// <summary>
        /// Backing field for Layer. It starts at Normal, and the constructor copies it into the
        /// background material's DrawLayer.
        /// </summary>
        private RenderLayer drawLayer = RenderLayer.Normal;
        /// <summary>
        /// Numeric identifier stored by SetIdentifier and returned by GetIdentifier. It is kept
        /// separately from the string Identifier property, which is what gets saved to XML.
        /// </summary>
        private int identifier;

        #endregion MEMBERS
        #region PUBLIC

        public string Identifier { get; set; }

        /// <summary>
        /// Setting the same layer again does nothing. Values above OverlayText throw before
        /// anything changes. Otherwise the new layer is also copied into Design.Background, so the
        /// background draws on the widget's layer.
        /// </summary>
        public virtual RenderLayer Layer
        {
            get
            {
                return drawLayer;
            }
            set
            {
                if (value != drawLayer)
                {
                    if (value > RenderLayer.OverlayText)
                        throw new System.Exception("Highest allowed widget drawlayer is Layer.OverlayText");

                    drawLayer = value;

                    if (Design != null)
                        if (Design.Background != null)
                            Design.Background.DrawLayer = drawLayer;


                }
            }
        }

        public int VisibilityLayer { get; set; }

        public Point Position { get { return LocalPosition; } set { LocalPosition = value; } }
        public Size Size { get { return LocalArea.Size; } set { LocalArea = new Rectangle(LocalArea.Position, value); } }

        /// <summary>
        /// Any state other than Invisible counts as visible. Setting true always sets Enabled,
        /// whatever the earlier state was.
        /// </summary>
        public bool Visible { get { return State != ControlState.Invisible; } set { if (value) State = ControlState.Enabled; else State = ControlState.Invisible; } }

        /// <summary>
        /// Reads and writes pass through to the background material. With no Design or no
        /// background, the getter returns White and the setter does nothing. The setter only
        /// assigns when the color actually differs.
        /// </summary>
        public Color BlendColor
        {
            get
            {
                if (Design != null)
                    if (Design.Background != null)
                        return Design.Background.BlendColor;

                return Color.White;

            }
            set
            {
                if (Design != null)
                    if (Design.Background != null)
                        if (Design.Background.BlendColor != value)
                            Design.Background.BlendColor = value;

            }
        }

        public Point DynamicOffset { get; set; }

        #endregion PUBLIC

        #region BaseWidget()

        /// <summary>
        /// Base constructor of a widget (do not use this) UI, but only needed for derived UIs
        /// </summary>
        public BaseWidget()
        {
            // Defaults: a 0.25 by 0.25 local area and visibility layer 1. The design has a black
            // colored background drawn on the current layer (Normal), with no disabled background
            // and no hover.
            Identifier = "BaseWidget";
            VisibilityLayer = 1;
            DynamicOffset = new Point(0, 0);;
            LocalArea = new Rectangle(0, 0, 0.25f, 0.25f);
            Design = new UIElementDesign() { Background = new Material2DColored(Color.Black) { DrawLayer = drawLayer }, DisabledBackground = null, Hover = null };
        }

        #endregion BaseWidget()

        #region Preload()

        /// <summary>
        /// Preloads the background material by its name, and only when a background exists.
        /// </summary>
        public virtual void Preload()
        {
            if (Design != null)
                if (Design.Background != null)
                {
                    Preloader.PreloadMaterial(Design.Background.Name);
                }
        }

        #endregion Preload()

        #region UpdateLanguage()

        /// <summary>
        /// Forwards the call to direct children that implement IUIElement and skips the others.
        /// Deeper levels are reached only because child widgets forward the call in the same way.
        /// </summary>
        public virtual void UpdateLanguage()
        {
            foreach (BaseUIElement element in Children)
            {
                IUIElement uiElement = element as IUIElement;

                if (uiElement != null)
                    uiElement.UpdateLanguage();

            }
        }

        #endregion UpdateLanguage()

        #region GetPreloadData(PreloadData data)

        public virtual void GetPreloadData(PreloadData data)
        {
        }

        #endregion GetPreloadData(PreloadData data)

        #region SetIdentifier(int identifier)

        public void SetIdentifier(int identifier)
        {
            this.identifier = identifier;
        }

        #endregion SetIdentifier(int identifier)

        #region GetIdentifier(bool tellIfIdentifierNeeded)

        /// <summary>
        /// When asked with true, returns 1 only as a signal that this widget needs an identifier.
        /// Otherwise it returns the value last given to SetIdentifier, which is 0 if none was set.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            //JUST GIVE BACK ANY VALUE UNEUQAL 0 IF FALSE, BECAUSE IF YOU TELL IDENTIFIER IS NEEDED, CALLER JUST WANTS
            //TO KNOW IF THE CALLED INSTANCE NEEDS AN IDENTIFIER
            if (tellIfIdentifierNeeded)
                return 1;

            return identifier;
        }

        #endregion GetIdentifier(bool tellIfIdentifierNeeded)

        #region SaveToXml(XmlNode parentNode, XmlInfo info)

        /// <summary>
        /// The base node is created through info.SaveToXml under WidgetKeyword. In instance mode
        /// the widget's attributes are added to it, and the node is returned so overrides can
        /// append their own attributes.
        /// </summary>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            //CALL BASE SKIN ITEM SAVE VALUES
            XmlNode node = info.SaveToXml<BaseWidget>(parentNode, WidgetKeyword, this);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(IdentifierProperty, Identifier);

                node.AddAttribute(PositionProperty, Position.ToString());
                node.AddAttribute(SizeProperty, Size.ToString());

                // Layer and VisibilityLayer are written as integers with the invariant culture,
                // matching the invariant parsing in LoadFromXml.
                node.AddAttribute(LayerProperty, ((int)Layer).ToString(CultureInfo.InvariantCulture.NumberFormat));

                node.AddAttribute(VisibilityLayerProperty, VisibilityLayer.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return node;
        }

        #endregion SaveToXml(XmlNode parentNode, XmlInfo info)
        #region LoadFromXml(XmlNode node, XmlInfo info)

        /// <summary>
        /// Reads the attributes written by SaveToXml, and only in instance mode. Layer goes through
        /// its setter, so a stored value above OverlayText throws. When the version check fails,
        /// VisibilityLayer keeps its current value, which is 1 on a freshly constructed widget.
        /// </summary>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                //READ MEMBER FROM XML FILE
                Identifier = node.GetAttribute(IdentifierProperty, false);

                Position = Point.FromString(node.GetAttribute(PositionProperty, false));

                Size = Size.FromString(node.GetAttribute(SizeProperty, false));

                Layer = (RenderLayer)int.Parse(node.GetAttribute(LayerProperty, false), CultureInfo.InvariantCulture.NumberFormat);

                //AS OF VERSION 5 ON, VISIBILITYLAYER IS SAVED TO XML
                if (info.CheckVersion(5))
                    VisibilityLayer = int.Parse(node.GetAttribute(VisibilityLayerProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion LoadFromXml(XmlNode node, XmlInfo info)

        /// <summary>
        /// Explicit interface member that returns the DrawingArea inherited from the base control.
        /// </summary>
        Rectangle IUIElement.DrawingArea
        {
            get { return DrawingArea; }
        }
    }

}
