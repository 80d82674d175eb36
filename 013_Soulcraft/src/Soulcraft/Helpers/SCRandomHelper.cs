/*
 * Picks random points on the XY plane around a given position, at a distance drawn between a
 * minimum and a maximum radius.
 */
using System;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Helpers
{
	public static class SCRandomHelper
	{
		/// <summary>
		/// Returns a random position around a start point.
		/// </summary>
		/// <param name="startPosition">Start position.</param>
		/// <param name="radiusOffset">Max radius offset.</param>
		/// <returns>Random vector with offset.</returns>
		public static Vector GetRandomPosition2D(Vector startPosition, float radiusOffset)
		{
			// A minimum of 0 lets the point land anywhere from the centre out to radiusOffset.
			return GetRandomPosition2D(startPosition, 0, radiusOffset);
		}

		/// <summary>
		/// Returns a random position around a start point.
		/// </summary>
		/// <param name="startPosition">Start position.</param>
		/// <param name="minRadiusOffset">Minimum radius offset.</param>
		/// <param name="maxRadiusOffset">Maximum radius offset.</param>
		/// <returns>Random vector with offset.</returns>
		public static Vector GetRandomPosition2D(Vector startPosition, float minRadiusOffset, float maxRadiusOffset)
		{
			Vector randomVector = new Vector(RandomHelper.RandomFloat(-1.0f, 1.0f), RandomHelper.RandomFloat(-1.0f, 1.0f), 0);
			// Normalising reduces the random X/Y pair to a unit direction, so the distance comes
			// only from randomOffset. Z stays 0, which keeps startPosition's Z in the result.
			randomVector.Normalize();
			float randomOffset = RandomHelper.RandomFloat(minRadiusOffset, maxRadiusOffset);
			return startPosition + randomVector * randomOffset;
		}
	}
}
