/*
 * A self-exploding demon maniac whose scream sound lasts as long as it lives. Spawn starts the
 * scream and keeps its handle in screamSound. Tick rescales that sound's volume to the player's
 * distance each frame, and OnDeathDirect stops it and clears the handle before the base death
 * runs. GetPreloadData registers the scream ahead of time.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.ManiacEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Demolitioner : Maniac
    {
		private string screamSoundName;
		/// <summary>
		/// Handle of the playing scream. It is null before Spawn and after death, and Tick skips
		/// volume updates while it is null.
		/// </summary>
		private Delta.Multimedia.Sound screamSound;
		
		//constructor
        public Demolitioner()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Demolitioner(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Demolitioner(Vector setPosition, Vector setOrientation)
			: base("Demolitoner", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			// The default weapon skill is removed so that ExplodeSkill replaces it.
			SkillSystem.RemoveDefaultWeaponSkill();
			SkillSystem.AddSkill(new ExplodeSkill(this));
			
			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_toxicist";
			dieSoundName = "enmy_efx_angel_scream_heavenly_knight_v1";
			screamSoundName = "enmy_efx_demon_demolitioner_screamrun";
			screamSound = null;
		}
		
		public override void Tick()
		{
			base.Tick();
			if(screamSound != null)
			{
				float volume = 1.0f;
				if(ParentLevel.Player != null)
				{
			    	volume = Sound.GetVolume(Position, ParentLevel.Player.Position);
				}
				Sound.SetVolume(screamSound, volume);
			}
		}
		
		public override void Spawn()
		{
			base.Spawn();
			//play spawn sounds
			if(screamSoundName != "")
			{
				// Full volume is kept when the level has no player to measure distance against.
				float volume = 1.0f;
				if(ParentLevel.Player != null)
				{
			    	volume = Sound.GetVolume(Position, ParentLevel.Player.Position);
				}
				screamSound = Sound.Play(screamSoundName, volume, true);
			}
		}
		
		public override void OnDeathDirect(BaseUnit killer, Damage damage)
		{
			if(screamSound != null)
			{
				Sound.Stop(screamSound);
				screamSound = null;
			}
			base.OnDeathDirect(killer, damage);
		}
		
		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			data.AddSound(screamSoundName);
		}
    }
}
