using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class BuffTests
	{
		[Fact]
		public void AStunHoldsTheUnitForItsDurationAndThenEnds()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			Grunt grunt = new Grunt();
			level.Add(grunt);
			level.ProcessAddRemoveEntities();
			level.Player = new Human();

			StunningBuff stun = new StunningBuff(null, 0.2f, "");
			stun.Activate(grunt);
			// The time module runs twice, so the first frame counts no time from earlier tests.
			Time time = Factory.Create<Time>();
			time.Run();
			time.Run();
			grunt.Tick();
			Assert.True(grunt.BuffProperties.Stunned);
			Assert.Contains(stun, grunt.ActiveBuffs);

			float seconds = 0;
			for (int frame = 0; frame < 60 && grunt.ActiveBuffs.Contains(stun); frame++)
			{
				Thread.Sleep(16);
				time.Run();
				seconds += Time.Delta;
				grunt.Tick();
			}
			Assert.InRange(seconds, 0.2f, 0.4f);
			Assert.False(stun.IsActive);
			Assert.DoesNotContain(stun, grunt.ActiveBuffs);
			Assert.False(grunt.BuffProperties.Stunned);
		}

		[Fact]
		public void AnEnergyRefillGivesItsAmountOnceItsIntervalPasses()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			Grunt grunt = new Grunt();
			level.Add(grunt);
			level.ProcessAddRemoveEntities();
			grunt.MaxHealth = 1000;
			grunt.MaxEnergy = 100;
			grunt.Energy = 0;

			EnergyRefillBuff refill = new EnergyRefillBuff { Modifier = 10, Interval = 0.05f };
			refill.Activate(grunt);
			Time time = Factory.Create<Time>();
			time.Run();
			for (int frame = 0; frame < 60 && grunt.Energy == 0; frame++)
			{
				Thread.Sleep(16);
				time.Run();
				refill.Tick();
			}
			Assert.Equal(10, grunt.Energy);
		}
	}
}
