/*
 * Plain struct that pairs a float time span with a float maximum value.
 */
using System;

namespace Delta.Rendering.Effects
{
    public struct TimeBasedValue
    {
        public float TimeSpan;
        public float MaxValue;
    }
}
