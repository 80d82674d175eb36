/*
 * Describes a shader: its feature flags, vertex format, feature objects with their parameters, and
 * either precompiled vertex and pixel bytecode plus a variable layout or raw shader source. Game
 * code asks for a shader by flags, which picks a matching content entry or a flag-0 fallback and
 * loads it; content tools instead build one by adding features. Add and Remove keep Flags in step
 * with the features they handle. Save and Load share one binary layout in which each feature is
 * tagged by its flag, and after loading all feature parameters are merged into one lookup.
 */
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.ContentSystem.Graphics.Vertices;
using System;
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics
{
    [Android.Runtime.Preserve( AllMembers = true )]
    public class ShaderData : BinaryContent
    {
        private const int VersionNumber = 2;

        public byte[] VertexByteCode; // A vertexShader is a binary, machine-specific code
        public byte[] PixelByteCode; // A pixelShader is a binary, machine-specific code
        public int DataStreamSize;

        public string ShaderName = ""; // Name surplus description of this shader!
        public string ShaderCode = "";
        /// <summary>
        /// Keyed by variable name and filled only for precompiled shaders; a repeated name makes
        /// Dictionary.Add throw, which Load's catch turns into the fallback state.
        /// </summary>
        public Dictionary<string, ShaderVariable> ShaderVariables = new Dictionary<string, ShaderVariable>();

        public ShaderFeatureFlags Flags;
        public VertexFormat VertexFormat;

        /// <summary>
        /// Either the raw shader code is stored (fallback when another graphic API is missing)
        ///  or the precompiled shader (which is device optimized)
        /// </summary>
        public bool IsPrecompiledShader {
            get; set;
        }

        /// <summary>
        /// True when the NoTexturing bit is absent: OR-ing in a bit that is already set leaves
        /// Flags unchanged. The other four checks use == and are true when their bit is present.
        /// </summary>
        public bool UsesTexturing => (Flags | ShaderFeatureFlags.NoTexturing) != Flags;

        public bool UsesVertexColoring => (Flags | ShaderFeatureFlags.ColoredVertices) == Flags;

        public bool UseSkinning => (Flags | ShaderFeatureFlags.UseSkinning) == Flags;

        public bool UseAlphaTest => (Flags | ShaderFeatureFlags.AlphaTest) == Flags;

        public bool UseLightMap => (Flags | ShaderFeatureFlags.LightMap) == Flags;

        private List<IShaderFeature> features = new List<IShaderFeature>();
        /// <summary>
        /// Parameter name to value, merged from all features by UpdateCachedParameters after a
        /// successful Load.
        /// </summary>
        private Dictionary<string, object> cachedParameters = new Dictionary<string, object>();

        public class ShaderVariable
        {
            public string Name;
            public int Type;
            public int StartOffset;
        }

        private ShaderData() : base( "", ContentType.Shader, true )
        {
        }

        /// <summary>
        /// Contructs from Content Tool being used if called in GenerateContentData
        /// </summary>
        public ShaderData( string contentName) : base( contentName, ContentType.Shader, true )
        {
        }

        /// <summary>
        /// Contructs from Game class, usages is to request a shader for rendering
        /// </summary>
        public ShaderData( ShaderFeatureFlags shaderFlags ) : base( "", ContentType.Shader, true )
        {
            // Scans all shader content entries: an exact flag match wins and stops the scan, while
            // each flag-0 entry seen along the way replaces the fallback, so the last such entry
            // before a match or the end is kept.
            var foundShader = false;
            ContentData fallbackShader = null;

            List<ContentData> shaders = ContentManager.GetAllContentDatasForAType( ContentType.Shader );
            foreach ( ContentData shader in shaders ) {
                if ( shader.ShaderFlags == (int)shaderFlags ) {
                    data = shader;
                    foundShader = true;
                    break;
                }

                if ( shader.ShaderFlags == 0 ) {
                    fallbackShader = shader;
                }
            }

            // Example: asking for flags that no entry has, with two flag-0 entries present, logs a
            // warning and uses the second of them; with no flag-0 entry the constructor throws.
            if ( !foundShader ) {
                if ( fallbackShader != null ) {
                    Log.Warning( "Unable to find shader with flags '" + shaderFlags.ToString() + "'. Using fallback shader with '" + ( (ShaderFeatureFlags)fallbackShader.ShaderFlags ).ToString() + "' shader flag instead." );
                    data = fallbackShader;
                } else {
                    throw new NotSupportedException( "Unable to load shader or fallback, no valid shader content was found to use!" );
                }
            }

            // Runs only after data holds the chosen entry.
            Load();
        }

        /// <summary>
        /// Overload for creating shader features pre-fragmented shader source (used by content tools!)
        /// </summary>
        public ShaderData( ShaderFeatureFlags shaderFlags, bool onlyForGeneration ) : base( "", ContentType.Shader, false)
        {
            // Only sets Flags; the feature list starts empty.
            Flags = shaderFlags;
        }

        #region Manipulating Feature List

        /// <summary>
        /// Add a new feature to this shader!
        /// </summary>
        public void Add( IShaderFeature newShaderFeature )
        {
            // A second feature with the same flag is refused with a warning and Flags stays as is,
            // so each flag is held by at most one added feature, which the XOR in Remove relies
            // on.
            foreach ( var feature in features ) {
                if ( feature.ShaderFeature == newShaderFeature.ShaderFeature ) {
                    Log.Warning( "The shader feature you like to add already exist." );
                    return;
                }
            }

            features.Add( newShaderFeature );
            Flags |= newShaderFeature.ShaderFeature;
        }

        /// <summary>
        /// Remove a feature from the current shader
        /// </summary>
        public bool Remove( IShaderFeature featureToRemove)
        {
            // Membership uses the list's equality check, not the feature flag.
            if ( !features.Contains( featureToRemove ) ) {
                Log.Warning( "The shader feature you like to remove does not exist." );
                return false;
            }

            // XOR clears this feature's bit, which is set for features added through Add.
            Flags ^= featureToRemove.ShaderFeature;
            return features.Remove( featureToRemove );
        }

        #endregion

        public void Save( BinaryWriter writer )
        {
            // Layout: version, flags as int, precompiled bool, then either length-prefixed vertex
            // and pixel bytecode, data stream size and the variable table, or the source string;
            // then the vertex format and each feature as a flag int plus its own data.
            writer.Write( VersionNumber );

            writer.Write( (int)Flags );
            writer.Write( IsPrecompiledShader );
            if ( IsPrecompiledShader ) {
                // Both byte arrays must be non-null here; the length prefix lets Load call
                // ReadBytes with the exact count.
                writer.Write( VertexByteCode.Length );
                writer.Write( VertexByteCode );
                writer.Write( PixelByteCode.Length );
                writer.Write( PixelByteCode );

                writer.Write( DataStreamSize );

                writer.Write( ShaderVariables.Count );
                foreach ( var variable in ShaderVariables.Values ) {
                    writer.Write( variable.Name );
                    writer.Write( variable.StartOffset );
                    writer.Write( variable.Type );
                }
            } else {
                writer.Write( ShaderCode );
            }

            VertexFormat.Save( writer );

            // Now save out the shader features to the file
            writer.Write( features.Count );

            foreach ( IShaderFeature shaderFeature in features ) {
                // The flag int comes first so LoadShaderFeature can pick the class before the
                // feature reads its own fields.
                writer.Write( (int)shaderFeature.ShaderFeature );
                shaderFeature.Save( writer );
            }
        }

        public override void Load( Stream stream )
        {
            try {
                BinaryReader reader = new BinaryReader( stream );

                int version = reader.ReadInt32();
                Flags = (ShaderFeatureFlags)reader.ReadInt32();

                // Version 1 records have no precompiled bool and always carry source code.
                if ( version >= 2 ) {
                    IsPrecompiledShader = reader.ReadBoolean();
                    if ( IsPrecompiledShader ) {
                        int count = reader.ReadInt32();
                        // ReadBytes returns fewer bytes at the end of the stream instead of
                        // throwing, so a truncated file shows up as a short array.
                        VertexByteCode = reader.ReadBytes( count );

                        count = reader.ReadInt32();
                        PixelByteCode = reader.ReadBytes( count );

                        DataStreamSize = reader.ReadInt32();

                        count = reader.ReadInt32();
                        ShaderVariables.Clear();
                        for ( int i = 0; i < count; i++ ) {
                            ShaderVariable variable = new ShaderVariable {
                                Name = reader.ReadString(),
                                StartOffset = reader.ReadInt32(),
                                Type = reader.ReadInt32()
                            };
                            ShaderVariables.Add( variable.Name, variable );
                        }
                    } else {
                        ShaderCode = reader.ReadString();
                    }
                } else {
                    IsPrecompiledShader = false;
                    ShaderCode = reader.ReadString();
                }

                VertexFormat = new VertexFormat( reader );

                int featureCount = reader.ReadInt32();

                // Features are cleared so that reloading does not append to an earlier list.
                // ShaderVariables is cleared the same way before its entries are read.
                features.Clear();

                for ( int i = 0; i < featureCount; i++ ) {
                    features.Add( LoadShaderFeature( reader ) );
                }

                // Missing bytecode or source only logs a warning, and only when the content
                // manager is not set to ignore empty content; loading carries on either way.
                if ( IsPrecompiledShader ) {
                    if ( ( VertexByteCode == null || VertexByteCode.Length == 0 || PixelByteCode == null || PixelByteCode.Length == 0 ) && !ContentManager.IgnoreNoContentForContentServer ) {
                        Log.Warning( "ShaderCode was not in the content file, make sure you use a generated content file for your platform!" );
                    }
                } else if ( string.IsNullOrEmpty( ShaderCode ) && !ContentManager.IgnoreNoContentForContentServer ) {
                    Log.Warning( "ShaderCode was not in the content file, make sure you use a generated content file for your platform!" );
                }

                // Runs only if every read above succeeded; a failure jumps to the catch and leaves
                // the parameter cache from any earlier load.
                UpdateCachedParameters();

            } catch ( Exception e ) {
                Log.Warning( "Failed to load shader " + Name + ", check if the content file works: " + e );
                // Any read failure, including an unsupported feature flag or a repeated variable
                // name, falls back to Basic flags and the Position2DTextured format; bytecode,
                // code and features read before the failure stay as they are.
                Flags = ShaderFeatureFlags.Basic;
                VertexFormat = VertexFormat.Position2DTextured;
            }
        }

        private IShaderFeature LoadShaderFeature( BinaryReader reader )
        {
            var shaderFeatureFlag = (ShaderFeatureFlags)reader.ReadInt32();

            // Only the single-flag values listed here are recognised; a combined or unknown value
            // throws, and Load's catch turns that into the fallback state.
            switch ( shaderFeatureFlag ) {
                case ShaderFeatureFlags.AlphaTest:                  return new AlphaTestShaderFeature( reader );
                case ShaderFeatureFlags.AmbientDiffuse:             return new AmbientDiffuseShaderFeature( reader );
                case ShaderFeatureFlags.Basic:                      return new BasicShaderFeature( reader );
                case ShaderFeatureFlags.ColoredVertices:            return new ColoredVerticesShaderFeature( reader );
                case ShaderFeatureFlags.DetailMapping:              return new DetailMappingShaderFeature( reader );
                case ShaderFeatureFlags.DynamicDirectionalLighting: return new DynamicDirectionalLightingShaderFeature( reader );
                case ShaderFeatureFlags.Fresnel:                    return new FresnelShaderFeature( reader );
                case ShaderFeatureFlags.Fog:                        return new FogShaderFeature( reader );
                case ShaderFeatureFlags.LightMap:                   return new LightMapShaderFeature( reader );
                case ShaderFeatureFlags.NormalMap:                  return new NormalMapShaderFeature( reader );

                case ShaderFeatureFlags.EmissiveMap:                return new EmissiveMapShaderFeature( reader );

                case ShaderFeatureFlags.ParallaxMap:                return new ParallaxMapShaderFeature( reader );
                case ShaderFeatureFlags.NoTexturing:                return new NoTexturingShaderFeature( reader );
                case ShaderFeatureFlags.PostScreenHDR:              return new PostScreenHDRShaderFeature( reader );
                case ShaderFeatureFlags.SpecularDiffuse:            return new SpecularDiffuseShaderFeature( reader );
                case ShaderFeatureFlags.SpecularMap:                return new SpecularMapShaderFeature( reader );
                case ShaderFeatureFlags.Specular:                   return new SpecularShaderFeature( reader );
                case ShaderFeatureFlags.UI2D:                       return new UI2DShaderFeature( reader );
                case ShaderFeatureFlags.VertexCompression:          return new VertexCompressionShaderFeature( reader );
                case ShaderFeatureFlags.Water:                      return new WaterShaderFeature( reader );
                case ShaderFeatureFlags.UseSkinning:                return new UseSkinningShaderFeature( reader );

                case ShaderFeatureFlags.GenerateShadowMap:          return new GenerateShadowMapShaderFeature( reader );
                case ShaderFeatureFlags.UseShadowMap:               return new UseShadowMapShaderFeature( reader );

                case ShaderFeatureFlags.PostScreenColorAdjust:      return new PostScreenColorAdjustFeature( reader );
                case ShaderFeatureFlags.PostScreenBlurOrGlow:       return new PostScreenGlowShaderFeature( reader );
                case ShaderFeatureFlags.PostScreenDownsample:       return new PostScreenDownsample( reader );
            }

            throw new NotSupportedException( "Unsupported ShaderFeatureFlag found: " + shaderFeatureFlag.ToString() + ", we got no class for this yet!" );
        }

        /// <summary>
        /// Returns the live list, so changes made through it bypass Add and Remove and do not
        /// update Flags.
        /// </summary>
        public List<IShaderFeature> GetShaderFeatures() => features;

        private void UpdateCachedParameters()
        {
            try {
                // Cleared first so a reload does not mix in old keys. Dictionary.Add throws when
                // two features expose the same parameter name; the catch logs it and keeps the
                // keys added before the clash.
                cachedParameters.Clear();

                foreach ( var shaderFeature in features ) {
                    foreach ( string key in shaderFeature.Parameters.Keys ) {
                        cachedParameters.Add( key, shaderFeature.Parameters[key] );
                    }
                }
            } catch ( Exception e ) {
                Log.Warning( "Broken shader features, probably multiple entries with the same feature. " + StringHelper.WriteArrayData( features ) + ", Exception:  " + e );
            }
        }
    }
}
