/*
 * Builds a demon cannon fodder unit with a bite skill followed by a leap skill, and spawn, death
 * and attack sound names shared with FelHound.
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
    public class HellHound : CannonFodder
    {
        #region Constructor
        public HellHound()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public HellHound(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public HellHound(Vector setPosition, Vector setOrientation)
            : base("Hellhound", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            // Bite comes before leap in SkillSystem.Skills; FelHound uses the same bite type
            // without the leap.
            SkillSystem.AddSkill(new HellhoundBiteSkill(this));
            SkillSystem.AddSkill(new HellhoundLeapSkill(this));

            spawnSoundName = "wpn_emit_hellhound_howl";
            dieSoundName = "enmy_efx_demon_die_hellhound";
            AttackSoundName = "wpn_emit_hellhound_bite";
            // The hit sound is set to an empty name.
            HitSoundName = "";
        }
        #endregion
    }
}
