/*
 * Base for effects that push bodies. A subclass supplies the shape that selects bodies and the
 * ApplyForce step. Apply walks the selected bodies and forces each non-static one that is awake.
 * With ForceWakeUp set, it forces every non-static one, waking it first.
 */
using Delta.PhysicsEngine.Enums;

namespace Delta.PhysicsEngine
{
    public abstract class ForceField
    {       
        public const float Epsilon = 1e-7f;
        public ForceFieldShape Shape { get; protected set; }
        public bool ForceWakeUp { get; set; }
        public bool Enabled { get; set; }
        public bool IsRemoved { get; internal set; }
        public abstract bool UpdatesPerFrame { get; }

        public ForceField(ForceFieldShape forceFieldShape)
        {
            ForceWakeUp = true;
            Shape = forceFieldShape;
        }

        public void AddToSimulation()
        {
            // Only goes ahead once IsRemoved is true; a newly built field starts false and returns
            // here.
            if (!IsRemoved) return;
            Physics.Instance.AddForceField(this);
        }

        public void Apply()
        {
            // Fields that update per frame are skipped while disabled; the others run whatever
            // Enabled says.
            if (!Enabled && UpdatesPerFrame) return;
            Shape.ForEachBody(
                delegate (PhysicsBody body)
                {
                    if (!body.IsStatic)
                    {
                        if (body.IsActive || ForceWakeUp)
                        {
                            if (ForceWakeUp)
                                body.IsActive = true;
                            ApplyForce(body);
                        }
                    }
                    return true;
                }
            );
        }

        protected abstract void ApplyForce(PhysicsBody body);
    }
}
