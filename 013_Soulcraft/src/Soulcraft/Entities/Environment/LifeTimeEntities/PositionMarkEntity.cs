namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
using System;
using BralaVan;
using BralaVan.Dynamic;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.Skills;
using Delta.Rendering.Effects;
using Soulcraft.Engine;

/// <summary>
/// Entity that marks a position and follows its caster.
/// </summary>
public class PositionMarkEntity : BaseEntity
{
	/// <summary>
	/// Effect put on top of the mark.
	/// </summary>
	protected EditorEffect effect;

	/// <summary>
	/// Name of the effect.
	/// </summary>
	private string effectName;

	/// <summary>
	/// Name of the alternative effect.
	/// </summary>
	private string alternativeEffectName;

	/// <summary>
	/// Time since last caster was alive.
	/// </summary>
	public float timeWithoutCaster;

	/// <summary>
	/// Alternative effect mark.
	/// </summary>
	private EditorEffect alternativeEffect;

	/// <summary>
	/// Caster that has created the Entity.
	/// </summary>
	private ICaster caster;

	/// <summary>
	/// Previous caster.
	/// </summary>
	public ICaster previousCaster;

	/// <summary>
	/// Initializes a new instance of the <see cref="PositionMarkEntity"/> class.
	/// </summary>
	/// <param name="setCaster">Entity the buff should belong to.</param>
	/// <param name="setPosition">Position where the Entity should spawn at.</param>
	/// <param name="setEffectName">Name of the effect played at the position.</param>
	/// <param name="setAlternativeEffectName">Name of the effect played when returning to the player.</param>
	public PositionMarkEntity(ICaster setCaster, Vector setPosition, string setEffectName, string setAlternativeEffectName)
	{
		this.IsGlobal = true;
		this.Position = setPosition;
		this.caster = setCaster;
		this.previousCaster = setCaster;
		this.effectName = setEffectName;
		this.alternativeEffectName = setAlternativeEffectName;
		this.IsVisible = true;
	}

	/// <summary>
	/// Gets or sets Entity the buff should belong to.
	/// </summary>
	public ICaster Caster
	{
		get
		{
			return this.caster;
		}

		set
		{
			// Taking a caster after being detached swaps the alternative effect back for the main
			// effect at the caster.
			if (this.caster == null && value != null)
			{
				if (this.alternativeEffect != null)
				{
					this.alternativeEffect.Deactivate();
				}

				this.effect = EditorEffect.Activate(this.effectName, value.Position + SoulcraftLevel.EffectOffsetFromGround);
			}

			this.caster = value;
		}
	}

	/// <summary>
	/// Ticks the Entity.
	/// </summary>
	public override void Tick()
	{
		base.Tick();

		if (this.Caster != null)
		{
			this.Position = this.Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
			// This assumes the main effect exists, which LoadResources or the Caster setter
			// provides.
			this.effect.Effect.Position = this.Position;
		}
		else
		{
			this.timeWithoutCaster += Time.Delta;
			// After 2.5 seconds without a caster the mark snaps back to the previous caster.
			if (this.timeWithoutCaster > 2.5f)
			{
				this.Caster = this.previousCaster;
				this.timeWithoutCaster = 0.0f;

				if (this.alternativeEffect != null)
				{
					this.alternativeEffect.Deactivate();
				}
			}
		}
	}

	/// <summary>
	/// Loads the resources.
	/// </summary>
	public override void LoadResources()
	{
		base.LoadResources();
		this.effect = EditorEffect.Activate(this.effectName, this.Position + SoulcraftLevel.EffectOffsetFromGround);
	}

	/// <summary>
	/// Sets the position and caster of the entity.
	/// </summary>
	/// <param name="setPosition">Position to set the entity to.</param>
	public void SetPosition(Vector setPosition)
	{
		this.Position = setPosition;

		this.alternativeEffect = EditorEffect.Activate(this.alternativeEffectName, this.Position);
		this.timeWithoutCaster = 0.0f;

		if (this.effect != null)
		{
			this.effect.Deactivate();
		}

		// Setting null goes through the property; the setter only reacts when a caster is assigned
		// again.
		this.Caster = null;
	}

	/// <summary>
	/// Gets the data to preload.
	/// </summary>
	/// <param name="data">Stores the name and amount of data since that is used as caches.</param>
	public override void GetPreloadData(PreloadData data)
	{
		base.GetPreloadData(data);
		// Only the alternative effect is preloaded here; the main effect is activated on load.
		data.AddEffect(this.alternativeEffectName, 1);
	}
}
}
