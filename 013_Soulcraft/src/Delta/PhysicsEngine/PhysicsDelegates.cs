using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;

namespace Delta.PhysicsEngine
{
    /// <summary>
    /// Call this if you process a callback in your game loop for invalid objects such as removed particle actors (delayed remove) and inactive jitter rigid bodies
	/// for example foreach(PhysicsCollisionDelegate process in onCollisionInvalid) { process(A,B); x = onCollisionInvalid.Remove(process);}
    /// </summary>
    public delegate bool PhysicsCollisionDelegate(PhysicsBody collisionObjectA, PhysicsBody collisionObjectB);

    /// <summary>
    /// Initial delegate for Actor Collisions - Notify if collision info is needed
	/// PhysicsAfterCollisionDelegate without data (data = null)
	/// PhysicsCollisionDelegate data not null
	/// if data not cleared will fire up to two ticks unkown behaviour
    /// </summary>
    public delegate void PhysicsAfterCollisionDelegate(PhysicsBody collisionObjectA, PhysicsBody collisionObjectB);

    /// <summary>
    /// Delegate if a collision is over
    /// </summary>
    public delegate void PhysicsSeparationDelegate(PhysicsBody collisionObjectA, PhysicsBody collisionObjectB);
}
