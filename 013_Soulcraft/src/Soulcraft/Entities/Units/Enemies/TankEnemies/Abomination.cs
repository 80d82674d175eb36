/*
 * Concrete tank enemy named Abomination: a demon that gets an attack skill and a slowing-chains
 * skill in its skill system, plus spawn, death, attack and hit sound names, on top of the tank
 * state machine. Its death runs the base handling first and then adds a level screen shake.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Level;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.TankEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Abomination : Tank
    {
        public Abomination()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public Abomination(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public Abomination(Vector setPosition, Vector setOrientation)
            : base("Abomination", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;

            SkillSystem.AddSkill(new AbnominationAttackSkill(this));
            SkillSystem.AddSkill(new SlowingChainsSkill(this));
            spawnSoundName = "enmy_efx_demon_scream_abomination";
            dieSoundName = "enmy_efx_demon_die_abomination";
            AttackSoundName = "wpn_emit_hammer";
            HitSoundName = "wpn_hit_steel_flesh_1";
        }

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            base.OnDeathDirect(killer, damage);
            SoulcraftLevel.AddShake(1f, 1f, 2f);
        }
    }
}
