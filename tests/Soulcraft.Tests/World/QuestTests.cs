using System.Collections.Generic;
using System.IO;
using BralaVan;
using BralaVan.Dynamic;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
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
			player.ParentLevel = level;
			QuestManager quests = new QuestManager(player);
			quests.AddQuest(new KillQuest { QuestId = "kill", EnemyName = "Grunt", KillCount = 2, EndLevel = true });
			Assert.True(quests.HasQuestState("kill", QuestState.Inactive));
			quests.ActivateQuest("kill");
			Factory.Create<Time>().Run();

			// A grunt counts, a hell hound does not.
			quests.AddQuestEvent(new KillEvent(new Grunt(), null, Time.Milliseconds));
			quests.AddQuestEvent(new KillEvent(new HellHound(), null, Time.Milliseconds));
			quests.Tick();
			Assert.True(quests.HasQuestState("kill", QuestState.Active));
			Assert.False(level.LevelWon);

			quests.AddQuestEvent(new KillEvent(new Grunt(), null, Time.Milliseconds));
			quests.Tick();
			Assert.True(quests.HasQuestState("kill", QuestState.Solved));
			Assert.True(level.LevelWon);
		}

		[Fact]
		public void ALevelFinishQuestSentToAnotherPlayerIsSolvedThereByEndingItsLevel()
		{
			MemoryStream stream = new MemoryStream();
			ObjectHelper.WriteToStream(new BinaryWriter(stream), ReadWriteMode.Full, new LevelFinishQuest { QuestId = "finish", LevelNumber = 3, NeedToWin = false });
			stream.Position = 0;
			Quest received = ObjectHelper.ReadFromStream<Quest>(new BinaryReader(stream), ReadWriteMode.Full);
			received.SetState(QuestState.Active);

			received.ProcessEvents(new List<QuestEvent> { new LevelEndEvent(3, false) });
			Assert.Equal(QuestState.Solved, received.State);
		}
	}
}
