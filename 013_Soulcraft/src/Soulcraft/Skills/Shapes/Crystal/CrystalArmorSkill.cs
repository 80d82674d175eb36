using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.Shapes.Crystal
{
    /// <summary>
    /// The crystal form's armor skill, as its skill data sets it up.
    /// </summary>
    public class CrystalArmorSkill : ArmorSkill
    {
        public CrystalArmorSkill() : this(null) { }
        public CrystalArmorSkill(BaseUnit setCaster) : base(TrackingType.Armor, "CrystalArmorSkill", setCaster, UnitRace.Angel) { }
    }
}
