/*
 * Builds a demon cannon fodder unit with a slash skill followed by a second attack skill, and its
 * spawn, death, attack and hit sound names.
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
    public class Grunt : CannonFodder
    {
        #region Constructor
        public Grunt()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public Grunt(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public Grunt(Vector setPosition, Vector setOrientation)
            : base("Grunt", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            // The slash skill is added first, so it sits ahead of the second skill in
            // SkillSystem.Skills.
            SkillSystem.AddSkill(new GruntSlashSkill(this));
            SkillSystem.AddSkill(new GruntHartAttackSkill(this));
            
            spawnSoundName = "enmy_efx_grunt_im_here";
            dieSoundName = "enmy_efx_demon_die_grunt";
            AttackSoundName = "wpn_emit_grunt_melee";
            // Unlike the hound units, this one has a non-empty hit sound name.
            HitSoundName = "wpn_hit_steel_flesh_2";
        }
        #endregion               
    }
}
