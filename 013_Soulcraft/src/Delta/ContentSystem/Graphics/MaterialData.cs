/*
 * Holds a material's shader name, texture map names, lighting colors and specular and Fresnel
 * powers, and writes them to and reads them from a versioned binary record. Save writes a fixed
 * field order that Load reads back in the same order, so the two methods must change together. The
 * reader constructor lets a mesh loader build its material straight from a mesh stream, right
 * after the geometry. Load also accepts shorter records: version 1 lacks the emissive name, and a
 * record that ends before the last two strings leaves them empty.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using System.IO;

namespace Delta.ContentSystem.Graphics
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MaterialData : ISaveBinary
    {
        #region Default Material LightData

        /// <summary>
        /// Specify a low ambient color.
        /// </summary>
        public static readonly Color DefaultAmbientColor = new Color( 0.15f, 0.15f, 0.15f );

        /// <summary>
        /// Specify a high diffuse color.
        /// </summary>
        public static readonly Color DefaultDiffuseColor = new Color( 0.9f, 0.9f, 0.9f );

        public static readonly Color DefaultSpecularColor = Color.White;

        #endregion

        #region Shader Data

        /// <summary>
        /// Written first by Save; Load compares the stored value against 2 to decide whether an
        /// emissive name follows.
        /// </summary>
        private const int VersionNumber = 2;
        public string ShaderName = ""; // ID of a shader in ShaderManager

        public string DiffuseMapName = ""; // The pattern map
        public string NormalMapName = ""; // Normal map [preferred]
        public string SpecularMapName = ""; // Specular map [optional]
        public string HeightMapName = ""; // Height map [optional]
        public string DetailMapName = ""; // Detail map [optional]
        public string ReflectionCubeMapName = ""; // Reflection cube map [optional]
        public string LightMapName = "";
        public string ShaderLutTexture = "";
        /// <summary>
        /// ShadowMapTexture, ColorCorrectionLutTextureName and WaterColor are neither written by
        /// Save nor read by Load, so after loading they keep the values this instance already had.
        /// </summary>
        public string ShadowMapTexture = "";

        public string EmissiveMapName = "";

        public string ColorCorrectionLutTextureName = "";

        public Color Ambient = DefaultAmbientColor; // The ambient color
        public Color Diffuse = DefaultDiffuseColor; // The diffuse color
        
        #region Specular

        /// <summary>
        /// For SpecularShaderFeature, SpecularMapShaderFeature and FresnelShaderFeature
        /// </summary>
        public float SpecularPower = DefaultSpecularPower;

        /// <summary> For FresnelShaderFeature </summary>
        public float FresnelPower = DefaultFresnelPower;

        public Color WaterColor = Color.White;

        public const float DefaultSpecularPower = 10f;

        /// <summary> For FresnelShaderFeature </summary>
        public const float DefaultFresnelPower = 4f;

        /// <summary> For FresnelShaderFeature </summary>
        public const float DefaultFresnelFactor = 2f;

        #endregion

        #endregion

        public MaterialData()
        {
        }

        /// <summary>
        /// Only the seven given names are set; height, detail and reflection cube names stay empty,
        /// and colors and powers keep their defaults.
        /// </summary>
        public MaterialData( string setShaderName, string setDiffuseMapName, string setNormalMapName, string setSpecularMapName, string setLightMapName, string setShaderLutTexture, string emissiveMapName )
        {
            ShaderName = setShaderName;
            DiffuseMapName = setDiffuseMapName;
            NormalMapName = setNormalMapName;
            SpecularMapName = setSpecularMapName;
            LightMapName = setLightMapName;
            ShaderLutTexture = setShaderLutTexture;
            EmissiveMapName = emissiveMapName;
        }

        /// <summary>
        /// Reads the whole record during construction and leaves the reader just after the
        /// material, so the caller can keep reading from there.
        /// </summary>
        internal MaterialData( BinaryReader reader )
        {
            Load( reader );
        }

        public void Save( BinaryWriter writer )
        {
            // BinaryWriter.Write(string) rejects null, so each written name is replaced by an
            // empty string first; this changes the fields on this instance too.
            ShaderName ??= "";
            DiffuseMapName ??= "";
            NormalMapName ??= "";
            ReflectionCubeMapName ??= "";
            EmissiveMapName ??= "";
            DetailMapName ??= "";
            LightMapName ??= "";
            SpecularMapName ??= "";
            ShaderLutTexture ??= "";
            HeightMapName ??= "";

            // Order is version, eight names, two colors, two powers, then the LUT and height
            // names; Load reads exactly this sequence, so reordering here alone breaks every saved
            // file.
            writer.Write( VersionNumber );
            writer.Write( ShaderName );
            writer.Write( DiffuseMapName );
            writer.Write( DetailMapName );
            writer.Write( NormalMapName );
            writer.Write( LightMapName );
            writer.Write( SpecularMapName );
            writer.Write( ReflectionCubeMapName );
            writer.Write( EmissiveMapName );
            Ambient.Save( writer );
            Diffuse.Save( writer );
            writer.Write( SpecularPower );
            writer.Write( FresnelPower );
            writer.Write( ShaderLutTexture );
            writer.Write( HeightMapName );
        }

        public void Load( BinaryReader reader )
        {
            var version = reader.ReadInt32();
            ShaderName = reader.ReadString();
            DiffuseMapName = reader.ReadString();
            DetailMapName = reader.ReadString();
            NormalMapName = reader.ReadString();
            LightMapName = reader.ReadString();
            SpecularMapName = reader.ReadString();
            ReflectionCubeMapName = reader.ReadString();

            // Version 1 records have no emissive name; EmissiveMapName then keeps its current
            // value, empty on a fresh instance.
            if (version >= 2) {
                EmissiveMapName = reader.ReadString();
            }

            Ambient.Load( reader );
            Diffuse.Load( reader );

            SpecularPower = reader.ReadSingle();
            FresnelPower = reader.ReadSingle();

            // Reset first so that if the stream ends here, both stay empty rather than keeping
            // earlier values.
            ShaderLutTexture = "";
            HeightMapName = "";

            // Any exception, such as reading past the end of the stream, is swallowed; if the LUT
            // name is read but the height name is not, only the height name stays empty.
            try {
                ShaderLutTexture = reader.ReadString();
                HeightMapName = reader.ReadString();

            } catch {
            }
        }


        public override string ToString()
        {
            return "MaterialData: DiffuseMapName=" + DiffuseMapName + ", NormalMapName=" + NormalMapName + ", SpecularMapName=" + SpecularMapName + ", LightMapName=" + LightMapName;
        }
    }
}
