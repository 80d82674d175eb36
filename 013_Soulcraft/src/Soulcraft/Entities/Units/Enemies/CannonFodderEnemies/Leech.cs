/*
 * Builds a demon cannon fodder unit, using the "Hagger" base name, with a single life-steal attack
 * skill and its spawn, death and attack sound names.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities;
using Delta.Rendering.Models;
using Soulcraft.AI.States.Enemies.CannonFodder;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.Skills.ActiveSkills;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Skills.ActiveSkills.EnemySkills;

namespace Soulcraft.Entities.Units.Enemies.CannonFodderEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Leech : CannonFodder
    {
        #region Constructor
        public Leech()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public Leech(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public Leech(Vector setPosition, Vector setOrientation)
            : base("Hagger", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            // This is the only skill this constructor adds.
            SkillSystem.AddSkill(new LeechLifeStealAttackSkill(this));

            spawnSoundName = "enmy_sfx_angel_templar_materialize";
            // Death sound name shared with SpiderBoss.
            dieSoundName = "SpiderDie";
            AttackSoundName = "SpiderWeb";
            HitSoundName = "";
        }
        #endregion       
    }
}
