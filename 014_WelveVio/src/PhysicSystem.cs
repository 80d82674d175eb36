using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Datatypes;
using WelveVio.Physics;
using WelveVio.Geometry.Primitives;

namespace WelveVio
{
    /// <summary>
    /// Holds the bodies of one simulation and resolves their movement once per Tick; T is carried
    /// through to Body&lt;T&gt; unchanged.
    /// </summary>
    public class PhysicSystem<T>
    {
        public const int MaxPhysicsIterations = 100;
        private List<Body<T>> bodies;

        /// <summary>
        /// Instance is created lazily on first access and is shared per type argument, so
        /// PhysicSystem&lt;string&gt; and PhysicSystem&lt;int&gt; are separate worlds.
        /// </summary>
        private static PhysicSystem<T> system;
        public static PhysicSystem<T> Instance
        {
            get
            {
                if (system == null)
                    system = new PhysicSystem<T>();
                return system;
            }
        }

        public bool Multithreaded { get; set; }
        public bool IsPaused { get; set; }
        private Action<Object, Object> detectCallback;

        public PhysicSystem()
        {
            bodies = new List<Body<T>>();
            Multithreaded = false;
            IsPaused = false;
            detectCallback = DetectCallback;
        }

        /// <summary>
        /// A body already in the list is not added twice, so each body is tested at most once per
        /// pass as the moving body.
        /// </summary>
        public void AddBody(Body<T> body)
        {
            if (!bodies.Contains(body))
                bodies.Add(body);
        }

        public bool RemoveBody(Body<T> body)
        {
            return bodies.Remove(body);
        }

        /// <summary>
        /// Only bodies that are active and moved at least 0.01 since LastPosition take part;
        /// deltaTime is not used in resolution.
        /// </summary>
        public void Tick(float deltaTime)
        {
            if (IsPaused)
                return;
            if (Multithreaded)
            {
                // Setting Multithreaded makes every Tick throw, so it must stay false.
                throw new NotImplementedException("Multithreading is currently not maintained");
            }
            // Bodies with movement.
            List<Body<T>> movingBodies = new List<Body<T>>();
            // Bodies with movement left after this iteration.
            List<Body<T>> collidingBodies = new List<Body<T>>();

            for (int i = 0; i < bodies.Count; i++)
            {
                if (bodies[i].IsActive && bodies[i].PositionChanged)
                    movingBodies.Add(bodies[i]);
            }

            // Integration step:
            // Process all bodies until each one has no collision reaction left!
            int iterations = 0;
            // Each pass resolves one contact per moving body, and a body stays in the loop only
            // while it still has movement left.
            while (movingBodies.Count > 0)
            {
                iterations++;
                for (int i = 0; i < movingBodies.Count; i++)
                {
                    Body<T> thisBody = movingBodies[i];

                    // Every body in the list is tested against thisBody, including ones that are
                    // not moving; only inactive bodies are skipped.
                    for (int j = 0; j < bodies.Count; j++)
                    {
                        Body<T> otherBody = bodies[j];

                        if (thisBody == otherBody)
                            continue;
                        // If the other body is active, we want to check if the first body has intersected with them.
                        if (otherBody.IsActive)
                            thisBody.ProcessCollision(otherBody);
                    }

                    // Check if the first body has intersected with anything.
                    if (thisBody.Collision != null)
                    {
                        // Separate the two bodies
                        var collision = thisBody.Collision;
                        // The move is cut back to just before the contact: with a movement of
                        // length 2 and T0 of 0.5 the body advances 1 - 0.001 = 0.999.
                        Vector movementVector = thisBody.Movement;
                        Vector crossVector = movementVector * collision.T0;
                        float dist = crossVector.Length;
                        dist -= 0.001f;
                        crossVector.Normalize();
                        Vector crossNormal = crossVector;
                        crossVector *= dist;
                        thisBody.LastPosition += crossVector;
                        // The contact point is also pulled back by 0.001 along the movement so the
                        // next pass does not start touching the same surface.
                        collision.Position -= crossNormal * 0.001f;

                        crossVector = Vector.Zero;

                        // Plane of collision
                        Geometry.Primitives.Plane collisionPlane = new Geometry.Primitives.Plane((thisBody.LastPosition + crossVector) - collision.Position, collision.Position);
                        // The part of the movement that went past the plane is dropped; only the
                        // part lying in the plane is kept, so the body slides along the surface.
                        float rsqDist = collisionPlane.DistanceTo(thisBody.Position);
                        Vector repositionedPosition = thisBody.Position - rsqDist * collisionPlane.Normal;
                        Vector remainderVec = repositionedPosition - collision.Position;
                        thisBody.Position = thisBody.LastPosition + remainderVec;
                        // Clearing the contact is required, or the next pass would separate
                        // against a stale hit.
                        thisBody.Collision = null;
                    }
                    // Since no collision occured, set last position to current position to allow next iteration to begin with fresh movement
                    else
                        thisBody.LastPosition = thisBody.Position;

                    // If the first body still has movement left, add it to the bodies that has some collision response left.
                    // Else, simply move it back to where it was last tick, because the movement will just end up repeating itself in the next iteration.
                    if (thisBody.Movement.Length > 1.0000001e-05f)
                    {
                        // The tolerance just above 1e-5 stops tiny leftover slides from looping;
                        // below it the body is snapped back to LastPosition.
                        if (!collidingBodies.Contains(thisBody))
                            collidingBodies.Add(thisBody);
                    }
                    else
                        thisBody.Position = thisBody.LastPosition;
                }

                // If the integration has been through more than the maximum iterations, we don't perform anymore collisions, but just leave them in their last position.
                if (iterations >= MaxPhysicsIterations)
                {
                    // After 100 passes any body still sliding is returned to its last resolved
                    // position instead of being resolved further.
                    for (int i = 0; i < collidingBodies.Count; i++)
                    {
                        Body<T> thisBody = collidingBodies[i];
                        if (thisBody.PositionChanged)
                            thisBody.Position = thisBody.LastPosition;
                    }
                    collidingBodies.Clear();
                }
                // The lists are swapped so the bodies still moving become the next pass's input
                // without allocating a new list.
                movingBodies.Clear();
                var temp = movingBodies;
                movingBodies = collidingBodies;
                collidingBodies = temp;
            }
        }

        public void Clear()
        {
            bodies.Clear();
        }

        /// <summary>
        /// Expects two integer-convertible bounds; each active pair with an index inside the range
        /// is tested once, by whichever body moved.
        /// </summary>
        private void DetectCallback(Object firstObj, Object lastObj)
        {
            int first = Convert.ToInt32(firstObj);
            int last = Convert.ToInt32(lastObj);

            for (int i = first; i < last; i++)
            {
                if (bodies[i].IsActive)
                {
                    for (int j = i + 1; j < bodies.Count; j++)
                    {
                        Body<T> otherBody = bodies[j];
                        if (!otherBody.IsActive)
                            continue;

                        if (bodies[i].PositionChanged)
                            bodies[i].ProcessCollision(otherBody);
                        else if (otherBody.PositionChanged)
                            otherBody.ProcessCollision(bodies[i]);
                    }
                }
            }
        }
    }
}
