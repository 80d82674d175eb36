/*
 * Forms an invisible collision wall out of a physics triangle mesh sized by Width and Height and
 * rotated by Orientation. Any change to position, orientation, width or height disposes the mesh
 * and builds it again. Setting IsActive enables or disables the physics body. The wall is drawn,
 * as a debug outline, only while Setup.RenderDebug is on. Width and Height are saved as XML
 * attributes in invariant number format.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Android.Runtime;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Physic;
using WelveVio.Geometry.Primitives;
using Delta.Utilities;

namespace Soulcraft.Entities.Environment
{
    [Preserve(AllMembers=true)]
    public class InvisibleWallEntity : PhysicEntity
    {
        #region Events & Delegates
        #endregion

        #region Constants
        const string WidthProperty = "Width";
        const string HeightProperty = "Height";
        #endregion

        #region Properties
        /// <summary>
        /// Visibility follows the debug render setting alone, and the setter ignores assigned
        /// values.
        /// </summary>
        public override bool IsVisible { get { return Setup.RenderDebug; } set { } }

        public override bool IsActive
        {
            get { return base.IsActive; }
            set
            {
                base.IsActive = value;
                // The physics object may not exist yet; when it does, its body is switched to
                // match.
                if (physicObject != null)
                {
                    if (value)
                        physicObject.Body.Enable();
                    else
                        physicObject.Body.Disable();
                }
            }
        }

        public override Vector Position
        {
            get { return base.Position; }
            set
            {
                // The mesh is rebuilt only when the position really changes, whereas the
                // Orientation setter always rebuilds it.
                if (base.Position != value)
                {
                    base.Position = value;
                    ReCreatePhysicsMesh();
                }
            }
        }

        public override Vector Orientation
        {
            get { return base.Orientation; }
            set
            {
                base.Orientation = value;
                ReCreatePhysicsMesh();
            }
        }

        private float width;
        /// <summary>
        /// Width of this wall
        /// </summary>
        [Browsable(true), Category("Wall"), Description("Width of this wall")]
        public float Width { get { return width; } set { if (width != value) { width = value; ReCreatePhysicsMesh(); } } }

        private float height;
        /// <summary>
        /// height of this wall
        /// </summary>
        [Browsable(true), Category("Wall"), Description("Height of this wall")]
        public float Height { get { return height; } set { if (height != value) { height = value; ReCreatePhysicsMesh(); } } }
        #endregion

        #region Fields
        #endregion

        #region Construction
        /// <summary>
        /// Default wall: 10 wide and 3 high at the origin with no rotation.
        /// </summary>
        public InvisibleWallEntity()
            : this(Vector.Zero, Vector.Zero, 10, 3)
        { }

        public InvisibleWallEntity(Vector setPosition)
            : this(setPosition, Vector.Zero, 10, 3)
        { }

        /// <summary>
        /// Width and height are set through their fields, not the setters, so the constructor does
        /// not build a mesh.
        /// </summary>
        public InvisibleWallEntity(Vector setPosition, Vector setOrientation, float width, float height)
            : base("InvisibleWallEntity", setPosition, setOrientation)
        {
            NoModel = true;

            this.width = width;
            this.height = height;
        }
        #endregion

        #region Physics
        /// <summary>
        /// Builds the mesh and returns the object held in physicObject.
        /// </summary>
        public override PhysicObject CreatePhysicObject()
        {
            ReCreatePhysicsMesh();
            return physicObject;
        }

        private void ReCreatePhysicsMesh()
        {
            // When either size is zero or less, no mesh is built and any existing physics object
            // is kept.
            if (Width <= 0.0f || Height <= 0.0f)
                return;

            // The previous physics object is disposed before it is replaced.
            if (physicObject != null)
                physicObject.Dispose();

            TriangleMesh mesh = new TriangleMesh(Position);

            // The eight corners form two parallel rectangles at X = +0.1 and X = -0.1, each
            // spanning Y from -Width/2 to Width/2 and Z from 0 to Height. For example, Width 10
            // and Height 3 give Y of ±5 and Z from 0 to 3.
            Vector[] vertices = new Vector[8];
            float thickness = 0.1f;
            float fSide = Width / 2.0f;

            vertices[0].Y = -fSide;
            vertices[0].Z = Height;
            vertices[0].X = thickness;

            vertices[1].Y = fSide;
            vertices[1].Z = Height;
            vertices[1].X = thickness;

            vertices[2].Y = -fSide;
            vertices[2].Z = 0.0f;
            vertices[2].X = thickness;

            vertices[3].Y = fSide;
            vertices[3].Z = 0.0f;
            vertices[3].X = thickness;

            vertices[4].Y = -fSide;
            vertices[4].Z = height;
            vertices[4].X = -thickness;

            vertices[5].Y = fSide;
            vertices[5].Z = height;
            vertices[5].X = -thickness;

            vertices[6].Y = -fSide;
            vertices[6].Z = 0.0f;
            vertices[6].X = -thickness;

            vertices[7].Y = fSide;
            vertices[7].Z = 0.0f;
            vertices[7].X = -thickness;

            // Twelve indices make four triangles, two for each rectangle. The back rectangle lists
            // the same corner positions in the reverse order of the front one, so the two
            // rectangles wind opposite ways. No edge or top faces are built.
            ushort[] indices = new ushort[12];

            indices[0] = 0;
            indices[1] = 2;
            indices[2] = 1;

            indices[3] = 1;
            indices[4] = 2;
            indices[5] = 3;

            indices[6] = 4;
            indices[7] = 5;
            indices[8] = 6;

            indices[9] = 5;
            indices[10] = 7;
            indices[11] = 6;

            // The corners are offsets from the mesh origin at Position and are rotated by
            // Orientation, with the Z angle negated.
            Matrix mat = Matrix.CreateRotationZYX(Orientation.X, Orientation.Y, -Orientation.Z);
            Vector rotatedVertex = Vector.Zero;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector.Transform(ref vertices[i], ref mat, ref rotatedVertex);
                vertices[i] = rotatedVertex;
            }

            mesh.CreateMesh(vertices, indices);

            physicObject = new PhysicMesh(mesh);
            // Points the body back at this entity.
            physicObject.Body.Data = this;

            // The new body starts enabled or disabled to match IsActive.
            if (IsActive)
            {
                physicObject.Body.Enable();
            }
            else
            {
                physicObject.Body.Disable();
            }
        }
        #endregion

        #region Gameloop
        public override void Render()
        {
            base.Render();

            // Active walls are drawn in blue and inactive ones in light grey.
            if (IsVisible)
                physicObject.DrawDebug(IsActive ? Color.Blue : Color.LightGrey);
        }
        #endregion

        #region IO
        #endregion

        #region Platform Dependent Code
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Invariant parsing keeps the decimal separator the same on any device locale. The
            // fields are set directly so that a single rebuild follows.
            width = float.Parse(node.GetAttribute(WidthProperty, false), NumberFormatInfo.InvariantInfo);
            height = float.Parse(node.GetAttribute(HeightProperty, false), NumberFormatInfo.InvariantInfo);

            ReCreatePhysicsMesh();
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // Invariant formatting matches the parsing in LoadFromXml.
            node.AddAttribute(WidthProperty, width.ToString(NumberFormatInfo.InvariantInfo));
            node.AddAttribute(HeightProperty, height.ToString(NumberFormatInfo.InvariantInfo));

            return node;
        }
        #endregion
    }
}
