/*
 * Builds a demon cannon fodder unit with one bite skill whose effect name is set to "ManaLeech".
 * In its constructor it creates an energy burn buff with modifier 1 and activates it on itself. It
 * is immune to aggro and shares its spawn, death and attack sound names with HellHound.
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
    public class FelHound : CannonFodder
    {
        #region Constructor
        public FelHound()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public FelHound(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public FelHound(Vector setPosition, Vector setOrientation)
            : base("Felhound", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            // The same bite skill type HellHound uses; here the effect name is changed, and no
            // leap skill follows.
            HellhoundBiteSkill hellhoundSkill = new HellhoundBiteSkill(this);
            hellhoundSkill.EffectName = "ManaLeech";
            SkillSystem.AddSkill(hellhoundSkill);            

            spawnSoundName = "wpn_emit_hellhound_howl";
            dieSoundName = "enmy_efx_demon_die_hellhound";
            AttackSoundName = "wpn_emit_hellhound_bite";
            // The hit sound is set to an empty name.
            HitSoundName = "";

            // The buff is built for this unit and activated on it inside the constructor, so it is
            // in place from creation onward.
            EnergyBurnBuff energyBurnBuff = new EnergyBurnBuff(this);
            energyBurnBuff.Modifier = 1;
            energyBurnBuff.Activate(this);

            ImmuneToAggro = true;
        }
        #endregion        
    }
}
