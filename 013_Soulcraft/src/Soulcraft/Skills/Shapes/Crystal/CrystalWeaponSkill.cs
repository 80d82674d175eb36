/*
 * A melee weapon skill for the Angel race that differs from MeeleSkill only in using the
 * "SlashDMesh" slash effect mesh.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.Shapes.Crystal
{
    public class CrystalWeaponSkill : MeeleSkill
    {
        public CrystalWeaponSkill() : this(null) {
            this.SlashEffectMeshName = "SlashDMesh";
        }
        public CrystalWeaponSkill(BaseUnit setCaster) : base(TrackingType.Meele, "CrystalWeaponSkill", setCaster, UnitRace.Angel) {
            this.SlashEffectMeshName = "SlashDMesh";
        }
    }
}
