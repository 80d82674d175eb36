/*
 * Holds a collision callback together with the two bodies it concerns so the callback can be fired
 * later by calling Run; a null callback makes Run do nothing.
 */
namespace Delta.PhysicsEngine
{
    public class DeferredCollision
    {
        readonly PhysicsAfterCollisionDelegate collisionEvent;

        readonly PhysicsBody bodyA;

        readonly PhysicsBody bodyB;

        public DeferredCollision(PhysicsAfterCollisionDelegate collisionEvent, PhysicsBody bodyA, PhysicsBody bodyB)
        {
            this.collisionEvent = collisionEvent;
            this.bodyA = bodyA;
            this.bodyB = bodyB;
        }

        public void Run()
        {
            if (collisionEvent is not null)
                collisionEvent.Invoke(bodyA, bodyB);
        }
    }
}
