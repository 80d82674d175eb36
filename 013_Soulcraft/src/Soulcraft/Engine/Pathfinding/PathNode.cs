/*
 * Marks one waypoint on the map that holds a position and a list of neighbour waypoints it links
 * to. Parent and Distance are open slots that a path search can fill in. A small box around the
 * position serves both picking and debug drawing. Only the position is written to and read from
 * XML, so links between nodes are not part of the saved data.
 */
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Xml;
using System.Collections.Generic;

namespace Soulcraft.Engine.Pathfinding {
	/// <summary>
	/// Somewhere on the ingame map.
	/// Only a certain amount of nodes are spread in the world. Each node knows some other nodes that it can get to.
	/// </summary>
	public class PathNode : IPickable, IPosition, IXmlSavable {
		public Vector Position { get; set; }
		public List<PathNode> ConnectedNodes { get; private set; }

		public PathNode Parent { get; set; }
		public float Distance { get; set; }
		public BoundingBox PickingBox {
			// The box is 0.5 wide in X and Y around the position and runs from the position up to
			// 0.5 in Z; for example, (2,3,0) gives (1.75,2.75,0) to (2.25,3.25,0.5).
			get { return new BoundingBox(Position - MinSubtract, Position + MaxAdd); }
		}

		private static readonly Vector MinSubtract = new Vector(0.25f,0.25f,0);
		private static readonly Vector MaxAdd = new Vector(0.25f,0.25f,0.5f);

		/// <summary>
		/// Raises debug lines to half the picking box height.
		/// </summary>
		private static readonly Vector CenterAdd = new Vector(0,0,0.25f);

		private const string PathNodeKeyword = "PathNode";
		private const string PositionProperty = "Position";

		public PathNode() : this(Vector.Zero) { /* Nothing */ }

		public PathNode(Vector setPosition) {
			Position = setPosition;
			ConnectedNodes = new List<PathNode>();
		}

		/// <summary>
		/// Duplicates are skipped, and the link goes one way only, since the other node's list is
		/// not touched.
		/// </summary>
		public void Add(PathNode node) {
			if(!ConnectedNodes.Contains(node)) {
				ConnectedNodes.Add(node);
			}
		}

		public float GetDistance(PathNode other) {
			return Vector.Distance(Position, other.Position);
		}

		public bool ForEachPickable(PickableDelegate pickableDelegate) {
			return pickableDelegate(this);
		}

		public void DrawDebug(float radius, Color color) {
			Box.DrawOutline(PickingBox.Min, PickingBox.Max, color);
			foreach(PathNode other in ConnectedNodes) {
				Line.Draw(Position + CenterAdd, other.Position + CenterAdd, color);
			}
		}

		public int GetIdentifier(bool tellIfIdentifierNeeded) {
			// Returns -1 for any argument, and SetIdentifier ignores its input.
			return -1;
		}

		public void SetIdentifier(int identifier) {
			// Nothing
		}

		public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
			XmlNode ownNode = info.SaveToXml<PathNode>(parentNode, PathNodeKeyword, this);
			ownNode.AddAttribute(PositionProperty, Position.ToString());
			return ownNode;
		}

		public void LoadFromXml(XmlNode node, XmlInfo info) {
			// Only the position is restored, and ConnectedNodes keeps its current contents.
			Position = Vector.FromString(node.GetAttribute(PositionProperty, false));
		}

		public override string ToString() {
			return PathNodeKeyword + Position.ToString();
		}
	}
}
