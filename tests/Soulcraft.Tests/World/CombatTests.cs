/*
 * Checks how a grunt takes damage: armour lowers physical hits, critical hits raise them, healing
 * is capped at maximum health, and an enemy's default weapon skill deals armour-reduced damage.
 * The shared player and grunt are set up in the constructor on a level, and each test then calls
 * TakeDamage, Heal or the weapon's Activate and Tick.
 */
using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills.ActiveSkills.EnemySkills;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	/// <summary>
	/// The tests of the "Engine" collection run one after another, which matters because they share
	/// the static Time state.
	/// </summary>
	[Collection("Engine")]
	public class CombatTests
	{
		private readonly BasePlayer player = new Human();
		private readonly Grunt grunt = new Grunt();

		/// <summary>
		/// xUnit builds a new instance for every test, so each test starts with a fresh grunt at
		/// 1000 of 1000 health.
		/// </summary>
		public CombatTests()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			level.Add(grunt);
			level.ProcessAddRemoveEntities();
			level.Player = player;
			grunt.MaxHealth = grunt.Health = 1000;
		}

		[Fact]
		public void ArmourLowersPhysicalDamageAndCriticalHitsRaiseIt()
		{
			float health = grunt.Health;
			grunt.TakeDamage(player, new Damage(1, 100, null, null, DamageType.Physical));
			// The unarmoured first hit takes the full 100, checked to two decimal places.
			Assert.Equal(health - 100, grunt.Health, 2);

			// Armour as high as the level's base value halves a physical hit.
			grunt.BuffProperties.Armor = UnitHelper.GetValueForLevel(40, 1);
			health = grunt.Health;
			grunt.TakeDamage(player, new Damage(1, 100, null, null, DamageType.Physical));
			Assert.Equal(health - 50, grunt.Health, 2);

			// A certain critical hit deals half as much again; a level 1 player adds 1 % damage.
			player.BuffProperties.ResetAccumulators(player.Level, false);
			// A chance of 100 makes the hit always critical, so the expected value is fixed: 100 ×
			// 1.01 × 1.5 × 0.5 = 75.75 lost.
			player.BuffProperties.CriticalChance = 100;
			health = grunt.Health;
			grunt.TakeDamage(player, new Damage(1, 100, null, null, DamageType.Physical));
			Assert.Equal(health - 100 * 1.01f * 1.5f * 0.5f, grunt.Health, 2);
		}

		[Fact]
		public void HealingStopsAtMaximumHealth()
		{
			grunt.TakeDamage(player, new Damage(1, 100, null, null, DamageType.Physical));
			grunt.Heal(60);
			// 1000 − 100 + 60 = 960, which is MaxHealth − 40.
			Assert.Equal(grunt.MaxHealth - 40, grunt.Health, 2);
			// Healing 1000 from 960 would overshoot, and the test expects it to stop at exactly
			// MaxHealth.
			grunt.Heal(1000);
			Assert.Equal(grunt.MaxHealth, grunt.Health);
		}

		[Fact]
		public void AnEnemysPlainWeaponHitIsLoweredByArmour()
		{
			// The enemy struck wears armour as high as the level's base value and no magic resistance,
			// so the weapon's physical hit is halved.
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			Grunt attacker = new Grunt();
			// The target is put on the player team, with its own level, so this test does not
			// touch the grunt from the constructor.
			Grunt target = new Grunt { Team = UnitTeam.Player };
			level.Add(attacker);
			level.Add(target);
			level.ProcessAddRemoveEntities();
			level.Player = new Human();
			target.MaxHealth = target.Health = 1000;
			target.BuffProperties.Armor = UnitHelper.GetValueForLevel(40, 1);
			attacker.TargetUnit = target;
			// With no critical chance, no random critical hit can change the expected 950.
			attacker.BuffProperties.CriticalChance = 0;
			attacker.BuffProperties.MagicDamage = 1;
			DefaultWeaponSkill weapon = new DefaultWeaponSkill(attacker) { BaseDamage = 100 };
			Time time = Factory.Create<Time>();
			time.Run();
			Thread.Sleep(16);
			// The module runs once, sleeps and runs again, so the frame the weapon ticks in counts
			// no time from earlier tests.
			time.Run();

			Assert.True(weapon.Activate(target.Position, true));
			weapon.Tick();
			// 1000 − 100 × 0.5 = 950 health remains.
			Assert.Equal(1000 - 100 * 0.5f, target.Health, 2);
		}
	}
}
