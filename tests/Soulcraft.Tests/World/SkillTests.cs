using System.Threading;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Enemies.CannonFodderEnemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MovementSkills;
using Soulcraft.Skills.Shapes.Basic;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class SkillTests
	{
		/// <summary>
		/// A player drawn with the angel's animation info, which names the blank animation and no
		/// animation in it.
		/// </summary>
		private class BlankArtPlayer : Human
		{
			public BlankArtPlayer()
			{
				animationMetaNames = new[] { "AngelAnimationInfo" };
			}
		}

		/// <summary>
		/// Runs the game's time in frames and ticks the skill in each, while the condition holds,
		/// for a second at most. Gives the seconds that passed.
		/// </summary>
		private static float TickWhile(ActiveSkill skill, System.Func<bool> condition)
		{
			Time time = Factory.Create<Time>();
			time.Run();
			time.Run();
			float seconds = 0;
			while (condition() && seconds < 1)
			{
				Thread.Sleep(16);
				time.Run();
				seconds += Time.Delta;
				skill.Tick();
			}
			return seconds;
		}

		[Fact]
		public void ASkillCostsItsEnergyAndWaitsForItsCooldown()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			BasePlayer player = new Human();
			level.Player = player;
			ActiveSkill magic = new BasicMagicSkill(player);
			player.SkillSystem.AddSkill(magic);
			magic.BaseEnergyCost = 30;
			magic.Cooldown = 0.2f;
			player.Energy = magic.EnergyCost * 1.5f;

			Assert.True(player.SkillSystem.ActivateSkill(EquipmentType.Amulet, player.Position));
			Assert.Equal(magic.EnergyCost * 0.5f, player.Energy, 2);
			Assert.False(magic.CanActivate);
			Assert.False(player.SkillSystem.ActivateSkill(EquipmentType.Amulet, player.Position));

			// Once the cooldown is over the skill is ready again, but the energy left is too little.
			float seconds = TickWhile(magic, () => magic.RemainingCooldown > 0);
			Assert.InRange(seconds, 0.2f, 0.4f);
			Assert.False(magic.CanActivate);
			player.Energy = magic.EnergyCost;
			Assert.True(magic.CanActivate);
		}

		[Fact]
		public void ASkillIsCastByAModelThatLacksItsAnimation()
		{
			// Blank art: the player's model has no animations, the lance names a throw to play.
			new HostSteps();
			Soulcraft.Progress.ProgressManager.Instance.Load(true);
			Soulcraft.Campaign.CampaignManager.Instance.Load(true);
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			BasePlayer player = new BlankArtPlayer();
			level.Player = player;
			player.ParentLevel = level;
			player.LoadResources();
			Assert.NotNull(player.Model);
			Assert.Null(player.Model.GetAnimationGroup("LeftHandThrow"));
			ActiveSkill lance = new LanceOfSanctuarySkill(player);
			player.SkillSystem.AddSkill(lance);
			player.Energy = lance.EnergyCost;
			lance.AnimationDuration = 0.1f;

			Assert.True(player.SkillSystem.ActivateSkill(EquipmentType.Amulet, player.Position));
			Assert.True(lance.IsActive);
			Assert.True(player.SkillSystem.SkillRunning);

			// The throw's time runs out, and the player is free to act again.
			TickWhile(lance, () => lance.RemainingAnimationDuration > 0);
			Assert.Equal(0, lance.RemainingAnimationDuration);
			Assert.False(player.SkillSystem.SkillRunning);
		}

		[Fact]
		public void TheLineOfFireGoesOnLayingFireAfterALongFrame()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			Grunt caster = new Grunt();
			level.Add(caster);
			level.ProcessAddRemoveEntities();
			ActiveSkill line = new MephistoLineOfFireSkill(caster) { ProjectileSpeed = 10, Duration = 1 };
			Time time = Factory.Create<Time>();
			time.Run();
			time.Run();
			Assert.True(line.Activate(caster.Position, true));

			// One frame of a third of a second carries the line three units on at once.
			Thread.Sleep(300);
			time.Run();
			line.Tick();
			TickWhile(line, () => true);
			level.ProcessAddRemoveEntities();
			int fires = 0;
			level.ForEachEntity(entity =>
			{
				if (entity is DamageEntity)
					fires++;
				return true;
			});
			// The line runs about ten units and lays fire along the way.
			Assert.True(fires >= 3);
		}

		[Fact]
		public void TheSwordOfDamoclesStrikesTheLivingEnemyNotANearerCorpse()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			Grunt corpse = new Grunt(new Vector(5, 0, 0));
			Grunt living = new Grunt(new Vector(7, 0, 0));
			level.Add(corpse);
			level.Add(living);
			level.ProcessAddRemoveEntities();
			BasePlayer player = new Human();
			level.Player = player;
			player.ParentLevel = level;
			corpse.Health = 0;
			living.MaxHealth = living.Health = 1000;
			player.BuffProperties.MagicDamage = 1;
			ActiveSkill sword = new SwordOfDamoclesSkill(player) { BaseDamage = 50, AoERange = 5 };
			player.Energy = sword.EnergyCost;

			Assert.True(sword.Activate(new Vector(5, 0, 0), true));
			Assert.True(living.Health < 1000);
		}

		[Fact]
		public void TheDivineChargeEndsItsEffectWithTheCharge()
		{
			new HostSteps();
			SoulcraftLevel level = new SoulcraftLevel("<empty>");
			BasePlayer player = new Human();
			level.Player = player;
			player.ParentLevel = level;
			ActiveSkill charge = new DivineChargeSkill(player) { EffectName = "ChargeTrail", Duration = 0.1f };
			player.Energy = charge.EnergyCost;

			Assert.True(charge.Activate(player.Position, true));
			TickWhile(charge, () => charge.IsActive);
			Assert.False(charge.IsActive);
			Assert.False(EditorEffect.GetEffect("ChargeTrail").Effect.IsActive);
		}
	}
}
