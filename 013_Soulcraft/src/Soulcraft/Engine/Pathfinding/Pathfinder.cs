namespace Soulcraft.Engine.Pathfinding;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Physic;
using Soulcraft.Physic;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

/// <summary>
/// A robust pathfinder which can dynamically generate PathNodes and has the ability to ray cast nodes as well.
/// Can also save and load everything to/from an XML document.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class Pathfinder : IXmlSavable
{
    /// <summary>
    /// Event which must be invoked when this Pathfinder requires a recreation.
    /// </summary>
    public NeedsRecreationEventHandler NeedsRecreationEvent;
    /// <summary>
    /// A node must be at this distance to get considered as reached.
    /// </summary>
    public const float NodeReachedDistance = 2;
    /// <summary>
    /// Segmentation factor by which to multiply the node distance to obtain the segment size.
    /// </summary>
    private const float SegmentationFactor = 2f;
    /// <summary>
    /// Maximum angle by which to create a node. Float is measured in Degrees.
    /// </summary>
    public const float MaxTriangleAngle = 45;

    /// <summary>
    /// Keyword to identify custom Pathfinder nodes.
    /// </summary>
    public const string PathfinderKeyword = "Pathfinder";
    /// <summary>
    /// Keyword to identify the list of path nodes.
    /// </summary>
    private const string PathNodesKeyword = "PathNodes";
    /// <summary>
    /// Attribute for the maximum distance between two generated path nodes.
    /// </summary>
    private const string PathNodeDistanceAttribute = "PathNodeDistance";
    /// <summary>
    /// Attribute for the negative node generation offset.
    /// </summary>
    private const string PathNodeOffsetAttribute = "PathNodeOffset";

    /// <summary>
    /// Maximum distance to generate path nodes with.
    /// </summary>
    private float distanceBetweenPathNodes;
    /// <summary>
    /// Negative offset of the generated path nodes.
    /// </summary>
    private Vector pathNodeOffset;
    /// <summary>
    /// All path nodes.
    /// </summary>
    private Segmented2DList<PathNode> nodes;
    /// <summary>
    /// Shortest found path between a start point and an end point.
    /// </summary>
    private Dictionary<KeyValuePair<Vector, Vector>, PathNode[]> cashedPaths;

    #region Properties

    /// <summary>
    /// The distance between every created PathNode.
    /// Can be changed after a call to GenerateNodesFromTriangleMesh (and only needs a call to ProcessNodes after).
    /// When this value is changed after a call to ProcessNodes it needs a call to GenerateNodesFromTriangleMesh and then ProcessNodes.
    /// </summary>
    [Browsable(true)]
    [Category("General")]
    [Description("Distance between generated PathNodes")]
    public float DistanceBetweenPathNodes
    {
        get
        {
            return this.distanceBetweenPathNodes;
        }
        set
        {
            if (this.distanceBetweenPathNodes != value)
            {
                this.distanceBetweenPathNodes = value;
                if (this.NeedsRecreationEvent != null)
                {
                    this.NeedsRecreationEvent.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// A negative offset to the GenerateNodesFromTriangleMesh starting point.
    /// Can be used to ensure the whole ground mesh is covered with PathNodes if the mesh triangles are a little inaccrurate.
    /// </summary>
    [Browsable(true)]
    [Category("General")]
    [Description("Offset for PathNode generation. Use only negative offsets!")]
    public Vector PathNodeOffset
    {
        get
        {
            return this.pathNodeOffset;
        }
        set
        {
            if (this.pathNodeOffset != value)
            {
                this.pathNodeOffset = value;
                if (this.NeedsRecreationEvent != null)
                {
                    this.NeedsRecreationEvent.Invoke();
                }
            }
        }
    }

    #endregion Properties

    #region Constructors

    /// <summary>
    /// Default constructor. Sets the path node distance to 3.
    /// </summary>
    public Pathfinder()
        : this(3)
    {
    }

    /// <summary>
    /// Default constructor. Sets the path node distance to parameter.
    /// </summary>
    public Pathfinder(float distanceBetweenPathNodes)
    {
        this.DistanceBetweenPathNodes = distanceBetweenPathNodes;
        // Segments are twice the node spacing, so the default spacing of 3 gives 6-unit segments.
        // NeedsRecreationEvent is still unset here, so the setter above only stores the value.
        this.nodes = new Segmented2DList<PathNode>(distanceBetweenPathNodes * SegmentationFactor);
        this.cashedPaths = new Dictionary<KeyValuePair<Vector, Vector>, PathNode[]>();
    }

    #endregion Constructors

    #region Setup stuff

    #region Node adding

    /// <summary>
    /// Adds a single PathNode to this Pathfinder.
    /// </summary>
    public void AddNode(PathNode node)
    {
        this.nodes.Add(node);
    }

    /// <summary>
    /// Adds the given PathNodes to this Pathfinder.
    /// </summary>
    public void AddNode(PathNode[] addedNodes)
    {
        int count = addedNodes.Length;
        for (int i = 0; i < count; i++)
        {
            this.nodes.Add(addedNodes[i]);
        }
    }

    /// <summary>
    /// Generates PathNodes from a PhysicMesh. Will do a ray trace for a every PathNode location.
    /// </summary>
    public void AddNode(PhysicMesh triangleMesh)
    {
        BoundingBox meshBoundingBox = triangleMesh.GetBoundingBox();
        // Rays start at the top of the bounding box, shifted by the offset's Z, and point straight
        // down, so the hit is the highest surface under each grid point.
        float maxZ = meshBoundingBox.Max.Z + this.PathNodeOffset.Z;
        Ray pathNodeRay = new Ray
        {
            Direction = -Vector.UnitZ,
        };
        Vector hitPosition;
        Vector hitNormal;
        // DistanceBetweenPathNodes must be positive or these loops never end. The offset only
        // shifts the first sample. With Min.X 0, offset -1 and spacing 3, the columns are -1, 2, 5
        // and so on, up to Max.X.
        for (float x = meshBoundingBox.Min.X + this.PathNodeOffset.X; x <= meshBoundingBox.Max.X; x += this.DistanceBetweenPathNodes)
        {
            for (float y = meshBoundingBox.Min.Y + this.PathNodeOffset.Y; y <= meshBoundingBox.Max.Y; y += this.DistanceBetweenPathNodes)
            {
                pathNodeRay.Position = new Vector(x, y, maxZ);
                // Only surfaces whose normal is within MaxTriangleAngle degrees of up get a node.
                // Steeper slopes and gaps in the mesh get none.
                if (triangleMesh.Intersect(pathNodeRay, out hitPosition, out hitNormal) && Vector.AngleBetweenVectors(hitNormal, Vector.UnitZ) < MaxTriangleAngle)
                {
                    this.nodes.Add(new PathNode(hitPosition));
                }
            }
        }
    }

    #endregion Node adding

    #region Managing

    /// <summary>
    /// Removes a PathNode.
    /// </summary>
    /// <param name="node">PathNode object to remove.</param>
    public void RemoveNode(PathNode node)
    {
        // A removed node is also unlinked from each neighbour, so no remaining node keeps it as a
        // connection.
        this.nodes.Remove(node);
        foreach (PathNode connectedNode in node.ConnectedNodes)
        {
            connectedNode.ConnectedNodes.Remove(node);
        }
    }

    /// <summary>
    /// Removes all nodes from this Pathfinder.
    /// </summary>
    public void Clear()
    {
        // The new list is sized from the current spacing, so a changed spacing applies to the next
        // fill.
        this.nodes = new Segmented2DList<PathNode>(this.DistanceBetweenPathNodes * SegmentationFactor);
    }

    #endregion Managing

    #region Node processing

    /// <summary>
    /// Call when you are finished with adding nodes.
    /// Needs to be called before any usage of FindShortestPath method.
    /// </summary>
    public void ProcessNodes()
    {
        // Segments must be fixed before connections are built, because the range search in
        // AddConnectionsInRange goes through them.
        this.nodes.ProcessContentAndFixSegments();
        this.GenerateConnections();
    }

    #endregion Node processing

    #region Generate connections

    /// <summary>
    /// Generates PathNode connections.
    /// </summary>
    private void GenerateConnections()
    {
        // 1.5 times the spacing reaches straight neighbours and diagonal ones, but not the next
        // ring. With spacing 3 the radius is 4.5, the diagonal is about 4.24 and two steps away is
        // 6. A flat grid node therefore gets at most 8 links.
        float distance = this.DistanceBetweenPathNodes * 1.5f;

        this.nodes.ForEach((item) =>
        {
            this.AddConnectionsInRange(item, distance);

            return true;
        });
    }

    #endregion Generate connections

    #endregion Setup stuff

    #region Works

    /// <summary>
    /// Finds nodes between start and end position.
    /// </summary>
    public PathNode[] Find(Vector startPosition, Vector endPosition)
    {
        return this.Find(startPosition, endPosition, null);
    }

    /// <summary>
    /// Finds nodes between start and end position and ignores conditionally positions.
    /// </summary>
    public PathNode[] Find(Vector startPosition, Vector endPosition, List<KeyValuePair<Vector, float>> excludePositions)
    {
        // The search runs from end to start. Following Parent links from start then yields the
        // nodes in walking order.
        PathNode end = this.FindNearestNode(endPosition);
        PathNode start = this.FindNearestNode(startPosition);

        HashSet<PathNode> internalExcludePositions = new HashSet<PathNode>();

        if (excludePositions != null)
        {
            foreach (KeyValuePair<Vector, float> excludePosition in excludePositions)
            {
                // Each entry blocks only the single nearest node within the given radius. An entry
                // with no node in range blocks nothing.
                PathNode excludeNode = this.FindNearestNode(excludePosition.Key, excludePosition.Value);
                if (excludeNode != null)
                {
                    internalExcludePositions.Add(excludeNode);
                }
            }
        }

        // Callers always get a non-empty array. Here it is one new node at the start position.
        if (start == null || end == null)
        {
            Log.Warning("Start or end node was not found. Please check this.", false);
            return new PathNode[] { new PathNode(startPosition) };
        }

        if (ReferenceEquals(start, end))
        {
            return new PathNode[] { start };
        }

        if (Setup.UsePathCaching)
        {
            PathNode[] existingCashedPath = this.GetExistingCashedPath(start.Position, end.Position);
            if (existingCashedPath != null)
            {
                return existingCashedPath;
            }
        }

        // implementation of following pseudocode https://en.wikipedia.org/wiki/A*_search_algorithm

        Soulcraft.Engine.PriorityQueue<PathNode, float> priorityQueue = new Soulcraft.Engine.PriorityQueue<PathNode, float>();
        HashSet<PathNode> triedOutNodes = new HashSet<PathNode>();

        // Parent and Distance are written on the shared PathNode objects, so every search changes
        // state that later searches and callers can see.
        priorityQueue.Enqueue(end, 0);
        while (priorityQueue.Count > 0)
        {
            PriorityQueueItem<PathNode, float> current = priorityQueue.Dequeue();
            PathNode currentNode = current.Value;

            if (ReferenceEquals(currentNode, start))
            {
                List<PathNode> pathNodeList = new List<PathNode>();
                pathNodeList.Add(currentNode);

                PathNode nextNode = currentNode.Parent;
                while (nextNode != null && !ReferenceEquals(nextNode, end))
                {
                    pathNodeList.Add(nextNode);
                    nextNode = nextNode.Parent;
                }

                PathNode[] finalPath = pathNodeList.ToArray();

                if (Setup.UsePathCaching)
                {
                    KeyValuePair<Vector, Vector> kvp = new KeyValuePair<Vector, Vector>(start.Position, end.Position);

                    // Only the first path stored under a key is kept.
                    if (!this.cashedPaths.ContainsKey(kvp))
                    {
                        this.cashedPaths.Add(kvp, finalPath);
                    }
                }

                return finalPath;
            }

            foreach (PathNode connectedNode in currentNode.ConnectedNodes)
            {
                // Visited and blocked nodes are never expanded. If start itself is blocked it
                // cannot be reached, and the search ends below.
                if (!triedOutNodes.Contains(connectedNode) && (!internalExcludePositions.Contains(connectedNode)))
                {
                    float tentativeG = currentNode.Distance + currentNode.GetDistance(connectedNode);
                    bool priorityQueueContainsConnectedNode = priorityQueue.Contains(connectedNode);
                    // A node not yet queued is always taken. A queued one is taken only when the
                    // new cost is lower, and then it is removed and re-added because its priority
                    // cannot be changed in place.
                    if (!priorityQueueContainsConnectedNode || tentativeG < connectedNode.Distance)
                    {
                        connectedNode.Parent = currentNode;
                        connectedNode.Distance = tentativeG;

                        if (priorityQueueContainsConnectedNode)
                        {
                            priorityQueue.Remove(connectedNode);
                        }

                        priorityQueue.Enqueue(connectedNode, connectedNode.Distance);
                    }
                }
            }

            triedOutNodes.Add(currentNode);
        }

        // When no route exists, the result is just the end node.
        return new PathNode[] { end };
    }

    public PathNode FindNearestNode(Vector position)
    {
        return this.nodes.FindNearest(position);
    }

    public PathNode FindNearestNode(Vector position, float maxDistance)
    {
        return this.nodes.FindNearest(position, maxDistance);
    }

    private PathNode[] GetExistingCashedPath(Vector startPoint, Vector endPoint)
    {
        this.cashedPaths.TryGetValue(
            new KeyValuePair<Vector, Vector>(startPoint, endPoint),
            out PathNode[] foundColors);
        return foundColors;
    }

    private void AddConnectionsInRange(PathNode currentNode, float distance)
    {
        this.nodes.ForEach((node) =>
        {
            if (!ReferenceEquals(node, currentNode))
            {
                // Any node within the radius is linked, except the node itself. The radius is the
                // same for both ends, so each node of a pair adds the other when its own turn
                // comes.
                currentNode.ConnectedNodes.Add(node);
            }

            return true;
        }, currentNode.Position, distance);

        // No links means the node is isolated. More than 8 is more than a regular grid of this
        // spacing produces.
        if (currentNode.ConnectedNodes.Count == 0)
        {
            Log.Warning("The node: " + currentNode?.ToString() + " has no connectors!", false);
        }
        else if (currentNode.ConnectedNodes.Count > 8)
        {
            Log.Warning("The node: " + currentNode?.ToString() + " has more than 8 connectors!", false);
        }
    }

    /// <summary>
    /// Casts a ray against the nodes.
    /// </summary>
    public bool RayCast(Ray ray, out IPickable selectedObject, out Vector intersection)
    {
        if (!ray.Direction.IsNormalized)
        {
            ray.Direction.Normalize();
        }

        selectedObject = null;
        IPickable foundObject = null;
        float currentObjectDistanceSquared = 0;
        intersection = Vector.Zero;

        this.nodes.ForEach((node) =>
        {
            // The hit test uses each node's picking box, but the winner is the node whose position
            // is closest to the ray origin.
            if (WelveVio.Geometry.Intersection.RayBoxIntersection(ray, node.PickingBox.Min, node.PickingBox.Max))
            {
                float squaredDistance = (node.Position - ray.Position).LengthSquared;

                // The first hit is always taken, because the distance starts at 0.
                if (squaredDistance < currentObjectDistanceSquared || foundObject == null)
                {
                    currentObjectDistanceSquared = squaredDistance;
                    foundObject = node;
                }
            }

            return true;
        });

        selectedObject = foundObject;
        return selectedObject != null;
    }

    #endregion Works

    #region Drawing

    public void DrawDebug(Color color)
    {
        this.nodes.ForEach((node) =>
        {
            node.DrawDebug(1, color);
            return true;
        });
    }

    #endregion Drawing

    #region IXmlSavable members

    public delegate void NeedsRecreationEventHandler();

    /// <summary>
    /// This object never asks for an identifier, and SetIdentifier ignores any it is given.
    /// </summary>
    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
        return -1;
    }

    public void SetIdentifier(int identifier)
    {
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        XmlNode node = info.SaveToXml(parentNode, PathfinderKeyword, this);

        // Invariant culture keeps the decimal separator the same on every device locale, matching
        // the parse in LoadFromXml.
        node.AddAttribute(PathNodeDistanceAttribute, this.DistanceBetweenPathNodes.ToString(CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(PathNodeOffsetAttribute, this.PathNodeOffset.ToString());

        List<PathNode> nodeList = new List<PathNode>();
        this.nodes.ForEach((pathNode) =>
        {
            nodeList.Add(pathNode);
            return true;
        });
        info.ListToXml(node, PathNodesKeyword, nodeList);

        return node;
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
        // A missing or unparsable attribute keeps the current spacing. The field is written
        // directly, so NeedsRecreationEvent is not raised.
        if (float.TryParse(node.GetAttribute(PathNodeDistanceAttribute, false), NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out float value))
        {
            this.distanceBetweenPathNodes = value;
        }

        this.pathNodeOffset = Vector.FromString(node.GetAttribute(PathNodeOffsetAttribute, false));

        IList<PathNode> nodeList = info.ListFromXml<PathNode>(node, PathNodesKeyword);
        foreach (PathNode pathNode in nodeList)
        {
            // Loaded nodes are added to any already held, and ProcessNodes then rebuilds the
            // links.
            this.AddNode(pathNode);
        }

        this.ProcessNodes();
    }

    #endregion IXmlSavable members
}
