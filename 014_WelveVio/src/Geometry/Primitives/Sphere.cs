/*
 * Sphere primitive defined by a centre and a radius, with axis-aligned boxes for its current place
 * and for its whole last step, plus two interactive scenes. The first scene casts a ray from the
 * mouse each time the left button is released, then marks the hit point and its normal. The second
 * scene adds three single-sphere bodies to the shared PhysicSystem<string> instance. Each frame it
 * calls Tick before reading the keyboard and moving the bodies, so the positions set in one frame
 * reach the physics on the next frame's Tick.
 */
using System;
using System.Linq;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using InputButton = Delta.InputSystem.Buttons.KeyboardButton;
using BralaVan;
using WelveVio.Collision;
using WelveVio.Physics;
using Delta.Rendering.Cameras;

namespace WelveVio.Geometry.Primitives
{
    public class Sphere : Primitive
    {
        public float Radius { get; set; }

        public Sphere(Vector setPosition, float setRadius)
            : base(PrimitiveType.Sphere)
        {
            Position = setPosition;
            // LastPosition starts equal to Position, so a new sphere begins with zero Movement and
            // PositionChanged is false.
            LastPosition = setPosition;
            Radius = setRadius;
        }

        public override void Draw(Delta.Utilities.Datatypes.Color color)
        {
            Delta.Rendering.Basics.Drawing.Sphere.DrawOutline(Position, Radius, color);
        }

        /// <summary>
        /// The half-extent equals the radius on every axis: centre (1,2,3) with radius 2 gives min
        /// (-1,0,1) and max (3,4,5).
        /// </summary>
        public override BoundingBox GetBoundingBox()
        {
            Vector min = this.Position - (Vector.One * this.Radius);
            Vector max = this.Position + (Vector.One * this.Radius);
            return new BoundingBox(min, max);
        }

        /// <summary>
        /// The box encloses the sphere at both LastPosition and Position, which covers the straight
        /// sweep of the step: last (0,0,0), current (4,0,0) and radius 1 give min (-1,-1,-1) and
        /// max (5,1,1).
        /// </summary>
        public override BoundingBox GetMovingBoundingBox()
        {
            Vector min = Vector.Min(this.LastPosition, this.Position) - (Vector.One * this.Radius);
            Vector max = Vector.Max(this.LastPosition, this.Position) + (Vector.One * this.Radius);
            return new BoundingBox(min, max);
        }

        /// <summary>
        /// Visual scenes run through Application.Start, where each delegate is the per-frame loop;
        /// they draw their results instead of returning a verdict.
        /// </summary>
        public static class Tests
        {
            public static void Intersect()
            {
                LookAtCamera camera = new LookAtCamera(new Vector(0, -10, 10));
                Sphere sphere = new Sphere(Vector.Zero, 5);
                bool intersect = false;
                // These outputs live outside the frame delegate, so the last hit stays drawn until
                // a later release casts a ray that misses.
                Vector position = Vector.Zero, normal = Vector.UnitX;
                Application.Start(delegate
                {
                    // The ray is cast only on frames where the button reads Released; on other
                    // frames the previous result is kept.
                    if (Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.Released)
                    {
                        Delta.Utilities.Datatypes.Collisions.Ray ray = Screen.GetRayFromScreenPoint(Input.Mouse.Position);
                        if (CollisionCheck.Intersect(ray, sphere, out position, out normal))
                            intersect = true;
                        else intersect = false;
                    }

                    sphere.Draw(Delta.Utilities.Datatypes.Color.Green);
                    if (intersect)
                    {
                        Font.Default.WriteTopLeft("Intersect");
                        // The hit point is drawn as a small red sphere, and the normal as a line
                        // starting at that point.
                        Delta.Rendering.Basics.Drawing.Sphere.DrawOutline(position, 0.1f, Delta.Utilities.Datatypes.Color.Red);
                        Line.Draw(position, position + normal, Delta.Utilities.Datatypes.Color.Red);
                    }
                });
            }

            // Tests collisions between two moving spheres.
            public static void SphereSphereIntersection()
            {
                Screen.BackgroundColor = Delta.Utilities.Datatypes.Color.Black;
                // Create static spheres.
                Sphere spherePrimStatic = new Sphere(new Vector(0, -1.2f, 0), 1);
                Body<string> sphereStatic = new Body<string>();
                sphereStatic.AddPrimitive(spherePrimStatic);
                sphereStatic.Data = "Sphere1";
                sphereStatic.IsStatic = false;

                Sphere spherePrimStatic2 = new Sphere(new Vector(-10, -1.2f, 0), 1);
                Body<string> sphereStatic2 = new Body<string>();
                sphereStatic2.AddPrimitive(spherePrimStatic2);
                sphereStatic2.Data = "Sphere2";
                sphereStatic2.IsStatic = false;

                // Create moving spheres.
                Sphere spherePrim = new Sphere(new Vector(-3, 0.2f, 0), 0.5f);
                Body<string> sphere = new Body<string>();
                sphere.AddPrimitive(spherePrim);
                sphere.Data = "MovingSphere";

                // Add physics.
                PhysicSystem<string>.Instance.AddBody(sphere);
                // Instance is created lazily on first access and is shared by every caller that
                // uses T = string.
                PhysicSystem<string>.Instance.AddBody(sphereStatic2);
                PhysicSystem<string>.Instance.AddBody(sphereStatic);

                // Camera and game loop.
                LookAtCamera camera = new LookAtCamera(new Vector(0, -10, 10));
                // Order inside the frame: Tick first, then drawing, then the input moves, so the
                // spheres are drawn as Tick left them.
                Application.Start(delegate
                {
                    // This is necessary for the physics to go off.
                    PhysicSystem<string>.Instance.Tick(Time.Delta);
                    // Draw gizmos and spheres.
                    Delta.Rendering.Basics.Drawing.Grid.Draw();
                    Grid.DrawCoordinateSystemGizmo();

                    // Draw the other spheres.
                    spherePrimStatic.Draw(Delta.Utilities.Datatypes.Color.Red);
                    spherePrimStatic2.Draw(Delta.Utilities.Datatypes.Color.Yellow);

                    // Draw the player sphere.
                    spherePrim.Draw(Delta.Utilities.Datatypes.Color.Green);

                    // Player moving sphere
                    if (Input.Keyboard.GetState(InputButton.D) == InputState.IsPressed)
                    {
                        // Each held key shifts the body by Time.Delta along its axis, so speed
                        // follows elapsed frame time; opposite keys held together cancel.
                        sphere.Position += Vector.UnitX * Time.Delta;
                    }
                    if (Input.Keyboard.GetState(InputButton.A) == InputState.IsPressed)
                    {
                        sphere.Position -= Vector.UnitX * Time.Delta;
                    }
                    if (Input.Keyboard.GetState(InputButton.W) == InputState.IsPressed)
                    {
                        sphere.Position += Vector.UnitY * Time.Delta;
                    }
                    if (Input.Keyboard.GetState(InputButton.S) == InputState.IsPressed)
                    {
                        sphere.Position -= Vector.UnitY * Time.Delta;
                    }

                    // The big sphere is also moving.
                    sphereStatic2.Position += Vector.UnitX * Time.Delta;

                    // Reset
                    if (Input.Keyboard.GetState(InputButton.Space) == InputState.Pressed)
                    {
                        // Setting both Position and LastPosition makes the reset leave no gap
                        // between the last and current positions.
                        sphere.Position = Vector.Zero;
                        sphere.LastPosition = Vector.Zero;
                        sphereStatic2.Position = new Vector(-10, -1.2f, 0);
                        sphereStatic2.LastPosition = new Vector(-10, -1.2f, 0);
                    }
                    else if (Input.Keyboard.GetState(InputButton.Enter) == InputState.Pressed)
                    {
                        // Enter moves only Position and leaves LastPosition, so the jump to the
                        // origin still differs from the last position.
                        sphere.Position = Vector.Zero;
                    }

                    // Write out feedback.
                    Font.Default.WriteTopLeft("\n\n\n Position: " + sphere.Position);
                    // Both terms use LastPosition, the position the bodies held after Tick's last
                    // pass, not the position just changed by input.
                    Font.Default.Write(Point.Half, "Distance: " + (sphere.LastPosition - sphereStatic.LastPosition).Length);
                });
            }
        }
    }
}
