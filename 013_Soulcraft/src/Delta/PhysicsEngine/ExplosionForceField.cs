/*
 * Pushes bodies straight away from a point, with a strength that falls off with the square of the
 * distance. By default the sphere the field reaches is worked out from the intensity and rebuilt
 * whenever the intensity changes. When a shape is passed in, intensity changes leave that shape as
 * it is. Moving the position recenters the shape's sphere in either case.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.PhysicsEngine
{
    public class ExplosionForceField : ForceField
    {
        const float MinimumIntensity = 0.1f;

        Vector position;

        float intensity;

        bool autoShape;

        public Vector Position
        {
            get => position;

            set
            {
                if (position != value)
                {
                    position = value;
                    Shape.Sphere.Center = position;
                }
            }
        }

        public float Intensity
        {
            get => intensity;

            set
            {
                if (intensity != value)
                {
                    intensity = value;
                    if (autoShape)
                        Shape = CalculateForceFieldShape(Position, intensity);
                }
            }
        }

        /// <summary>
        /// Returning false means the base Apply never skips this field, even when Enabled is false.
        /// </summary>
        public override bool UpdatesPerFrame
        {
            get => false;
        }

        internal ExplosionForceField(Vector position, float intensity)
            : base(CalculateForceFieldShape(position, intensity))
        {
            autoShape = true;
            this.position = position;
            this.intensity = intensity;
        }

        internal ExplosionForceField(Vector position, float intensity, ForceFieldShape forceFieldShape)
            : base(forceFieldShape)
        {
            autoShape = false;
            this.position = position;
            this.intensity = intensity;
        }

        static ForceFieldShape CalculateForceFieldShape(Vector position, float intensity)
        {
            // This is the radius where Intensity / distance² drops to MinimumIntensity: intensity
            // 10 gives sqrt(10 / 0.1) = 10, and 10 / 10² = 0.1 at the edge.
            float radius = MathHelper.Sqrt(intensity / MinimumIntensity);
            return new ForceFieldShape(position, radius);
        }

        protected override void ApplyForce(PhysicsBody body)
        {
            Vector offset = body.Position - Position;
            float lengthSquared = offset.LengthSquared;
            // A body at or almost at the center has no usable direction and would divide by nearly
            // zero, so it gets a straight push along z instead.
            if (lengthSquared > Epsilon)
            {
                float distance = MathHelper.Sqrt(lengthSquared);
                // offset / |offset|³ gives a push pointing away from the center with strength
                // Intensity / distance².
                body.ApplyLinearImpulse(offset * (Intensity / (lengthSquared * distance)));
            }
            else
                body.ApplyLinearImpulse(new Vector(0, 0, Intensity));
        }
    }
}
