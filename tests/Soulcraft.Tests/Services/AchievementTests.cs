/*
 * Runs the achievement path the program uses, with Play Games added and set as the active API.
 * Through the client's list of unlocked achievements, it checks that a player's first soul unlocks
 * the souls achievement but not the one for a hundred thousand.
 */
using Android.Gms.Games;
using Delta.Platforms.MonoDroid;
using Soulcraft.Engine.Achievements;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.Services
{
	[Collection("Engine")]
	public class AchievementTests
	{
		[Fact]
		public void TheFirstSoulsUnlockTheirAchievementOnPlayGamesAsTheProgramSetsItUp()
		{
			new HostSteps();
			AchievementManager.AddAPI(AchievementAPIType.Google);
			AchievementManager.SetActiveAPI(AchievementAPIType.Google);
			Assert.True(AchievementManager.AchievementPageRequired());
			Assert.Contains(AchievementAPIType.Google, AchievementManager.GetAvailableAchievementAPITypes());

			BasePlayer player = new Human();
			player.TakeSouls(1);
			// The rewards of the level are checked for the player who played it.
			AchievementManager.CheckPlayerRewards(player);

			// The cast reaches the Unlocked list that the assertions read.
			var games = (AchievementsClient)PlayGames.GetAchievementsClient(MonoDroidActivity.Current);
			Assert.Contains(SoulcraftAchievements.Player_Souls.ToString(), games.Unlocked);
			Assert.DoesNotContain(SoulcraftAchievements.Player_Souls100K.ToString(), games.Unlocked);
		}
	}
}
