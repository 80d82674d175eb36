/*
 * A demon rogue with two added skills, GruntSlashSkill then BerserkerRageSkill, in that order. The
 * zero-vector constructors chain into the full one, which also sets the race and the spawn, death,
 * attack and hit sound names.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.RogueEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Berserker : Rogue
    {
		//constructor
        public Berserker()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Berserker(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Berserker(Vector setPosition, Vector setOrientation)
			: base("Berserker", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new GruntSlashSkill(this));
			SkillSystem.AddSkill(new BerserkerRageSkill(this));

			//sound-stuff
			spawnSoundName = "enmy_efx_grunt_im_here";
			dieSoundName = "enmy_efx_demon_die_grunt";
			AttackSoundName = "wpn_emit_grunt_melee";
			HitSoundName = "wpn_hit_steel_flesh_2";
		}
    }
}
