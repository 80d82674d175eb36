/*
 * Builds a collision mesh by shifting every vertex by the mesh's Position and handing vertices and
 * indices to an Octree, which is then built. The bounding box, the triangle count and drawing all
 * read from that octree, so CreateMesh must run before any of them return meaningful data. The
 * nested Tests class holds interactive demos: drawing a loaded mesh, picking it with mouse rays,
 * timing a grid of downward ray casts, and steering a sphere body against a wall mesh or a single
 * triangle through the shared PhysicSystem<Primitive> instance.
 */
using System.Collections.Generic;
using BralaVan;
using BralaVan.Dynamic;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using InputButton = Delta.InputSystem.Buttons.KeyboardButton;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Cameras;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using WelveVio.Collision;
using Delta.Rendering.Basics.Fonts;
using WelveVio.Physics;
using Delta.Utilities.Helpers;
using System.Diagnostics;

namespace WelveVio.Geometry.Primitives
{
    public class TriangleMesh : Primitive
    {
        /// <summary>
        /// Holds every triangle of the mesh; it is created empty in the constructor and filled by
        /// CreateMesh.
        /// </summary>
        private Octree octree;
        public int NumTriangles { get { return octree.NumTriangles; } }
        public Octree Octree { get { return octree; } }

        /// <summary>
        /// Position is the world offset applied to vertices in CreateMesh, and LastPosition is set
        /// equal to it so the two start out the same.
        /// </summary>
        public TriangleMesh (Vector position) : base (PrimitiveType.TriangleMesh)
        {
            octree = new Octree ();
            Position = position;
            LastPosition = position;
        }

        /// <summary>
        /// Copies the first NumberOfUsedVertices positions into world space by adding the mesh's
        /// PositionOffset and this Position. The indices are passed unchanged, so they still
        /// address the same vertices.
        /// </summary>
        public void CreateMesh(Mesh deltaMesh)
        {
            var vertices = new List<Vector>();
            for (int j = 0; j < deltaMesh.Geometry.Data.NumberOfUsedVertices; j++)
            {
                vertices.Add(deltaMesh.Geometry.Data.GetPosition(j) + deltaMesh.PositionOffset + Position);
            }
            
            octree.AddTriangles(vertices.ToArray(), deltaMesh.Geometry.Data.Indices);
            octree.BuildOctree();
        }

        /// <summary>
        /// Changes the caller's array in place by adding Position to each element, so passing the
        /// same array twice shifts it twice. For example, with Position (1,0,0) the vertex (0,0,2)
        /// becomes (1,0,2).
        /// </summary>
        public void CreateMesh(Vector[] vertices, ushort[] indices)
        {
            for (int i = 0; i < vertices.Length; i++)
                vertices[i] += Position;
            octree.AddTriangles(vertices,indices);
            octree.BuildOctree();
        }

        /// <summary>
        /// The box comes from the octree and is already in world space, because vertices were
        /// offset when they were added.
        /// </summary>
        public override BoundingBox GetBoundingBox()
        {
		    return octree.BoundingBox;
	    }

        /// <summary>
        /// Draws each triangle by index, using the octree for both the count and the lookup.
        /// </summary>
        public override void Draw(Color color)
        {
            for (int i = 0; i < octree.NumTriangles; i++)
            {
                octree.GetTriangle(i).Draw(color);
            }
        }

        public static class Tests
        {
            /// <summary>
            /// Loads a named mesh at the origin and, each frame, draws its triangles and then the
            /// octree's own visualization.
            /// </summary>
            public static void DrawTriangles ()
            {
                var cam = new LookAtCamera (new Vector (0, -10, 10));

                var mesh = new Mesh ("LevelMesh28");
                var triMesh = new TriangleMesh (Vector.Zero);
                triMesh.CreateMesh (mesh);

                Application.Start (delegate
                {
                    triMesh.Draw (Color.White);
                    triMesh.octree.Draw ();
                });
            }

            /// <summary>
            /// The mesh is offset by (-60,-370,-10) before the octree is built, so hit points are
            /// reported in that shifted space.
            /// </summary>
            public static void RayIntersect ()
            {
                var cam = new LookAtCamera (new Vector (0, -10, 10));

                var mesh = new Mesh ("01ImperialPalaceCollisionGround");
                var triMesh = new TriangleMesh (new Vector(-60, -370, -10));
                triMesh.CreateMesh (mesh);

                bool intersect = false;
                Vector position = Vector.Zero;
                Vector normal = Vector.UnitX;
                Application.Start (delegate
                                   {
                                       // A ray is cast only on a frame where the left button reads
                                       // Released. The intersect flag, position and normal keep
                                       // the last result between clicks, so the marker stays on
                                       // screen.
                                       if (Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.Released)
                                       {
                                           Ray ray = Screen.GetRayFromScreenPoint(Input.Mouse.Position);
                                           // After a miss, intersect becomes false, so whatever
                                           // the out parameters hold is not drawn.
                                           if (CollisionCheck.Intersect(ray, triMesh, out position, out normal))
                                               intersect = true;
                                           else
                                               intersect = false;
                                       }
                                       
                                       triMesh.Draw (Color.White);
                                       triMesh.octree.Draw ();

                                       if (intersect)
                                       {
                                           Font.Default.WriteTopLeft("Intersect");
                                           Delta.Rendering.Basics.Drawing.Sphere.DrawOutline(position, 0.5f, Color.Red);
                                           // Draws the hit normal as a red line two units long,
                                           // starting at the hit point.
                                           Line.Draw(position, position+normal*2, Color.Red);
                                       }
                });
            }

            /// <summary>
            /// Casts straight-down rays from the top of the bounding box over an x/y grid with 0.1
            /// spacing, then logs the number of casts and the elapsed time.
            /// </summary>
            public static void PerformaceRayTest()
            {
                float stepSize = 0.1f;
                int castCount = 0;
                var mesh = new Mesh("01ImperialPalaceCollisionGround");
                var triMesh = new TriangleMesh(new Vector(-60,-370,-10));
                triMesh.CreateMesh(mesh);
                BoundingBox boundingBox = triMesh.GetBoundingBox();

                // Every ray starts at the box's maximum Z and points along -Z, so it begins at or
                // above all of the mesh's geometry.
                float z = boundingBox.Max.Z;
                Ray ray = new Ray();
                ray.Direction = -Vector.UnitZ;
                Vector position;
                Vector normal;
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                float x = boundingBox.Min.X;
                // A box 10 wide in x and 20 in y gives roughly 101 by 201 start points. Because
                // 0.1 is added repeatedly in float, the exact count depends on rounding at the far
                // edges.
                while (x <= boundingBox.Max.X)
                {
                    float y = boundingBox.Min.Y;
                    while (y <= boundingBox.Max.Y)
                    {
                        ray.Position = new Vector(x,y,z);
                        // The hit result is ignored, since only the total time is measured.
                        CollisionCheck.Intersect(ray, triMesh, out position, out normal);
                        castCount++;
                        y += stepSize;
                    }
                    x += stepSize;
                }
                // The stopwatch starts after the mesh and octree are built, so loading time is not
                // part of the logged figure.
                Log.Info(castCount+" ray casts in "+stopWatch.ElapsedMilliseconds+"ms");
            }

            /// <summary>
            /// Builds a bent wall from two vertical quads that meet at the origin, registers it as
            /// a static body together with a movable sphere body, and ticks physics every frame
            /// after applying keyboard movement.
            /// </summary>
            public static void SimpleWallSphereIntersection()
            {
                Screen.BackgroundColor = Color.Black;
                //Wall:
                var wallPrim = new TriangleMesh(Vector.Zero);
                // ext is half the wall height: both quads span z from -2 to 2.
                float ext = 2;
                var point0 = new Delta.Utilities.Datatypes.Point(0, 0);
                var point1 = new Delta.Utilities.Datatypes.Point(-4, -1);
                var point2 = new Delta.Utilities.Datatypes.Point(4, 1);

                // Vertices 0 to 3 form the quad from (4,1) to (0,0), and vertices 4 to 7 form the
                // quad from (-4,-1) to (0,0). The corner at the origin is stored separately for
                // each quad.
                var vertices = new Vector[8];
                vertices[0].X = point2.X;
                vertices[0].Y = point2.Y;
                vertices[0].Z = ext;
                vertices[1].X = point0.X;
                vertices[1].Y = point0.Y;
                vertices[1].Z = ext;
                vertices[2].X = point2.X;
                vertices[2].Y = point2.Y;
                vertices[2].Z = -ext;
                vertices[3].X = point0.X;
                vertices[3].Y = point0.Y;
                vertices[3].Z = -ext;

                vertices[4].X = point1.X;
                vertices[4].Y = point1.Y;
                vertices[4].Z = ext;
                vertices[5].X = point0.X;
                vertices[5].Y = point0.Y;
                vertices[5].Z = ext;
                vertices[6].X = point1.X;
                vertices[6].Y = point1.Y;
                vertices[6].Z = -ext;
                vertices[7].X = point0.X;
                vertices[7].Y = point0.Y;
                vertices[7].Z = -ext;

                // Each quad uses two triangles, (0,2,1) and (1,2,3), then (4,5,6) and (5,7,6). The
                // index order sets each triangle's winding and therefore the direction of its
                // normal.
                var indices = new ushort[12];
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

                // Position is zero here, so the in-place shift in CreateMesh leaves the vertex
                // values unchanged.
                wallPrim.CreateMesh(vertices, indices);
                // The body starts without a primitive. AddPrimitive resets IsStatic to false, so
                // IsStatic must be set to true after it, not before.
                var wall = new Body<Primitive>();
                wall.AddPrimitive(wallPrim);
                wall.IsStatic = true;

                //Sphere:
                var spherePrim = new Sphere(new Vector(-1, 1, 0), 0.5f);
                var sphere = new Body<Primitive>();
                sphere.AddPrimitive(spherePrim);
                
                // Both bodies are registered with the shared static
                // PhysicSystem<Primitive>.Instance, and the frame loop's Tick call steps them.
                PhysicSystem<Primitive>.Instance.AddBody(wall);
                PhysicSystem<Primitive>.Instance.AddBody(sphere);

                var cam = new LookAtCamera(new Vector(0, -10, 10));

                Application.Start(delegate
                {
                    Grid.Draw();
                    Grid.DrawCoordinateSystemGizmo();

                    wallPrim.Draw(Color.Red);
                    spherePrim.Draw(Color.Green);

                    // Movement is scaled by Time.Delta, so holding a key moves the sphere about
                    // one unit per second along that axis.
                    if (Input.Keyboard.GetState(InputButton.D) == InputState.Pressed)
                        sphere.Position += Vector.UnitX * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.A) == InputState.Pressed)
                        sphere.Position -= Vector.UnitX * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.W) == InputState.Pressed)
                        sphere.Position += Vector.UnitY * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.S) == InputState.Pressed)
                        sphere.Position -= Vector.UnitY * Time.Delta;
                    // Releasing Space or Enter puts the sphere back at the origin.
                    if (Input.Keyboard.GetState(InputButton.Space) == InputState.Released)
                        sphere.Position = Vector.Zero;
                    else if (Input.Keyboard.GetState(InputButton.Enter) == InputState.Released)
                        sphere.Position = Vector.Zero;
                    
                    Font.Default.WriteTopLeft("\n\n\n Position: " + sphere.Position);
                    // Here the tick runs after the keyboard move, so the current frame's input
                    // reaches the physics step. The triangle demos tick before they read input.
                    PhysicSystem<Primitive>.Instance.Tick(Time.Delta);
                });
            }

            /// <summary>
            /// Sets up one static triangle and a sphere of radius 0.5 starting at (-1,0,-0.3).
            /// Physics ticks at the start of each frame, before input moves the sphere.
            /// </summary>
            public static void SphereTriangleIntersection()
            {
                Screen.BackgroundColor = Color.Black;
                var v0 = new Vector(1,-2,-0.1f);
                var v1 = new Vector(-1,2,-0.1f);
                var v2 = new Vector(0,0,1);
                // The triangle stores v0 as Position, with edges v1-v0 = (-2,4,0) and v2-v0 =
                // (-1,2,1.1). Their cross product is (4.4,2.2,0), so the normal is about
                // (0.894,0.447,0) and the triangle stands vertically.
                var trianglePrim = new Triangle(v0,v1,v2);
                var triangle = new Body<Primitive>();
                triangle.AddPrimitive(trianglePrim);
                triangle.IsStatic = true;
                var spherePrim = new Sphere(new Vector(-1, 0, -0.3f), 0.5f);
                var sphere = new Body<Primitive>();
                sphere.AddPrimitive(spherePrim);
                PhysicSystem<Primitive>.Instance.AddBody(triangle);
                PhysicSystem<Primitive>.Instance.AddBody(sphere);
                var cam = new LookAtCamera(new Vector(0, -10, 10));
                Application.Start(delegate
                {
                    PhysicSystem<Primitive>.Instance.Tick(Time.Delta);
                    Grid.Draw();
                    Grid.DrawCoordinateSystemGizmo();

                    trianglePrim.Draw(Color.Red);
                    spherePrim.Draw(Color.Green);

                    if (Input.Keyboard.GetState(InputButton.D) == InputState.Pressed)
                        sphere.Position += Vector.UnitX * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.A) == InputState.Pressed)
                        sphere.Position -= Vector.UnitX * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.W) == InputState.Pressed)
                        sphere.Position += Vector.UnitY * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.S) == InputState.Pressed)
                        sphere.Position -= Vector.UnitY * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.Space) == InputState.Released)
                        sphere.Position = Vector.Zero;
                    else if (Input.Keyboard.GetState(InputButton.Enter) == InputState.Released)
                        sphere.Position = Vector.Zero;

                    Font.Default.WriteTopLeft("\n\n\n Position: " + sphere.Position);
                });
            }

            /// <summary>
            /// Uses the same setup and frame loop as SphereTriangleIntersection: one static
            /// triangle and one sphere body.
            /// </summary>
            public static void MultiSphereWallIntersection()
            {
                Screen.BackgroundColor = Color.Black;
                var v0 = new Vector(1, -2, -0.1f);
                var v1 = new Vector(-1, 2, -0.1f);
                var v2 = new Vector(0, 0, 1);
                var trianglePrim = new Triangle(v0, v1, v2);
                var triangle = new Body<Primitive>();
                triangle.AddPrimitive(trianglePrim);
                triangle.IsStatic = true;
                var spherePrim = new Sphere(new Vector(-1, 0, -0.3f), 0.5f);
                var sphere = new Body<Primitive>();
                sphere.AddPrimitive(spherePrim);
                PhysicSystem<Primitive>.Instance.AddBody(triangle);
                PhysicSystem<Primitive>.Instance.AddBody(sphere);
                var cam = new LookAtCamera(new Vector(0, -10, 10));
                Application.Start(delegate
                {
                    PhysicSystem<Primitive>.Instance.Tick(Time.Delta);
                    Grid.Draw();
                    Grid.DrawCoordinateSystemGizmo();

                    trianglePrim.Draw(Color.Red);
                    spherePrim.Draw(Color.Green);

                    if (Input.Keyboard.GetState(InputButton.D) == InputState.Pressed)
                        sphere.Position += Vector.UnitX * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.A) == InputState.Pressed)
                        sphere.Position -= Vector.UnitX * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.W) == InputState.Pressed)
                        sphere.Position += Vector.UnitY * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.S) == InputState.Pressed)
                        sphere.Position -= Vector.UnitY * Time.Delta;
                    if (Input.Keyboard.GetState(InputButton.Space) == InputState.Released)
                        sphere.Position = Vector.Zero;
                    else if (Input.Keyboard.GetState(InputButton.Enter) == InputState.Released)
                        sphere.Position = Vector.Zero;

                    Font.Default.WriteTopLeft("\n\n\n Position: " + sphere.Position);
                });
            }
        }
    }
}
