/*
 * Turns a direction toward the target direction at a fixed angular rate. It works on angles from
 * AngleHelper and converts the result back into a direction vector.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using BralaVan;
using Soulcraft.Helpers;

namespace Soulcraft.Multiplayer.Interpolation
{
    public class DirectionInterpolator : BaseInterpolator<Vector>
    {
        public DirectionInterpolator(float changeSpeed)
            : base(changeSpeed)
        {
        }

        public override Vector Interpolate(Vector currentValue)
        {
            if (!Enabled)
            {
                return currentValue;
            }

            float currentAngle = AngleHelper.AngleFromDirection(currentValue);
            float targetAngle = AngleHelper.AngleFromDirection(targetValue);

            float delta = AngleHelper.DeltaBetweenAngles(currentAngle, targetAngle);

            // Example: current angle 10, target 40, changeSpeed 50 and Time.Delta 0.1 give a step
            // of 5, so the result points at angle 15. Once the remaining gap is below the step, it
            // returns the target and disables itself.
            if (MathHelper.Abs(delta) >= changeSpeed * Time.Delta)
            {
                targetAngle = currentAngle + MathHelper.Sign(delta) * changeSpeed * Time.Delta;
            }
            else
            {
                Enabled = false;
                return targetValue;
            }

            return AngleHelper.DirectionFromAngle(targetAngle);
        }
    }
}
