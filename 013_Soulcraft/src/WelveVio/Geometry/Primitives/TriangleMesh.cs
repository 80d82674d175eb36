/*
 * Static collision mesh: vertices are shifted into world space by the mesh's Position and passed
 * with the index list to an Octree, which is built at once. NumTriangles, the bounding box and
 * drawing all read that tree, so they depend on a CreateMesh call first.
 */
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Rendering.Models;

namespace WelveVio.Geometry.Primitives
{
  public class TriangleMesh : Primitive
  {
    #region Fields
    private Octree octree;
    #endregion

    #region Properties
    public int NumTriangles
    { get { return octree.NumTriangles; } }

    public Octree Octree
    { get { return octree; } }
    #endregion


    public TriangleMesh(Vector position) : base(PrimitiveType.TriangleMesh)
    {
      this.octree = new Octree();
      this.Position = position;
      this.LastPosition = position;
    }

    #region Public Methods
    /// <summary>
    /// Create a triangle mesh from a BralaVan.Model.Mesh object, usually imported from a file.
    /// </summary>
    public void CreateMesh(Mesh deltaMesh)
    {
      List<Vector> vertices = new List<Vector>();
      // Only the used vertex count is read, and each position gets both the mesh's PositionOffset
      // and this primitive's Position added.
      for (int i = 0; i < deltaMesh.Geometry.Data.NumberOfUsedVertices; i++)
      {
        Vector position = deltaMesh.Geometry.Data.GetPosition(i);
        position = position + deltaMesh.PositionOffset + this.Position;
        vertices.Add(position);
      }
      // Indices are read three at a time as triangles; BuildOctree must come after AddTriangles
      // because it reads the stored triangles.
      octree.AddTriangles(vertices.ToArray(), deltaMesh.Geometry.Data.Indices);
      octree.BuildOctree();
    }
    public void CreateMesh(Vector[] vertices, ushort[] indices)
    {
      for (int i = 0; i < vertices.Length; i++)
      {
        // Offsets the caller's array in place, so the passed vertices change as well.
        vertices[i] = vertices[i] + this.Position;
      }
      octree.AddTriangles(vertices, indices);
      octree.BuildOctree();
    }

    /// <summary>
    /// This is the box computed over all triangles during BuildOctree.
    /// </summary>
    public override BoundingBox GetBoundingBox()
    { return octree.BoundingBox; }
    #endregion

    public override void Draw(Color color)
    {
      // Each triangle is rebuilt from the octree's stored vertices as a new Triangle before it is
      // drawn.
      for (int i = 0; i < octree.NumTriangles; i++)
      {
        octree.GetTriangle(i).Draw(color);
      }
    }
  }
}
