/*
 * A demon rogue that adds ShadowManAttackSkill and then ShadowStabSkill, and is immune to aggro.
 * Both shorter constructors chain into the full one, which also sets its spawn, death, attack and
 * hit sounds; the spawn scream doubles as its attack sound.
 */
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.RogueEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class ShadowMan : Rogue
    {
		//constructor
        public ShadowMan()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public ShadowMan(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public ShadowMan(Vector setPosition, Vector setOrientation)
			: base("ShadowMan", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new ShadowManAttackSkill(this));
			SkillSystem.AddSkill(new ShadowStabSkill(this));
			
			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_shadow_man";
            dieSoundName = "enmy_efx_demon_die_shadow_man";
			AttackSoundName = "enmy_efx_demon_scream_shadow_man";
			HitSoundName = "wpn_hit_steel_flesh_1";
			
			ImmuneToAggro = true;
		}
    }
}
