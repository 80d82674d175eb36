/*
 * Represents a mesh as geometry, material, a position offset and optional animation, loaded from a
 * versioned binary stream. Load first checks a static name-keyed cache: a mesh already loaded
 * under the same name shares that instance's geometry, material, offset and animation instead of
 * reading the stream. Meshes built from a raw stream all carry the same placeholder name and skip
 * the cache. Save writes only the version 4 layout.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace Delta.ContentSystem.Graphics
{
    [Android.Runtime.Preserve( AllMembers = true )]
    public class MeshData : BinaryContent
    {
        #region Static Members

        /// <summary>
        /// Static and only ever added to in this class; entries are the instances whose Load first
        /// used that name.
        /// </summary>
        private static readonly Dictionary<string, MeshData> CachedMeshes = new();

        #endregion

        private const int VersionNumber = 4;

        /// <summary>
        /// Every mesh built from the stream constructor gets this name, so caching under it would
        /// make them all reuse the first one; Load therefore excludes it.
        /// </summary>
        private const string LevelMeshName = "<LevelMesh>";

        public Vector PositionOffset;
        public AnimationData Animation;

        public GeometryData Geometry {
            get;
            private set;
        }

        public MaterialData Material {
            get;
            set;
        }

        /// <summary>
        /// Reads Geometry, so it needs Geometry set by a constructor or a successful Load.
        /// </summary>
        public bool IsAnimated => Geometry.Bones.Length != 0;

        public MeshData( string meshContentName ) : base( meshContentName, ContentType.Mesh, true )
        {
        }

        public MeshData( string setModelName, GeometryData setGeometry, MaterialData setMaterial ) : this( setModelName, setGeometry, setMaterial, Vector.Zero )
        {
        }

        public MeshData( string setModelName, GeometryData setGeometry, MaterialData setMaterial, Vector setPositionOffset, AnimationData setAnimation = null ) : base( setModelName, ContentType.Mesh, true )
        {
            if ( setGeometry == null || setMaterial == null ) {
                throw new NullReferenceException( "To create a 'MeshData' you have to provide a valid geometry and a valid material!" );
            }

            Geometry = setGeometry;
            Material = setMaterial;
            PositionOffset = setPositionOffset;
            Animation = setAnimation;
        }

        internal MeshData( Stream stream ) : base( LevelMeshName, ContentType.Mesh, true )
        {
            Load( stream );
        }

        public void Save( BinaryWriter writer )
        {
            writer.Write( VersionNumber );
            Geometry.Save( writer );
            Material.Save( writer );
            PositionOffset.Save( writer );
        }

        public override void Load( Stream stream )
        {
            // Check if we got this mesh already and can skip loading! [Cached]
            if ( Name != LevelMeshName && CachedMeshes.TryGetValue( Name, out MeshData data ) ) {
                Geometry = data.Geometry;
                PositionOffset = data.PositionOffset;
                Material = data.Material;
                Animation = data.Animation;
                return;
            }

            // Registered before the stream is read; a later mesh with this name copies whatever
            // fields this instance has at that moment, and a cache hit returns above, so Add never
            // sees an existing name.
            if ( Name != LevelMeshName ) {
                CachedMeshes.Add( Name, this );
            }

            BinaryReader reader = new( stream );

            var version = reader.ReadInt32();

            // Layouts: 1 is geometry and material; 2 adds an animation block; 3 puts the position
            // offset before the animation; 4 has the offset and no animation, matching Save.
            switch ( version ) {
                case 1:
                    LoadGeometryAndMaterialData( reader );
                    break;

                case 2:
                    LoadGeometryAndMaterialData( reader );
                    LoadAnimation( reader );
                    break;

                case 3:
                    LoadGeometryAndMaterialData( reader );
                    PositionOffset.Load( reader );
                    LoadAnimation( reader );
                    break;

                case 4:
                    LoadGeometryAndMaterialData( reader );
                    PositionOffset.Load( reader );
                    break;

                default:
                    // On an unknown version nothing more is read, leaving Geometry and Material
                    // unset.
                    Content.WarnInvalidVersion( GetType().Name + ": " + Name, VersionNumber, version );
                    return;
            }
        }

        private void LoadGeometryAndMaterialData( BinaryReader reader )
        {
            Geometry = new GeometryData( reader );
            Material = new MaterialData( reader );
        }

        private void LoadAnimation( BinaryReader reader )
        {
            // A leading bool says whether an animation record follows; false gives a null
            // Animation.
            bool hasAnimationData = reader.ReadBoolean();
            Animation = hasAnimationData ? new AnimationData( reader ) : null;
        }
    }
}
