/*
 * A demon maniac that bursts into four homing projectiles after dying. OnDeathDirect starts a
 * warning effect, which Tick keeps on the body. Tick counts deathTime while dead and plays a
 * warning on the first dead frame; when deathTime reaches MaxDeathTime it explodes once, hides the
 * body and launches the projectiles. If Tick finds the unit alive with deathTime above zero, it
 * resets the timer, the flag and visibility.
 */
using System;
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Equipment;
using Soulcraft.Effects;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.Engine;

namespace Soulcraft.Entities.Units.Enemies.ManiacEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class StingerWasp : Maniac
    {
		//constants
		const float MaxDeathTime = 2.0f;
		//variables
		private float deathTime = 0.0f;
		private string warnSoundName;
		private string explosionSoundName;

        /// <summary>
        /// Keeps the explosion to one per death; Tick clears it whenever the unit is alive again.
        /// </summary>
        private bool exploded = true;

        private EditorEffect explosionEffect;
		
		//constructor
        public StingerWasp()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public StingerWasp(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public StingerWasp(Vector setPosition, Vector setOrientation)
			: base("Fly", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new WaspMeeleSkill(this));
            exploded = false;
			//sound-stuff
			spawnSoundName = "enmy_sfx_angel_templar_materialize";
			dieSoundName = "SpiderDie";
			AttackSoundName = "wpn_hit_bite_doubble";
			warnSoundName = "snapper_short_befor_explosion";
			explosionSoundName = "SpiderlingDie";
			HitSoundName = "";
		}
		
		public override void Tick()
		{
			base.Tick();
			if(IsDead)
			{
				// Only the first dead tick sees zero, so the warning plays once per death.
				if (deathTime==0.0f)
				{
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
			else if (deathTime > 0.0f)
			{
				// The unit is alive again after a death, so everything is reset and the next death
				// starts a fresh countdown and explosion.
				deathTime = 0.0f;
				exploded = false;
				IsVisible = true;
			}
			
			if(deathTime >= MaxDeathTime && !exploded)
			{
				exploded = true;

                EditorEffect.Activate("RedFlyExplosion", Position + Vector.UnitZ);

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
				
				// The projectiles fan out at 90-degree steps from the facing angle; for example,
				// facing 30 gives 30, 120, 210 and 300.
				float rotation = AngleHelper.AngleFromDirection(Direction);
				for(int i = 0; i < 4; i++)
				{
					Vector direction = AngleHelper.DirectionFromAngle(rotation + i * 90.0f);
					direction.Normalize();
					// Each projectile carries magical damage built from this unit's Level and
					// Damage, and homes on TargetUnit.
					HomingProjectile projectile = new HomingProjectile(this, 
						new Damage(Level, Damage, null, new ArmorModifiers(), DamageType.Magical), 3.0f, 
						15.0f, null, "RedFlyEffect","RedFlyImpact", TargetUnit, 
						direction,
						10.0f, 0.5f);
					ParentLevel.Add(projectile);
				}
			}

            if (explosionEffect != null)
            {
                explosionEffect.Effect.Position = Position;
            }
		}

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            base.OnDeathDirect(killer, damage);

            // The warning effect starts after the base death handling, and Tick keeps it at
            // Position every frame from then on.
            explosionEffect = EditorEffect.Activate("StingerWaspWarningEffect", Position);
        }

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			
			data.AddSound(warnSoundName);
			data.AddSound(explosionSoundName);

            data.AddEffect("RedFlyExplosion", 3);
            data.AddEffect("RedFlyEffect", 3);
            data.AddEffect("RedFlyImpact", 3);
            data.AddEffect("StingerWaspWarningEffect", 3);
		}
    }
}
