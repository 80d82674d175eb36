using Delta.Utilities.Datatypes;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Xml;
using System.ComponentModel;
using System.Globalization;

namespace Soulcraft
{
    /// <summary>
    /// This class contains settings loaded from SoulcraftSettings.Xml
    /// </summary>
    public class SoulcraftSettings
    {
        #region Constants
        private const int XmlVersion = 1;
        private const string SoulcraftSettingsKeyword = "SoulcraftSettings";
        #endregion

        #region Id

        /// <summary>
        /// A fixed -1 with an empty setter means this object carries no identity in the XML id
        /// scheme.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded) { return -1; }
        public void SetIdentifier(int identifier) { }

        #endregion

        #region Instance

        // Singleton
        private static SoulcraftSettings instance;

        /// <summary>
        /// Gets the instance to the singleton object
        /// </summary>
        [Browsable(false)]
        public static SoulcraftSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SoulcraftSettings();

                    // The first access loads the "SoulcraftSettings" content synchronously; later
                    // calls return the cached instance.
                    XmlContent content = new XmlContent(SoulcraftSettingsKeyword);
                    XmlInfo xmlInfo = new XmlInfo(content.XmlData);
                    instance.LoadFromXml(content.XmlData.GetChild(SoulcraftSettingsKeyword), xmlInfo);
                    xmlInfo.LoadSaveFinished();
                }
                return instance;
            }
        }

        #endregion
        #region Properties

        [Browsable(true)]
        [Category("General")]
        [Description("Camera Offset to target. This is modified per level by setting camera rotation")]
        public Vector BaseCameraOffset { get; set; }

        [Browsable(true)]
        [Category("General")]
        [Description("Camera field of view")]
        public float FieldOfView { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new SoulcraftSettings object
        /// </summary>
        private SoulcraftSettings()
        {
        }

        #endregion


        #region Save to / Load from Xml

        #region SaveToXml

        /// <summary>
        /// Saves this object to xml
        /// </summary>
        /// <param name="parentNode">The parent node, where this object will be saved to</param>
        /// <param name="info">The XmlInfo object</param>
        /// <returns>The xml node associated with this instance</returns>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = parentNode.AddChild(SoulcraftSettingsKeyword);
            node.AddAttribute(BaseCameraOffsetProperty, BaseCameraOffset.ToString());
            // Invariant culture keeps the decimal point stable for the parse in LoadFromXml.
            node.AddAttribute(FieldOfViewProperty, FieldOfView.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            return(node);
        }

        #endregion
        #region LoadFromXml

        /// <summary>
        /// Loads the object properties from a save-file node
        /// </summary>
        /// <param name="node">A node associated with this class type</param>
        /// <param name="info">The XmlInfo object</param>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // The offset is required, and its text format must match Vector.ToString as written by
            // SaveToXml.
            BaseCameraOffset = Vector.FromString(node.GetAttribute(BaseCameraOffsetProperty, false));
            // 45 is not applied when parsing fails; FieldOfView keeps its previous value (0 on a
            // new instance).
            float tempFoN = 45;
            if (float.TryParse(node.GetAttribute(FieldOfViewProperty, false), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out tempFoN))
            {
                FieldOfView = tempFoN;
            }
        }

        #endregion

        #region Save / Load Properties
        private const string BaseCameraOffsetProperty = "BaseCameraOffset";
        private const string FieldOfViewProperty = "FieldOfView";
        #endregion

        /// <summary>
        /// Saves these settings to a file.
        /// </summary>
        /// <param name="filepath"></param>
        public void SaveToFile(string filepath)
        {
            // The settings node is written under a "GlobalSettings" root, and the loader looks it
            // up by keyword as a child.
            XmlNode node = new XmlNode("GlobalSettings");
            XmlInfo xmlInfo = new XmlInfo(node, XmlVersion, LoadSaveMode.FullMode);

            SaveToXml(node, xmlInfo);
            xmlInfo.LoadSaveFinished();
            node.Save(filepath);
        }

        #endregion

    }
}
