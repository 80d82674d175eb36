/*
 * A demon ranger that passes "Fly" to its base and attacks with PoisonFlySkill. The full
 * constructor, reached by both shorter ones, sets the race, adds the skill and assigns the spawn,
 * death and attack sounds, while blanking HitSoundName.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.RangerEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class BroodWasp : Ranger
    {
		//constructor
        public BroodWasp()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public BroodWasp(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public BroodWasp(Vector setPosition, Vector setOrientation)
			: base("Fly", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new PoisonFlySkill(this));

			//sound-stuff
			spawnSoundName = "wpn_emit_hellhound_howl";
			dieSoundName = "enmy_efx_demon_die_hellhound";
			AttackSoundName = "wpn_emit_hellhound_bite";
			HitSoundName = "";
		}
    }
}
