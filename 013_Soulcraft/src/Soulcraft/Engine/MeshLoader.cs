using System.Collections.Generic;

using Delta.Rendering.Models;

namespace Soulcraft.Engine
{
    public class MeshLoader
    {
        /// <summary>
        /// Pairs a cached mesh with how many callers currently hold it.
        /// </summary>
        private class MeshReference
        {
            public int ReferenceCount;
            public Mesh Mesh;

            public MeshReference(Mesh mesh, int initialReferenceCount)
            {
                Mesh = mesh;
                ReferenceCount = initialReferenceCount;
            }
        }

        /// <summary>
        /// Dictionary of all loaded meshes
        /// </summary>
        private static Dictionary<string, MeshReference> meshMap = new Dictionary<string, MeshReference>();

        /// <summary>
        /// Creates or retreves the already loaded version of the mesh
        /// </summary>
        public static Mesh CreateMesh(string meshName)
        {
            return CreateMesh(meshName, false);
        }

        /// <summary>
        /// Creates or retreves the already loaded version of the mesh
        /// </summary>
        public static Mesh CreateMesh(string meshName, bool preload)
        {
            if (meshMap.TryGetValue(meshName, out MeshReference reference))
            {
                reference.ReferenceCount++;
                return reference.Mesh;
            }

            // A preloaded mesh starts at zero references so it stays cached without being owned;
            // the first real CreateMesh call raises it to one.
            reference = new MeshReference(new Mesh(meshName), preload ? 0 : 1);
            meshMap.Add(meshName, reference);

            return reference.Mesh;
        }

        /// <summary>
        /// Frees resources of a mesh that is now no longer needed
        /// </summary>
        public static void DisposeMesh(string meshName)
        {
            // Unknown names are ignored. The entry is only dropped from the map when the count
            // reaches zero or below; the mesh itself is not disposed here.
            if (meshMap.TryGetValue(meshName, out MeshReference reference))
            {
                reference.ReferenceCount--;
                if (reference.ReferenceCount <= 0)
                    meshMap.Remove(meshName);
            }
        }
    }
}
