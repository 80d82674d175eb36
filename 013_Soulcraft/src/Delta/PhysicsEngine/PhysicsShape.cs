/*
 * Describes a physics shape as data: its ShapeType, a Properties bag of named parameters, a debug
 * color and, for some 3D types, a scale matrix. The constructor sets ShapeType, then
 * StoreProperties unpacks the positional args array into named keys following the layout for that
 * type. Sphere, Box and Capsule also derive ScaleMatrix from their sizes, and Sphere and Box
 * replace the default white debug color. Readers such as PhysicsDebugView fetch values back by
 * key.
 */
using System.Collections.Generic;
using Delta.PhysicsEngine.Enums;
using Delta.Utilities.Datatypes;

namespace Delta.PhysicsEngine
{
    public class PhysicsShape
    {
        public ShapeType ShapeType { get; private set; }

        protected Color debugColor = Color.White;
        public Color DebugColor
        {
            get { return this.debugColor; }
            set { this.debugColor = value; }
        }

        /// <summary>
        /// Stays Identity unless the shape is a Sphere, Box or Capsule, so other shapes report no
        /// scaling.
        /// </summary>
        protected Matrix scaleMatrix = Matrix.Identity;
        public Matrix ScaleMatrix
        {
            get { return scaleMatrix; }
        }

        protected Properties properties = new Properties();
        public Properties Properties
        {
            get { return this.properties; }
        }

        /// <summary>
        /// args must match the layout listed for shapeType in StoreProperties; a short array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public PhysicsShape(ShapeType shapeType, object[] args)
        {
            ShapeType = shapeType;

            StoreProperties(args);
        }

        /// <summary>
        /// Each case copies args positionally into fixed key names, and readers must use those
        /// exact keys, e.g. PhysicsDebugView reads "radius", "width" and "height".
        /// </summary>
        private void StoreProperties(object[] args)
        {
            switch (ShapeType)
            {
                case ShapeType.Circle:
                    //float radius, float density
                    properties["radius"] = args[0];
                    properties["density"] = args[1];
                    break;

                case ShapeType.Rectangle:
                    //float width, float height, float density, Vector offset
                    properties["width"] = args[0];
                    properties["height"] = args[1];
                    properties["density"] = args[2];
                    properties["offset"] = args[3];
                    break;

                case ShapeType.Ellipse:
                    //float xRadius, float yRadius, int edges, float density
                    properties["xRadius"] = args[0];
                    properties["yRadius"] = args[1];
                    properties["edges"] = args[2];
                    properties["density"] = args[3];
                    break;

                case ShapeType.Polygon:
                    //List<Vector> vetices, float density
                    properties["vetices"] = args[0];
                    properties["density"] = args[1];
                    break;

                case ShapeType.Compound:
                    //List<PhysicsShape> shapes, float density
                    properties["vetices"] = args[0];
                    properties["density"] = args[1];
                    break;

                case ShapeType.Gear:
                    //float radius, int numberOfTeeth, float tipPercentage, float toothHeight, float density
                    properties["radius"] = args[0];
                    properties["numberOfTeeth"] = args[1];
                    properties["tipPercentage"] = args[2];
                    properties["toothHeight"] = args[3];
                    properties["density"] = args[4];
                    break;

                case ShapeType.Sphere:
                    //float radius
                    properties["radius"] = args[0];
                    // (float)args[0] unboxes, so the radius must be a boxed float; a boxed int or
                    // double throws InvalidCastException. Radius 2 scales all three axes by 2.
                    this.scaleMatrix = Matrix.CreateScale((float)args[0]);
                    this.DebugColor = Color.Green;
                    break;

                case ShapeType.Box:
                    //Vector size
                    properties["size"] = args[0];
                    // Each axis is scaled by the matching component of the size vector.
                    this.scaleMatrix = Matrix.CreateScale((Vector)args[0]);
                    this.DebugColor = Color.Red;
                    break;

                case ShapeType.Capsule:
                    //float length, float radius
                    float radius = (float)args[1];
                    properties["length"] = args[0];
                    properties["radius"] = radius;
                    this.scaleMatrix = Matrix.CreateScale(radius * 2, radius * 2, (float)args[0]);
                    break;

                // Cone and Cylinder share the same height-then-radius layout.
                case ShapeType.Cone:
                case ShapeType.Cylinder:
                    //float height, float radius
                    properties["height"] = args[0];
                    properties["radius"] = args[1];
                    break;

                case ShapeType.Plane:
                    //float width, float depth
                    properties["width"] = args[0];
                    properties["depth"] = args[1];
                    break;

                case ShapeType.Triangle:
                    //Mesh mesh, Matrix localSpaceMatrix, bool invertTriangles
                    properties["mesh"] = args[0];
                    properties["localSpaceMatrix"] = args[1];
                    properties["invertTriangles"] = args[2];
                    break;

                case ShapeType.Terrain:
                    //float[,] heights, float scaleX, float scaleY
                    properties["heights"] = args[0];
                    properties["scaleX"] = args[1];
                    properties["scaleY"] = args[2];
                    break;

                // Extends the Triangle layout with spring parameters at indexes 3 and 4.
                case ShapeType.SoftBodyTriangle:
                    //Mesh mesh, Matrix localSpaceMatrix, bool invertTriangles, float springBias, float springSoftness
                    properties["mesh"] = args[0];
                    properties["localSpaceMatrix"] = args[1];
                    properties["invertTriangles"] = args[2];
                    properties["springBias"] = args[3];
                    properties["springSoftness"] = args[4];
                    break;
            }
        }
    }
}
