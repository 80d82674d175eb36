/*
 * A demon ranger that passes "GiantBat" to its base and adds SeismicWaveSkill. Every constructor
 * ends in the full one, which sets the race and the spawn, death and attack sound names, and
 * blanks HitSoundName.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.Engine;

namespace Soulcraft.Entities.Units.Enemies.RangerEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ShockWing : Ranger
    {
		//constructor
        public ShockWing()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public ShockWing(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public ShockWing(Vector setPosition, Vector setOrientation)
			: base("GiantBat", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;

			SkillSystem.AddSkill(new SeismicWaveSkill(this));

			//sound-stuff
			spawnSoundName = "suicide_guy_running";
			dieSoundName = "wpn_hit_snapper";
			AttackSoundName = "wpn_hit_bite_doubble";
			HitSoundName = "";
		}
    }
}
