/*
 * Base for stepwise smoothing toward a target. Callers set a target, set Enabled, and pass the
 * current value to Interpolate on each call. Enabled starts false, so Interpolate returns its
 * input unchanged until it is switched on.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Helpers;

namespace Soulcraft.Multiplayer.Interpolation
{
    public abstract class BaseInterpolator<T>
    {
        public bool Enabled;

        protected T targetValue;
        protected float changeSpeed;

        public BaseInterpolator(float changeSpeed)
        {
            Enabled = false;
            this.changeSpeed = changeSpeed;
        }

        public void SetTarget(T targetValue)
        {
            this.targetValue = targetValue;
        }

        public abstract T Interpolate(T currentValue);
    }
}
