using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Entities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Level;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class LevelTests
	{
		[Fact]
		public void ALevelFileWithASpawnPointAndAWaveLoadsAndItsWaveSpawnsAndEndsTheLevel()
		{
			new HostSteps();
			Time time = Factory.Create<Time>();
			SoulcraftLevel level = new SoulcraftLevel(Path.Combine(AppContext.BaseDirectory, "World", "SmallLevel.xml"));
			Assert.Equal(1, level.GetPlayerSpawnPointCount());
			Assert.Equal(new Vector(2, 2, 0), level.GetPlayerSpawnPoint().Position);

			level.ProcessAddRemoveEntities();
			WaveTrigger trigger = null;
			level.ForEachEntity(entity => { trigger = trigger ?? entity as WaveTrigger; return true; });
			Assert.NotNull(trigger);
			Assert.Single(trigger.SpawnPointList);
			Assert.Equal(new Vector(12, 2, 0), trigger.SpawnPointList[0].Position);
			IList<BaseEnemy> wave = trigger.WaveContainer.WaveList[0].GetEnemies();
			Assert.Equal(2, wave.Count);
			Assert.All(wave, enemy => Assert.IsType<Grunt>(enemy));

			// Started, the level spawns the wave at its spawn point after the wave's delay.
			level.StartLevel();
			time.Run();
			for (int frame = 0; frame < 150 && level.EnemyCount < 2; frame++)
			{
				Thread.Sleep(16);
				time.Run();
				level.Tick();
			}
			Assert.Equal(2, level.EnemyCount);
			Assert.All(wave, enemy => Assert.True((enemy.Position - new Vector(12, 2, 0)).Length < 3));

			// With the wave dead the trigger's action wins the level.
			foreach (BaseEnemy enemy in wave)
			{
				enemy.Health = 0;
			}
			time.Run();
			level.Tick();
			Assert.True(trigger.IsFinished);
			Assert.True(level.LevelWon);
		}

		[Fact]
		public void AModeLevelUnlocksAtTheLevelItShowsAsRequired()
		{
			new HostSteps();
			Soulcraft.Progress.ProgressManager.Instance.Load(true);
			foreach (string mode in new[] { "Gamemode02", "Gamemode03", "Gamemode04" })
			{
				MetaLevel level = new MetaLevel { ModeIconName = mode };
				int required = level.GetRequiredLevel();
				Assert.False(level.Unlocked(required - 1));
				Assert.True(level.Unlocked(required));
			}
		}

		[Fact]
		public void AWaterPlaneGivesItsMapsAndColourToItsMaterial()
		{
			new HostSteps();
			BackgroundPlane plane = new BackgroundPlane(10, 10, 0, "lava_new_Tileable", true);
			plane.WaterNormalMap = "WaterNormals";
			plane.ReflectionCubeMap = "SkyCube";
			plane.WaterColor = Color.Blue;

			Assert.Equal("WaterNormals", plane.material.Data.NormalMapName);
			Assert.Equal("SkyCube", plane.material.Data.ReflectionCubeMapName);
			Assert.Equal(Color.Blue, plane.material.Data.WaterColor);
		}

		[Fact]
		public void AWaterPlaneKeepsItsAdvancedShaderThroughSaving()
		{
			new HostSteps();
			BackgroundPlane plane = new BackgroundPlane(10, 10, 0, "lava_new_Tileable", true);
			plane.AdvancedWaterShader = true;

			XmlNode root = new XmlNode("Level", false);
			XmlInfo info = new XmlInfo(root, SoulcraftLevel.XmlVersion, LoadSaveMode.InstanceMode);
			XmlNode node = plane.SaveToXml(root, info);
			BackgroundPlane loaded = new XmlInfo(root).LoadFromXml<BackgroundPlane>(node);

			Assert.True(loaded.AdvancedWaterShader);
			Assert.Equal("TexturedShader3DWater", loaded.material.Data.ShaderName);
		}
	}
}
