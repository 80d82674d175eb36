using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.Shapes.Crystal
{
    /// <summary>
    /// The crystal form's amulet skill, as its skill data sets it up.
    /// </summary>
    public class CrystalMagicSkill : MagicSkill
    {
        public CrystalMagicSkill() : this(null) { }
        public CrystalMagicSkill(BaseUnit setCaster) : base(TrackingType.Magic, "CrystalMagicSkill", setCaster, UnitRace.Angel) { }
    }
}
