using System.Collections.Generic;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using WelveVio.Geometry.Primitives;

namespace WelveVio.Geometry
{
  /// <summary>
  /// Sorts a triangle mesh into nested boxes so ray and box queries test only the triangles in
  /// nodes whose boxes are hit. Results are triangle indices picked by bounding box alone; use
  /// GetTriangle for an exact test.
  /// </summary>
  public class Octree
  {
    private struct TriangleVertexIndices
    {
      public int Index0;
      public int Index1;
      public int Index2;

      public TriangleVertexIndices(int i0, int i1, int i2)
      {
        Index0 = i0;
        Index1 = i1;
        Index2 = i2;
      }
    }

    private class BuildNode
    {
      public int ChildType;
      public BoundingBox Box;
      public List<int> NodeIndices = new List<int>();
      public List<int> TriangleIndices = new List<int>();
    }

    private struct Node
    {
      public int[] NodeIndices;
      public int[] TriangleIndices;
      public BoundingBox Box;
    }



    #region Fields
    private BoundingBox rootNodeBox;

    private Vector[] vertices;
    private TriangleVertexIndices[] triangles;
    private BoundingBox[] triangleBoxes;

    private Node[] nodes;
    private int[] nodeStack;
    #endregion
    #region Properties
    public int NumTriangles
    { get { return triangles.Length; } }

    public BoundingBox BoundingBox
    { get { return rootNodeBox; } }
    #endregion

    public Octree() { }

    #region Public Method
    /// <summary>
    /// Sets the vertices and indices
    /// </summary>
    public void AddTriangles(Vector[] vertices, ushort[] indices)
    {
      // The array is kept by reference, so later edits by the caller change GetTriangle results
      // but not boxes computed by BuildOctree.
      this.vertices = vertices;

      List<TriangleVertexIndices> newTriangles = new List<TriangleVertexIndices>();
      // Indices are read in groups of three; a length that is not a multiple of three throws on
      // the last group.
      for (int i = 0; i < indices.Length; i += 3)
      {
        newTriangles.Add(new TriangleVertexIndices(indices[i], indices[i + 1], indices[i + 2]));
      }

      triangles = newTriangles.ToArray();
    }
    #endregion

    #region Building the Octree


    /// <summary>
    /// Builds the octree.
    /// </summary>
    public void BuildOctree()
    {
      // Starts inverted at infinity so the first triangle's Min and Max replace it; with no
      // triangles the root box stays inverted.
      rootNodeBox = new BoundingBox(
        new Vector(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity),
        new Vector(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity));

      triangleBoxes = new BoundingBox[triangles.Length];
      for (int i = 0; i < triangles.Length; i++)
      {
        triangleBoxes[i].Min = Vector.Min(vertices[triangles[i].Index0], Vector.Min(vertices[triangles[i].Index1], vertices[triangles[i].Index2]));
        triangleBoxes[i].Max = Vector.Max(vertices[triangles[i].Index0], Vector.Max(vertices[triangles[i].Index1], vertices[triangles[i].Index2]));
        rootNodeBox.Min = Vector.Min(rootNodeBox.Min, triangleBoxes[i].Min);
        rootNodeBox.Max = Vector.Max(rootNodeBox.Max, triangleBoxes[i].Max);
      }

      // Node 0 is always the root; nodes are only appended, so stored indices stay valid.
      List<BuildNode> buildNodes = new List<BuildNode>();
      buildNodes.Add(new BuildNode());
      buildNodes[0].Box = rootNodeBox;

      BoundingBox[] childBoxes = new BoundingBox[8];
      for (int i = 0; i < triangles.Length; i++)
      {
        // Each triangle descends from the root on its own.
        int currentNodeID = 0;
        BoundingBox currentBox = rootNodeBox;
        //When the node box gets lower than one
        while (currentBox.Contains(triangleBoxes[i]) == ContainmentType.Contains
          && (currentBox.Max - currentBox.Min).LengthSquared > 1.0f)
        {
          //Determine the child box index the triangle is in
          int childIndex = -1;
          // If the biased boxes overlap enough for two children to contain the triangle, the
          // highest index wins.
          for (int j = 0; j < childBoxes.Length; j++)
          {
            childBoxes[j] = CreateAABox(currentBox, j);
            //Check if the triangle box is fully in the child box
            if (childBoxes[j].Contains(triangleBoxes[i]) == ContainmentType.Contains)
              childIndex = j;
          }

          //If it is not fully in any child box we add it to the bounding box
          if (childIndex == -1)
          {
            // The triangle straddles child boundaries, so it stays at this node.
            break;
          }

          //Look for an existing child node of that child box
          int existingNode = -1;
          // A node has at most eight children, one per ChildType, so a linear search is enough.
          for (int j = 0; j < buildNodes[currentNodeID].NodeIndices.Count; j++)
          {
            if (buildNodes[buildNodes[currentNodeID].NodeIndices[j]].ChildType == childIndex)
            {
              existingNode = j;
              break;
            }
          }

          //Set the current node to an existing node if it is found
          if (existingNode != -1)
          {
            currentNodeID = buildNodes[currentNodeID].NodeIndices[existingNode];
            currentBox = childBoxes[childIndex];
          }
          //If there is no existing node create a new one
          else
          {
            BuildNode parentNode = buildNodes[currentNodeID];

            BuildNode chileNode = new BuildNode();
            chileNode.ChildType = childIndex;
            chileNode.Box = childBoxes[childIndex];
            buildNodes.Add(chileNode);
            currentNodeID = buildNodes.Count - 1;
            currentBox = childBoxes[childIndex];

            // The child is registered with its parent only after it is appended, so currentNodeID
            // is its real index.
            parentNode.NodeIndices.Add(currentNodeID);
          }
        }
        buildNodes[currentNodeID].TriangleIndices.Add(i);
      }

      nodes = new Node[buildNodes.Count];
      // Each node has exactly one parent, so a query queues each node at most once and the node
      // count bounds the buffer.
      nodeStack = new int[buildNodes.Count];
      for (int i = 0; i < nodes.Length; i++)
      {
        nodes[i].NodeIndices = buildNodes[i].NodeIndices.ToArray();
        nodes[i].TriangleIndices = buildNodes[i].TriangleIndices.ToArray();
        nodes[i].Box = buildNodes[i].Box;
      }
    }

    /// <summary>
    /// Create a box for the octree node.
    /// </summary>
    /// <param name="parentBox">Parent octree node box.</param>
    /// <param name="childID">Child octree node this box will contain.</param>
    private BoundingBox CreateAABox(BoundingBox parentBox, int childID)
    {
      //Size of the current bounds
      Vector parentSize = parentBox.Max - parentBox.Min;
      //Size of the child bounds
      Vector childSize = (parentBox.Max - parentBox.Min) * 0.5f;

      //Offset values determines the location of the child bounding box relative to the parent
      Vector offset = new Vector();
      // Offset 1 on an axis selects the upper half: X for ids 0-3, Y for 0, 1, 4, 5, Z for even
      // ids. An unknown id keeps offset zero and gives child 7's box.
      switch (childID)
      {
        case 0:
          offset = new Vector(1, 1, 1);
          break;
        case 1:
          offset = new Vector(1, 1, 0);
          break;
        case 2:
          offset = new Vector(1, 0, 1);
          break;
        case 3:
          offset = new Vector(1, 0, 0);
          break;
        case 4:
          offset = new Vector(0, 1, 1);
          break;
        case 5:
          offset = new Vector(0, 1, 0);
          break;
        case 6:
          offset = new Vector(0, 0, 1);
          break;
        case 7:
          offset = new Vector(0, 0, 0);
          break;
        default:
          Log.Warning("Can't create a child for the octree. ChildID: " + childID, false);
          break;
      }

      //Calculate the bounding values of the box
      BoundingBox box = new BoundingBox();
      // Example: parent (0,0,0)-(4,4,4), childID 2 gives offset (1,0,1), Min (2,0,2), Max (4,2,4).
      box.Min = parentBox.Min + new Vector(offset.X * childSize.X, offset.Y * childSize.Y, offset.Z * childSize.Z);
      box.Max = box.Min + childSize;

      //Make the box slightly bigger so triangles in the edges collide
      float bias = 0.00001f;
      // The bias scales with the child, so a child of size 2 grows by 0.00002 on each side.
      box.Min = box.Min - bias * childSize;
      box.Max = box.Max + bias * childSize;

      return box;
    }
    #endregion

    public Primitives.Triangle GetTriangle(int index)
    {
      Vector v0 = vertices[triangles[index].Index0];
      Vector v1 = vertices[triangles[index].Index1];
      Vector v2 = vertices[triangles[index].Index2];
      return new Primitives.Triangle(v0, v1, v2);
    }

    /// <summary>
    /// Get the indices of the triangles that its bounding box intersect the ray.
    /// </summary>
    public int[] GetTrianglesIntersectRay(Ray ray)
    {
      if (nodes.Length == 0)
        return null;

      // nodeStack is read from the front as a queue, so nodes are visited breadth first. It is a
      // shared field, so one query must finish before another starts on this instance.
      int stackLocation = 0;
      int maximumIndex = 1;
      nodeStack[0] = 0;
      List<int> intersections = new List<int>();

      while (stackLocation < maximumIndex)
      {
        int nodeIndex = nodeStack[stackLocation++];
        // When a node's box misses, its whole subtree is skipped.
        if (Intersection.RayBoxIntersection(ray, nodes[nodeIndex].Box.Min, nodes[nodeIndex].Box.Max))
        {
          for (int i = 0; i < nodes[nodeIndex].TriangleIndices.Length; i++)
            if (Intersection.RayBoxIntersection(ray, triangleBoxes[nodes[nodeIndex].TriangleIndices[i]].Min, triangleBoxes[nodes[nodeIndex].TriangleIndices[i]].Max))
              intersections.Add(nodes[nodeIndex].TriangleIndices[i]);

          //Add all children of the node to the list of nodes to check
          for (int i = 0, iEnd = nodes[nodeIndex].NodeIndices.Length; i < iEnd; i++)
            nodeStack[maximumIndex++] = nodes[nodeIndex].NodeIndices[i];
        }
      }

      return intersections.ToArray();
    }
    /// <summary>
    /// Get the indices of the triangles that its bounding box intersect the box.
    /// </summary>
    public int[] GetTrianglesIntersectBox(BoundingBox testBox)
    {
      if (nodes.Length == 0)
        return null;

      int stackLocation = 0;
      int maximumIndex = 1;
      nodeStack[0] = 0;
      List<int> intersections = new List<int>();

      while (stackLocation < maximumIndex)
      {
        int nodeIndex = nodeStack[stackLocation++];
        // Any overlap, including containment either way, counts as a hit.
        if (nodes[nodeIndex].Box.Contains(testBox) != ContainmentType.Disjoint)
        {
          for (int i = 0; i < nodes[nodeIndex].TriangleIndices.Length; i++)
            if (triangleBoxes[nodes[nodeIndex].TriangleIndices[i]].Contains(testBox) != ContainmentType.Disjoint)
              intersections.Add(nodes[nodeIndex].TriangleIndices[i]);

          //Add all children of the node to the list of nodes to check
          for (int i = 0, iEnd = nodes[nodeIndex].NodeIndices.Length; i < iEnd; i++)
            nodeStack[maximumIndex++] = nodes[nodeIndex].NodeIndices[i];
        }
      }
      return intersections.ToArray();
    }

    internal void Draw()
    {
      for (int i = 0; i < nodes.Length; i++)
      {
        // Outlines every node box, including empty intermediate nodes.
        Box.DrawOutline(nodes[i].Box.Min, nodes[i].Box.Max, Color.Blue);
      }
    }
  }
}
