/*
 * A demon rogue that, like ShockWing, passes "GiantBat" to its base, and adds a melee skill
 * followed by a fly-stun skill. The full constructor, reached from both shorter ones, sets the
 * race and sounds and blanks HitSoundName.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.RogueEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class WingedBrute : Rogue
    {
		//constructor
        public WingedBrute()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public WingedBrute(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public WingedBrute(Vector setPosition, Vector setOrientation)
			: base("GiantBat", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new WingedBruteMeeleSkill(this));
			SkillSystem.AddSkill(new WingedBruteFlyStunSkill(this));

			//sound-stuff
			spawnSoundName = "suicide_guy_running";
			dieSoundName = "wpn_hit_snapper";
			AttackSoundName = "wpn_hit_bite_doubble";
			HitSoundName = "";
		}
    }
}
