/*
 * Checks that a kill quest stays inactive until it is activated, counts only the enemies it names,
 * becomes solved on the last required kill and then wins the level. Kill events are queued on the
 * QuestManager and only take effect when its Tick runs.
 */
using BralaVan;
using BralaVan.Dynamic;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Quests;
using Soulcraft.Quests.Events;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class QuestTests
	{
		[Fact]
		public void AKillQuestCountsItsKillsAndTheLastOneSolvesItAndEndsTheLevel()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			BasePlayer player = new Human();
			// The quest manager only receives the player, so the level that should be won is
			// linked through the player's ParentLevel.
			player.ParentLevel = level;
			QuestManager quests = new QuestManager(player);
			quests.AddQuest(new KillQuest { QuestId = "kill", EnemyName = "Grunt", KillCount = 2, EndLevel = true });
			Assert.True(quests.HasQuestState("kill", QuestState.Inactive));
			quests.ActivateQuest("kill");
			// Running Time once gives Time.Milliseconds a current value to stamp the kill events
			// with.
			Factory.Create<Time>().Run();

			// A grunt counts, a hell hound does not.
			quests.AddQuestEvent(new KillEvent(new Grunt(), null, Time.Milliseconds));
			quests.AddQuestEvent(new KillEvent(new HellHound(), null, Time.Milliseconds));
			// One grunt of the two needed has counted and the hell hound has not, so the quest is
			// still active and the level not won.
			quests.Tick();
			Assert.True(quests.HasQuestState("kill", QuestState.Active));
			Assert.False(level.LevelWon);

			quests.AddQuestEvent(new KillEvent(new Grunt(), null, Time.Milliseconds));
			quests.Tick();
			Assert.True(quests.HasQuestState("kill", QuestState.Solved));
			// The second grunt reaches KillCount 2, and with EndLevel set, solving the quest wins
			// the level.
			Assert.True(level.LevelWon);
		}
	}
}
