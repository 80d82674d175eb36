/*
 * A demon maniac that explodes a fixed time after dying. OnDeathDirect starts a charge effect.
 * Tick then counts deathTime from the first dead frame, which shakes the screen and plays a
 * warning, and once deathTime reaches MaxDeathTime it fires a one-time explosion that hides the
 * body and damages nearby units. Revive clears the timer, the flag and the effect so the cycle can
 * repeat.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.ManiacEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Snapper : Maniac
    {
        #region variables

        const float MaxDeathTime = 2.0f;

		private float deathTime = 0.0f;
        /// <summary>
        /// Makes the explosion happen only once per death; the constructor sets it to false and
        /// Revive resets it.
        /// </summary>
        private bool exploded = true;

		private string warnSoundName;
		private string explosionSoundName;

        /// <summary>
        /// Charge effect from OnDeathDirect. While it is set, Tick moves it to Position every
        /// frame, and Revive drops it.
        /// </summary>
        private EditorEffect explosionEffect;

        #endregion
        #region constructors and destructor

        public Snapper()
            : this(Vector.Zero, Vector.Zero)
		{
		}
        public Snapper(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Snapper(Vector setPosition, Vector setOrientation)
			: base("Snapper", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new SnapperBiteSkill(this));
            exploded = false;
			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_snapper";
			AttackSoundName = "wpn_emit_snapper";
			HitSoundName = "wpn_hit_snapper";

			warnSoundName = "snapper_short_befor_explosion";
            explosionSoundName = "enmy_efx_demon_die_snapper";
		}

        #endregion
		#region methods
		
		public override void Tick()
		{
			base.Tick();
			if(IsDead)
			{
				// deathTime is still zero only on the first dead tick, so the shake and the
				// warning fire once per death.
				if (deathTime==0.0f)
				{
					SoulcraftLevel.AddShake(2.0f, 0.3f, 2.0f);
					if (warnSoundName != "")
					{
						if(ParentLevel != null)
						{
							Sound.Play(warnSoundName, 
						  		Sound.GetVolume(Position, ParentLevel.Player.Position));
						}
					}
				}
				deathTime += Time.Delta;
			}
			
			// With MaxDeathTime 2.0 and a Delta of 0.5, deathTime reaches 2.0 on the fourth dead
			// tick and the explosion fires then.
			if(deathTime >= MaxDeathTime && !exploded)
			{
				exploded = true;

                EditorEffect.Activate("SnapperExplosionB", Position + Vector.UnitZ);

				SoulcraftLevel.AddShake(1.5f, 0.5f, 2.0f);
				IsVisible = false;
				//play explosion sounds
				if(explosionSoundName != "")
				{
					if(ParentLevel != null)
					{
						Sound.Play(explosionSoundName, 
							Sound.GetVolume(Position, ParentLevel.Player.Position));
					}
				}

                // Every BaseUnit the callback sees within 5.0 of Position, except the Snapper
                // itself, takes level-scaled magical damage credited to Skills[0].
                if (ParentLevel != null)
                    ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;
                        if (unit != null && unit != this)
                        {
                            float damageValue = UnitHelper.GetValueForLevel(20.0f, this.Level, true, true) * StatMultiplier;
                            unit.TakeDamage(this, new Damage(this.Level, damageValue, SkillSystem.Skills[0],
                                new ArmorModifiers(0.5f), DamageType.Magical), true);
                        }
                        return true;
                    }, Position, 5.0f);
			}

            if (explosionEffect != null)
            {
                explosionEffect.Effect.Position = Position;
            }
		}

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            // The base death runs first, then the charge effect starts at the spot where the unit
            // died.
            base.OnDeathDirect(killer, damage);

            explosionEffect = EditorEffect.Activate("SnapperCharge", Position);
        }

        public override void Revive()
        {
            base.Revive();
            exploded = false;
            deathTime = 0.0f;

            explosionEffect = null;
            IsVisible = true;
        }
		
		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			
			data.AddSound(warnSoundName);
			data.AddSound(explosionSoundName);

            data.AddEffect("SnapperExplosionB", 3);
            data.AddEffect("SnapperCharge", 3);
		}
		
		#endregion
    }
}
