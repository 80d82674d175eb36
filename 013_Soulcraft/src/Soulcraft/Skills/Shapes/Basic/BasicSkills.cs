using Soulcraft.Entities.Units;

namespace Soulcraft.Skills.Shapes.Basic
{
    /// <summary>
    /// The basic hero form's melee swing, as its skill data sets it up.
    /// </summary>
    public class BasicWeaponSkill : MeeleSkill
    {
        public BasicWeaponSkill() : this(null) { }
        public BasicWeaponSkill(BaseUnit setCaster) : base(TrackingType.Meele, "BasicWeaponSkill", setCaster, UnitRace.Angel) { }
    }

    /// <summary>
    /// The basic hero form's boots skill, as its skill data sets it up.
    /// </summary>
    public class BasicMovementSkill : MovementSkill
    {
        public BasicMovementSkill() : this(null) { }
        public BasicMovementSkill(BaseUnit setCaster) : base(TrackingType.Movement, "BasicMovementSkill", setCaster, UnitRace.Angel) { }
    }

    /// <summary>
    /// The basic hero form's armor skill, as its skill data sets it up.
    /// </summary>
    public class BasicArmorSkill : ArmorSkill
    {
        public BasicArmorSkill() : this(null) { }
        public BasicArmorSkill(BaseUnit setCaster) : base(TrackingType.Armor, "BasicArmorSkill", setCaster, UnitRace.Angel) { }
    }

    /// <summary>
    /// The basic hero form's amulet skill, as its skill data sets it up.
    /// </summary>
    public class BasicMagicSkill : MagicSkill
    {
        public BasicMagicSkill() : this(null) { }
        public BasicMagicSkill(BaseUnit setCaster) : base(TrackingType.Magic, "BasicMagicSkill", setCaster, UnitRace.Angel) { }
    }
}
