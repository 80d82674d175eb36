#region Using directives

using System.IO;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

#endregion

namespace Delta.Scenes.BaseUI
{
    /// <summary>
    ///   Defines how a user interface element looks: the materials drawn for its states.
    /// </summary>
    public class UIElementDesign : ISaveByteData
    {
        #region Fields

        /// <summary>
        ///   Version number of the saved design data.
        /// </summary>
        private const int VersionNumber = 1;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   Gets or sets the material drawn for an enabled element.
        /// </summary>
        public Material2DColored Background { get; set; }

        /// <summary>
        ///   Gets or sets the material drawn for a disabled element.
        /// </summary>
        public Material2DColored DisabledBackground { get; set; }

        /// <summary>
        ///   Gets or sets the material drawn while the element is hovered.
        /// </summary>
        public Material2DColored Hover { get; set; }

        /// <summary>
        ///   Gets the size of the design, taken from its background material.
        /// </summary>
        public Size Size
        {
            get { return Background != null ? Background.Size : Size.Zero; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///   Draws the material that belongs to the element's state.
        /// </summary>
        protected internal virtual void DrawControl(BaseUIElement control)
        {
            Material2DColored material;
            switch (control.State)
            {
                case ControlState.Disabled:
                    material = DisabledBackground != null ? DisabledBackground : Background;
                    break;
                case ControlState.Hovered:
                    material = Hover != null && control.IsActive ? Hover : Background;
                    break;
                default:
                    material = Background;
                    break;
            }

            if (material != null)
            {
                DrawDesign(control, material);
            }
        }

        /// <summary>
        ///   Draws the material over the element's drawing area.
        /// </summary>
        protected void DrawDesign(BaseUIElement control, Material2DColored material)
        {
            material.Draw(control.DrawingArea, control.Rotation);
        }

        /// <summary>
        ///   Saves the design.
        /// </summary>
        public byte[] Save()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                SaveData(writer);
                return stream.ToArray();
            }
        }

        /// <summary>
        ///   Loads a design saved with Save.
        /// </summary>
        public void Load(byte[] savedData)
        {
            using (MemoryStream stream = new MemoryStream(savedData))
            {
                LoadData(new BinaryReader(stream));
            }
        }

        /// <summary>
        ///   Writes the materials; derived designs append their own data after it.
        /// </summary>
        protected virtual void SaveData(BinaryWriter dataWriter)
        {
            dataWriter.Write(VersionNumber);
            SaveOptionalMaterial(dataWriter, Background);
            SaveOptionalMaterial(dataWriter, DisabledBackground);
            SaveOptionalMaterial(dataWriter, Hover);
        }

        /// <summary>
        ///   Reads the data SaveData wrote.
        /// </summary>
        protected virtual void LoadData(BinaryReader dataReader)
        {
            int versionNumber = dataReader.ReadInt32();
            switch (versionNumber)
            {
                case VersionNumber:
                    Background = LoadOptionalMaterial(dataReader);
                    DisabledBackground = LoadOptionalMaterial(dataReader);
                    Hover = LoadOptionalMaterial(dataReader);
                    break;
                default:
                    Log.WarnInvalidVersion(GetType().Name, versionNumber, VersionNumber);
                    break;
            }
        }

        /// <summary>
        ///   Writes a material as its name, draw layer and blend color.
        /// </summary>
        public static void SaveMaterial(BinaryWriter dataWriter, Material2DColored material)
        {
            dataWriter.Write(material.Name);
            dataWriter.Write((int)material.DrawLayer);
            material.BlendColor.Save(dataWriter);
        }

        /// <summary>
        ///   Reads a material written by SaveMaterial.
        /// </summary>
        public static Material2DColored LoadMaterial(BinaryReader dataReader)
        {
            string name = dataReader.ReadString();
            var drawLayer = (RenderLayer)dataReader.ReadInt32();
            var blendColor = new Color(dataReader);
            return new Material2DColored(name)
            {
                DrawLayer = drawLayer,
                BlendColor = blendColor
            };
        }

        private static void SaveOptionalMaterial(BinaryWriter dataWriter, Material2DColored material)
        {
            dataWriter.Write(material != null);
            if (material != null)
            {
                SaveMaterial(dataWriter, material);
            }
        }

        private static Material2DColored LoadOptionalMaterial(BinaryReader dataReader)
        {
            return dataReader.ReadBoolean() ? LoadMaterial(dataReader) : null;
        }

        #endregion Methods
    }
}
