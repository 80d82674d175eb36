/*
 * A recommendation holds a type, a probability and an optional value, all set only by the
 * constructors. GetRecommendation casts the stored value to the caller's chosen type.
 */
using System;

namespace Soulcraft.Helpers.Recommendations
{
	public class Recommendation
	{
		public RecommendationType Type { get; protected set; }
		public object Value { get; protected set; }

		public float Probability { get; protected set; }


		public Recommendation (RecommendationType type, float probability) : this(type, probability, null)
		{
		}

		public Recommendation (RecommendationType type, float probability, object recommendation)
		{
			Type = type;
			Probability = probability;
			Value = recommendation;
		}

		/// <summary>
		/// A mismatched type throws InvalidCastException, and a null value cast to a value type
		/// throws as well.
		/// </summary>
		public RecommendationValueType GetRecommendation<RecommendationValueType>()
		{
			return (RecommendationValueType)Value;
		}
	}
}
