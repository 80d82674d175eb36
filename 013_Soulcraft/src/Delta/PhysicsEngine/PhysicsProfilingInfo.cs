/*
 * Plain container for physics step statistics: counts of objects, collisions and vertices, plus
 * timings for each phase of an update.
 */
namespace Delta.PhysicsEngine
{
    public class PhysicsProfilingInfo
    {
        public int NumberOfObjects;
        public int NarrowPhaseCollisions;
        public int BroadPhaseCollisions;
        public int NumberOfVertices;

        public float CleanUpTime;
        public float BroadPhaseCollisionTime;
        public float NarrowPhaseCollisionTime;
        public float ApplyForcesTime;
        public float ApplyImpulsesTime;
        public float UpdatePositionsTime;
        public float UpdateTime;
    }
}
