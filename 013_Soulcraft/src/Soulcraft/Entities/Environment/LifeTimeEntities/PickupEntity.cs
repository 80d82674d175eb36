namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
using System;
using BralaVan;
using BralaVan.Dynamic;
using Soulcraft.Entities.Units.Player;
using Delta.Rendering.Effects;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;
using Soulcraft.Effects;
using Soulcraft.Skills;
using Soulcraft.Engine;
using Delta.Utilities.Helpers;

/// <summary>
/// Entity that can be picked up by the player.
/// </summary>
public class PickupEntity : BaseLifeTimeEntity
{
	/// <summary>
	/// Enumeration which tells the reward type of the pickup.
	/// </summary>
	public enum PickupType
	{
		/// <summary>
		/// Heals the player.
		/// </summary>
		Health,

		/// <summary>
		/// Restores energy to the player.
		/// </summary>
		Energy
	}

	/// <summary>
	/// Range the player must reach to pick it up.
	/// </summary>
	protected float hitRange;

	/// <summary>
	/// Name of the effect to trigger.
	/// </summary>
	protected string effectName;


	/// <summary>
	/// Whether this is the first run of tick.
	/// </summary>
	protected bool firstRun;

	/// <summary>
	/// Gets what the player will take.
	/// </summary>
	public PickupType RewardType
	{
		get;
		protected set;
	}

	/// <summary>
	/// Gets how much will the player obtain.
	/// </summary>
	public int RewardAmount
	{
		get;
		protected set;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PickupEntity"/> class.
	/// </summary>
	/// <param name="setCaster">Entity the buff should belong to.</param>
	/// <param name="type">What the player should obtain.</param>
	public PickupEntity(BaseUnit setCaster, PickupType type) : this(setCaster, type, 0)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PickupEntity"/> class.
	/// </summary>
	/// <param name="setCaster">Entity the buff should belong to.</param>
	/// <param name="type">What the player should obtain.</param>
	/// <param name="amount">How much will the player obtain.</param>
	public PickupEntity(BaseUnit setCaster, PickupType type, int amount) : base(setCaster, setCaster.Position + Vector.UnitZ, 15.0f)
	{
		this.hitRange = 0.25f;
		this.firstRun = true;
		this.EffectInstantDeactivate = true;
		this.RewardType = type;

		switch (type)
		{
			case PickupType.Energy:
				this.effectName = "PickupBlueEffect";
				break;
			case PickupType.Health:
				this.effectName = "PickupGreenEffect";
				break;
		}
	}

	/// <summary>
	/// Ticks the Entity.
	/// </summary>
	public override void Tick()
	{
		if (this.firstRun)
		{
			if (this.effectName != string.Empty)
			{
				this.effect = EditorEffect.Activate(this.effectName, this.Position);
			}

			this.firstRun = false;
		}

		if (this.effect != null)
		{
			// The effect bobs up and down by 0.25 units with the lifetime while the entity itself
			// stays in place.
			this.effect.Effect.Position = new Vector(this.Position.X, this.Position.Y, this.Position.Z + MathHelper.Sin(this.LifeTime * 180.0f) * 0.25f);
		}

		base.Tick();

		// Nothing is collected once the lifetime is over or the pickup is not yet in a level.
		if (this.RemainingTime > 0.0f && this.ParentLevel != null)
		{
			BasePlayer player = this.ParentLevel.Player;
			if (player != null)
			{
				float range = player.BuffProperties.SoulSuckRange;
				// Distance is measured on the ground plane only, so the 1 unit height offset from
				// spawning does not count.
				Vector dif = new Vector(player.Position.X, player.Position.Y, 0.0f) - new Vector(this.Position.X, this.Position.Y, 0.0f);				
				// Subtracting the hit radius measures to the player's edge, so larger players
				// collect from farther away.
				float length = dif.Length - player.HitRadius;

				if (length <= this.hitRange)
				{
					this.PlayerTakesReward(player);
					// Zero remaining time ends the entity so the reward is given once.
					this.RemainingTime = 0.0f;
				}
				else if (length <= range)
				{
					dif.Normalize();
					// Pull strength grows as the player gets closer, e.g. at half the range the
					// pickup moves at 0.5 of 7.5 units per second.
					float dampend = 1 - (length / range);

					this.Position += (dif * dampend * 7.5f * Time.Delta);
				}
			}
		}
	}

	/// <summary>
	/// Causes the reward to be given to the player.
	/// </summary>
	/// <param name="player">Player to be affected by the reward.</param>
	protected virtual void PlayerTakesReward(BasePlayer player)
	{
		switch (this.RewardType)
		{
			case PickupType.Energy:
				// Energy is raised by the full maximum; health below is raised by half the
				// maximum.
				player.IncreaseEnergy(player.BuffProperties.MaximumEnergy);
				break;
			case PickupType.Health:
				player.Heal(player.BuffProperties.MaximumHealth / 2.0f);
				break;
		}
	}
}
}
