/*
 * Pushes bodies with a wind force every frame. ApplyForce skips bodies heavier than maxMass when a
 * mass limit is set, then applies either the base force or the base force scaled by smoothed noise
 * sampled at the body's X and Y, so nearby bodies get similar gusts. The public constructor gives
 * constant wind with no mass limit.
 */
using Delta.Utilities.Datatypes;

namespace Delta.PhysicsEngine
{
    public class WindForceField : ForceField
    {
        Vector baseWindForce;

        float maxVariation;
        float maxVariationHalf;
        float maxMass;

        public override bool UpdatesPerFrame
        {
            get { return true; }
        }

        public WindForceField(Vector baseWindForce)
            : this(baseWindForce, 0, 0)
        {
        }

        internal WindForceField(Vector baseWindForce, float maxVariation, float maxMass)
            : base(new ForceFieldShape())
        {
            this.baseWindForce = baseWindForce;
            this.maxVariation = maxVariation;
            this.maxMass = maxMass;
            this.maxVariationHalf = maxVariation / 2;
        }

        private float Noise(float x, float y)
        {
            // The coordinates are combined and truncated to int, so the noise changes in steps
            // rather than continuously.
            int n = (int)(x + y * 57f);
            n = (n << 13) ^ n;

            // Masking to 31 bits and dividing by 2^30 gives 0 up to just under 2, so the result
            // lies between just above -1 and 1.
            return (1.0f - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824.0f);
        }

        private float SmoothedNoise(float x, float y)
        {
            // Weights sum to one (4/16 + 4/8 + 1/4), so the smoothed value stays within the raw
            // noise range.
            float corners = (Noise(x - 1, y - 1) + Noise(x + 1, y - 1) + Noise(x - 1, y + 1) + Noise(x + 1, y + 1)) / 16f;
            float sides = (Noise(x - 1, y) + Noise(x + 1, y) + Noise(x, y - 1) + Noise(x, y + 1)) / 8f;
            float center = Noise(x, y) / 4f;

            return corners + sides + center;
        }

        protected override void ApplyForce(PhysicsBody body)
        {
            // A maxMass of zero or less disables the mass filter.
            if (maxMass > 0)
            {
                if (body.Mass > maxMass)
                    return;
            }

            if (maxVariation <= 0)
            {
                body.ApplyForce(this.baseWindForce);
            }
            else
            {
                // With maxVariation 0.5 and noise between -1 and 1, the force ranges from 0.5 to
                // 1.5 times the base wind.
                body.ApplyForce(baseWindForce * (1.0f + SmoothedNoise(body.Position.X, body.Position.Y) * maxVariation));
            }
        }
    }
}
