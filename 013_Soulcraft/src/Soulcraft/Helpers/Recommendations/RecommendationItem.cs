/*
 * Extends a recommendation with the item it refers to: the constructor passes type, probability
 * and the recommendation object to the base, then stores the item.
 */
using Delta.Multimedia;
using Delta.Rendering;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.Player;
using Soulcraft.Skills;
using Soulcraft.Helpers;
using Soulcraft.UI;

namespace Soulcraft.Helpers.Recommendations
{
	public class RecommendationItem : Recommendation
	{
		public Item ItemReference
		{
			get;
			private set;
		}

		public RecommendationItem (RecommendationType type, float probability, object recommendation, Item item) : base (type, probability, recommendation)
		{
			this.ItemReference = item;
		}
	}
}
