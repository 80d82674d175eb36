using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Enemies.ManiacEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class AiTests
	{
		private readonly Time time = Factory.Create<Time>();

		private void RunFrames(Grunt grunt, int frames)
		{
			for (int frame = 0; frame < frames; frame++)
			{
				Thread.Sleep(16);
				time.Run();
				grunt.Tick();
			}
		}

		/// <summary>
		/// Runs frames of about 1/60 s until the enemy reaches the state, for at most two seconds.
		/// </summary>
		private void RunUntil(Grunt grunt, UnitAIStates state)
		{
			for (int frame = 0; frame < 120 && grunt.AIState != state; frame++)
			{
				Thread.Sleep(16);
				time.Run();
				grunt.Tick();
			}
			Assert.Equal(state, grunt.AIState);
		}

		[Fact]
		public void AnEnemyWaitsThenWalksToThePlayerAndAttacksWhenItIsNear()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			Grunt grunt = new Grunt(Vector.Zero);
			level.Add(grunt);
			level.ProcessAddRemoveEntities();
			grunt.SkillSystem.Skills[0].CastingRange = 2;
			time.Run();
			time.Run();

			// After spawning the enemy idles while no player is in the level.
			RunUntil(grunt, UnitAIStates.Idle);
			RunFrames(grunt, 5);
			Assert.Equal(UnitAIStates.Idle, grunt.AIState);

			// A player far away is walked to, and the enemy comes closer.
			BasePlayer player = new Human(new Vector(20, 0, 0));
			level.Player = player;
			player.Teleport(new Vector(20, 0, 0));
			level.TeamManager.Add(player);
			RunUntil(grunt, UnitAIStates.Walk);
			RunFrames(grunt, 10);
			Assert.Equal(UnitAIStates.Walk, grunt.AIState);
			Assert.True(grunt.Position.X > 0);

			// Once the player is within the reach of its weapon, the enemy attacks.
			player.Teleport(grunt.Position + new Vector(1, 0, 0));
			RunUntil(grunt, UnitAIStates.Attack);
		}

		[Fact]
		public void AStingerWaspRevivedAfterItsBurstIsSeenAgain()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			StingerWasp wasp = new StingerWasp(Vector.Zero);
			level.Add(wasp);
			level.ProcessAddRemoveEntities();
			level.Player = new Human(new Vector(20, 0, 0));
			time.Run();

			// Two seconds after its death the wasp bursts and is hidden.
			wasp.Health = 0;
			wasp.Tick();
			Thread.Sleep(2100);
			time.Run();
			wasp.Tick();
			Assert.False(wasp.IsVisible);

			wasp.AutoResurrect = true;
			wasp.Revive();
			time.Run();
			wasp.Tick();
			Assert.True(wasp.IsVisible);
		}
	}
}
