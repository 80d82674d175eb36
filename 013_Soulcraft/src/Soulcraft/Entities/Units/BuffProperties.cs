/*
 * Holds a unit's stat accumulators as public fields and converts them into the multipliers used
 * for damage, defence, cooldowns, energy and movement. Each getter reads the current field value,
 * so it reflects whatever was added to the fields since the last ResetAccumulators call.
 * Percentage stats use one of two shapes. The linear shape is 1 + x/100. The diminishing shape is
 * 1/(x/k + 1), which shrinks towards zero but never reaches it for positive x. ResetAccumulators
 * restores the base values, except ForceUp, which decays instead of being cleared.
 */
using Soulcraft.Helpers;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Entities.Units
{
    [Android.Runtime.Preserve(AllMembers = true)]
	public class BuffProperties
	{
		public float WeaponDamage;
		public float MagicDamage;
		public float Damage;
		public float Armor;
		public float MagicResistance;
		public float MovementSpeed;
		public float ForceUp;
		public float CooldownReduction;
		public float MaximumEnergy;
		public float MaximumHealth;
		public float EnergyCostReduction;
		public float EnergyRegeneration;
		public float CriticalChance;
		public float CriticalDamage;
		public float BlockChance;
		public float StunChance;
		public float SlowChance;
		public bool HideModel;
		public bool Invisible;
		public bool Invincible;
		public float SoulSuckRange;
		public float DashForward;
		public float EnergyBurn;
		public float DamageReduction;
		public float MovementSpeedReduction;
		public bool Stunned;
		public bool InterruptedActive;
		public bool InterruptedMovement;
		public bool InterruptedCharge;
		public Vector Knockback;
		public float BonusGoldPercent;
		public float Tenacity;
		public float LifeSteal;
		public float DropRewardModifier;
		public float EnergyAbsorption;
		public float BarbwireDamage;

		public float GetDamageMultiplier()
		{
			return 1 + Damage / 100;
		}

		/// <summary>
		/// With Armor equal to GetValueForLevel(40, damageLevel), this gives 1/(1+1) = 0.5, so
		/// damage is halved. Zero armour gives 1. The divisor scales with the attacker's level, so
		/// the same armour protects less against higher levels.
		/// </summary>
		public float GetArmorMultiplier(int damageLevel)
		{
			return 1 / (Armor / UnitHelper.GetValueForLevel(40, damageLevel) + 1);
		}

		public float GetMagicResistanceMultiplier(int damageLevel)
		{
			return 1 / (MagicResistance / UnitHelper.GetValueForLevel(40, damageLevel) + 1);
		}

		public float GetMovementSpeedMultiplier()
		{
			return 1 + MovementSpeed / 100;
		}

		public float GetCooldownReductionMultiplier()
		{
			// CooldownReduction 200 gives 1/(1+1) = 0.5 and 0 gives 1. Larger values keep
			// shrinking the multiplier without ever reaching zero.
			return 1 / (CooldownReduction / 200 + 1);
		}

		public float GetEnergyCostReductionMultiplier()
		{
			return 1 / (EnergyCostReduction / 200 + 1);
		}

		public float GetCriticalChanceMultiplier()
		{
			// With the reset default of 5, this gives 0.05.
			return CriticalChance / 100;
		}

		public float GetCriticalDamageMultiplier()
		{
			return 1 + CriticalDamage / 100;
		}

		public float GetBlockChanceMultiplier()
		{
			// This is the complement of the diminishing shape. BlockChance 200 gives 1 - 0.5 =
			// 0.5, 0 gives 0, and larger values approach but never reach 1.
			return 1 - 1 / (BlockChance / 200 + 1);
		}

		public float GetStunChanceMultiplier()
		{
			return 1 - 1/ (StunChance / 200 + 1);
		}

		public float GetSlowChanceMultiplier()
		{
			return SlowChance / 100;
		}

		public float GetMovementSpeedReductionMultiplier()
		{
			// The clamp at 0 means reductions above 100 stop movement instead of reversing it.
			return MathHelper.Max(0, 1 - MovementSpeedReduction / 100);
		}

		public float GetStunnedMultiplier()
		{
			return Stunned ? 0 : 1;
		}

		public float ExtraExperience
		{
			get;
			set;
		}

		/// <summary>
		/// Resets all accumulators to their default values.
		/// </summary>
		public void ResetAccumulators(int unitLevel, bool isEnemy)
		{
			// Non-enemies start with Damage equal to their level, so a level 10 unit has a damage
			// multiplier of 1.1. Enemies start at 0.
			Damage = isEnemy ? 0 : unitLevel;
			Armor = 0;
			MagicResistance = 0;
			MovementSpeed = 0;
			CooldownReduction = 0;
			MaximumHealth = 0;
			MaximumEnergy = 0;
			EnergyCostReduction = 0;
			EnergyRegeneration = UnitHelper.GetValueForLevel(1, unitLevel, isEnemy);
			// These base values give a 5% critical chance and a critical damage multiplier of 1.5.
			CriticalChance = 5;
			CriticalDamage = 50;
			BlockChance = 0;
			StunChance = 0;
			SlowChance = 0;
			EnergyBurn = 0;
			MovementSpeedReduction = 0;
			Stunned = false;
			InterruptedMovement = false;
			InterruptedCharge = false;
			InterruptedActive = false;
			HideModel = false;
			Invisible = false;
			Invincible = false;
			SoulSuckRange = 1.0f;
			Knockback = Vector.Zero;
			DashForward = 0;
			DamageReduction = 0;

			WeaponDamage = 0;
			MagicDamage = 0;

			// ForceUp is not cleared here. It falls by 45 per second, scaled by Time.Delta, while
			// it is above -50, so it can overshoot -50 by at most one frame's step.
			if (ForceUp > -50)
			{
				ForceUp -= 45 * Time.Delta;
			}

			BonusGoldPercent = 0;
			Tenacity = 0;
			LifeSteal = 0;
			DropRewardModifier = 0;
			EnergyAbsorption = 0;
			BarbwireDamage = 0;

			ExtraExperience = 0;
		}
	}
}
