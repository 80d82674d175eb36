/*
 * Checks the level at the edges of the experience table: level 2 starts exactly at its required
 * experience, and values past the top clamp to MaxLevel in both directions. Having no collection,
 * it shares no engine state.
 */
using Soulcraft.Helpers;
using Xunit;

namespace Soulcraft.Tests.Game
{
	public class ExperienceTests
	{
		[Fact]
		public void TheLevelComesFromTheExperienceReached()
		{
			Assert.Equal(1, UnitHelper.GetLevelFromExperience(0));
			long level2 = UnitHelper.GetExperienceFromLevel(2);
			Assert.Equal(1, UnitHelper.GetLevelFromExperience(level2 - 1));
			Assert.Equal(2, UnitHelper.GetLevelFromExperience(level2));
			Assert.Equal(UnitHelper.MaxLevel, UnitHelper.GetLevelFromExperience(long.MaxValue));
			Assert.Equal(UnitHelper.GetExperienceFromLevel(UnitHelper.MaxLevel),
				UnitHelper.GetExperienceFromLevel(UnitHelper.MaxLevel + 5));
		}
	}
}
