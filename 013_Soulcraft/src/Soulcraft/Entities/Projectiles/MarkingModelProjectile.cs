namespace Soulcraft.Entities.Projectiles
{
using Delta.Rendering.Effects;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Level;

/// <summary>
/// Class for projectiles.
/// </summary>
public class MarkingModelProjectile : ModelProjectile
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MarkingModelProjectile"/> class.
	/// </summary>
	/// <param name="setCaster">Caster that created the skill.</param>
	/// <param name="setPosition">Position the skill fired from.</param>
	/// <param name="setDirection">Direction of the skill.</param>
	/// <param name="setSpeed">Speed of the skill.</param>
	/// <param name="setDistance">Distance after which skill is given.</param>
	/// <param name="setDamage">Hp given the skill will do.</param>
	/// <param name="setRadius">Radius where Projectile will hit.</param>
	/// <param name="setTrailEffectName">Trail effect name.</param>
	/// <param name="setModel">Model that should be used.</param>
	public MarkingModelProjectile(ICaster setCaster, Vector setPosition, Vector setDirection, float setSpeed, float setDistance, Damage setDamage, float setRadius, string setTrailEffectName, Model setModel) : base(setCaster, setPosition, setDirection, setSpeed, setDistance, setDamage, setRadius, setTrailEffectName, string.Empty, setModel, false)
	{
	}

	/// <summary>
	/// Something has been hit.
	/// </summary>
	/// <param name="hitUnit">Unit that has collided.</param>
	/// <returns>Whether to stop ticking the projectiles.</returns>
	protected override bool OnHit(BaseUnit hitUnit)
	{
		if (hitUnit != null)
		{
			// Same-team or neutral units are skipped unless they accept friendly fire.
			if (hitUnit.Team == this.Damage.Skill.Caster.Team || hitUnit.Team == UnitTeam.Neutral)
			{
				if (!hitUnit.RecieveFriendlyFire)
				{
					return false;
				}
			}
		}

		if (hitUnit != null)
		{
			hitUnit.TakeDamage(this.Caster, this.Damage, true);
			MarkBuff mark = new MarkBuff();
			// Each hit creates a new mark buff with this setup name.
			mark.Setup("SwordOfDamoclesMark");
			mark.Activate(hitUnit);

			SkillHelper.ApplySmallKnockback(this.Caster, hitUnit, true, true, this.Position, false);

			if (this.HitSoundName != string.Empty && this.ParentLevel != null)
			{
				Sound.Play(this.HitSoundName, Sound.GetVolume(this.ParentLevel.Player.Position, this.Position));
			}

			if (this.ShakeStrength > 0.0f)
			{
				SoulcraftLevel.AddShake(1.0f, this.ShakeStrength, 2.0f);
			}
		}

		if (this.TrailEffect != null)
		{
			if (this.DeactiveTrailEffectOnHit)
			{
				this.TrailEffect.Effect.Deactivate();
			}
			else
			{
				this.TrailEffect.Effect.StopEmitters();
			}
		}

		// The projectile always ends on the first call, whether a unit was hit or not.
		this.ParentLevel.Remove(this);

		return true;
	}
}
}
