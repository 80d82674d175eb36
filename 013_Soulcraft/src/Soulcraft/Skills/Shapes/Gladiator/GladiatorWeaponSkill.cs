/*
 * An internal melee weapon skill for the Angel race whose only addition to MeeleSkill is the
 * "SlashFMesh" slash effect mesh.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.Shapes.Gladiator
{
    class GladiatorWeaponSkill : MeeleSkill
    {
        public GladiatorWeaponSkill() : this(null)
        {
        }

        public GladiatorWeaponSkill(BaseUnit setCaster)
            : base(TrackingType.Meele, "GladiatorWeaponSkill", setCaster, UnitRace.Angel)
        {
            this.SlashEffectMeshName = "SlashFMesh";
        }
    }
}
