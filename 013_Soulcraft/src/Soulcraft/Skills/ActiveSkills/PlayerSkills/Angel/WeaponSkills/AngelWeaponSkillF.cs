/*
 * Defines an Angel melee weapon skill built on MeeleSkill; beyond its tracking type and name, it
 * sets only which slash effect mesh is shown.
 */
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.WeaponSkills
{
    public class AngelWeaponSkillF : MeeleSkill
    {
        public AngelWeaponSkillF() : this(null)
        {
        }

        public AngelWeaponSkillF(BaseUnit setCaster) : base(TrackingType.AngelWeaponF, "AngelWeaponSkillF", setCaster, UnitRace.Angel)
        {
            // This mesh name is the only visual difference from the sibling weapon skills.
            SlashEffectMeshName = "SlashFMesh";
        }

        public override string GetNamePrefix()
        {
            // Shares the strike key set with the other Angel weapon skills; prefix and suffix each
            // append their own random number, so repeated calls can differ.
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_strike_prefix" + value);
        }

        public override string GetNameSuffix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_strike_suffix" + value);
        }
    }
}
