/*
 * Moves a position in a straight line toward the target by at most changeSpeed times Time.Delta
 * per call.
 */
using Delta.Utilities.Datatypes;
using BralaVan;

namespace Soulcraft.Multiplayer.Interpolation;

public class PositionInterpolator : BaseInterpolator<Vector>
{
    public PositionInterpolator(float changeSpeed)
        : base(changeSpeed)
    {
    }

    public override Vector Interpolate(Vector currentValue)
    {
        if (!Enabled)
        {
            return currentValue;
        }

        Vector delta = targetValue - currentValue;
        // Example: with a step of 1 and a distance of 3, the position moves 1 along the normalized
        // offset. At a distance of 1 or less it returns the target and disables itself.
        if (delta.Length <= changeSpeed * Time.Delta)
        {
            Enabled = false;
            return targetValue;
        }

        delta.Normalize();
        return currentValue + delta * (changeSpeed * Time.Delta);
    }
}
