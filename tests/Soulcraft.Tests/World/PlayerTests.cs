/*
 * Checks three player paths. A character's hero form, boosters, defence units and defence points
 * survive a save to XML and a load back. The campaign manager links its first two levels both
 * ways. A player reused across two loads of the same level still moves in the second one.
 */
using System;
using System.IO;
using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Campaign;
using Soulcraft.Controller;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.Skills.Shapes;
using Soulcraft.Social;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class PlayerTests
	{
		[Fact]
		public void ACharacterKeepsItsHeroFormBoostersAndDefenceThroughSaving()
		{
			new HostSteps();
			BasePlayer player = new Human();
			player.ShapeId = SkinId.Viking;
			player.Booster[1] = true;
			player.DefenseUnits.Add(new DefenseEnemy(typeof(Grunt), 4));
			player.DefensePoints = 120;

			XmlNode root = new XmlNode("Account", false);
			XmlInfo info = new XmlInfo(root, AccountData.XmlVersion, LoadSaveMode.InstanceMode);
			XmlNode node = player.SaveToXml(root, info);
			// LoadSaveFinished is called on the saving XmlInfo before a new XmlInfo over the same
			// root reads the node back.
			info.LoadSaveFinished();
			BasePlayer loaded = new XmlInfo(root).LoadFromXml<BasePlayer>(node);

			Assert.Equal(SkinId.Viking, loaded.ShapeId);
			// Booster holds five flags, and only index 1 was set.
			Assert.Equal(new[] { false, true, false, false, false }, loaded.Booster);
			Assert.Single(loaded.DefenseUnits);
			Assert.Equal(typeof(Grunt), loaded.DefenseUnits[0].EnemyType);
			Assert.Equal(4, loaded.DefenseUnits[0].Level);
			Assert.Equal(120L, (long)loaded.DefensePoints);
		}

		[Fact]
		public void TheCampaignLevelBeforeTheSecondIsTheFirst()
		{
			new HostSteps();
			// Progress is loaded before the campaign, the same order the moving test uses.
			Soulcraft.Progress.ProgressManager.Instance.Load(true);
			CampaignManager.Instance.Load(true);
			// A default meta info yields the first campaign level, whose meta info in turn yields
			// the second.
			CampaignLevel first = CampaignManager.Instance.GetFollowUp(new CampaignLevelMetaInfo());
			CampaignLevel second = CampaignManager.Instance.GetFollowUp(first.MetaInfo);

			// Assert.Same requires the very same object, not just an equal level.
			Assert.Same(first, CampaignManager.Instance.GetPrevious(second.MetaInfo));
		}

		[Fact]
		public void APlayerMovesInTheSecondLevelOfASession()
		{
			new HostSteps();
			Soulcraft.Progress.ProgressManager.Instance.Load(true);
			Soulcraft.Campaign.CampaignManager.Instance.Load(true);
			Time time = Factory.Create<Time>();
			BasePlayer player = new Angel();
			player.UpdateShape();
			// The same player is handed to two freshly built levels, with the first one unloaded,
			// so state left behind by the first level must not stop movement.
			for (int round = 0; round < 2; round++)
			{
				SoulcraftLevel level = new SoulcraftLevel(Path.Combine(AppContext.BaseDirectory, "World", "SmallLevel.xml"));
				level.Player = player;
				level.ProcessAddRemoveEntities();
				for (int frame = 0; frame < 10; frame++)
				{
					Thread.Sleep(16);
					time.Run();
					// Movement input is set again before every tick.
					player.MovementData = new ControllerData(0, 1);
					level.Tick();
				}
				// The player must have left (2, 2, 0), the player spawn point in SmallLevel.xml,
				// by more than 0.1.
				Assert.True((player.Position - new Vector(2, 2, 0)).Length > 0.1f);
				level.Unload();
			}
		}
	}
}
