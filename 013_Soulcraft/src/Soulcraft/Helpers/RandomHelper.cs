using Delta.Utilities.Datatypes;
using System;
using System.Collections.Generic;

namespace Soulcraft.Helpers
{
  public static class RandomHelper
  {
    /// <summary>
    /// 0 up to but not including max, as the engine's RandomHelper gives it.
    /// </summary>
    public static int RandomInt(int max)
    {
      return Delta.Utilities.Helpers.RandomHelper.RandomInt(max);
    }

    /// <summary>
    /// min up to but not including max, as the engine's RandomHelper gives it.
    /// </summary>
    public static int RandomInt(int min, int max)
    {
      return Delta.Utilities.Helpers.RandomHelper.RandomInt(min, max);
    }

    public static float RandomFloat(float min, float max)
    {
      return Delta.Utilities.Helpers.RandomHelper.RandomFloat(min, max);
    }

    /// <summary>
    /// Index of the list picked with a chance in proportion to its factor.
    /// </summary>
    public static int GetRandomValueWithFactors(List<int> factors)
    {
      return Delta.Utilities.Helpers.RandomHelper.GetRandomValueWithFactors(factors);
    }

    /// <summary>
    /// Returns a random position within the x/y plane (z = 0)
    /// Pass in the translation vector you'd like your offsetVEctor to start at
    /// </summary>
    public static Vector GetRandomPosition2D(Vector startPosition, float radiusOffset)
    {
      return GetRandomPosition2D(startPosition, 0.0f, radiusOffset);
    }

    public static Vector GetRandomPosition2D(Vector startPosition, float minRadiusOffset, float maxRadiusOffset)
    {
      Vector offsetVector = new Vector(Delta.Utilities.Helpers.RandomHelper.RandomFloat(-1.0f, 1.0f), Delta.Utilities.Helpers.RandomHelper.RandomFloat(-1.0f, 1.0f), 0.0f);
      offsetVector.Normalize();

      float offsetDistance = Delta.Utilities.Helpers.RandomHelper.RandomFloat(minRadiusOffset, maxRadiusOffset);

      return startPosition + offsetVector * offsetDistance;
    }

    /// <summary>
    /// Weights are read on a 0..100 scale, matching what AnimationGroup fills in when every weight
    /// is zero.
    /// </summary>
    public static int GetProbabilityIndex(params float[] probabilities)
    {
      return GetProbabilityIndex(probabilities, 100.0f);
    }

    public static int GetProbabilityIndex(float[] probabilities, float maxProperbility)
    {
      if (probabilities != null)
      {
        float minProberbility = 0.0f;
        float sumProbability = 0.0f;
        for (int i = 0; i < probabilities.Length; i++)
        {
          sumProbability += probabilities[i];
        }

        // A weight sum above the maximum widens the roll range, so weights are then used in
        // proportion instead of being cut off.
        if (sumProbability > maxProperbility)
        {
          maxProperbility = sumProbability;
        }

        float random = Delta.Utilities.Helpers.RandomHelper.RandomFloat(minProberbility, maxProperbility);

        // With weights summing below the maximum, a roll in the uncovered part returns -1, meaning
        // no entry.
        if (random > sumProbability)
        {
          return -1;
        }

        float lastProbability = minProberbility;
        for (int i = 0; i < probabilities.Length; i++)
        {
          // Each entry owns the half-open range (start, start + weight], so zero-weight entries
          // are never picked, and an exact roll of 0 matches none of them and gives -1.
          if (random > lastProbability && random <= probabilities[i] + lastProbability)
          {
            return i;
          }

          lastProbability += probabilities[i];
        }

      }

      // A null array also returns -1.
      return -1;
    }
  }
}
