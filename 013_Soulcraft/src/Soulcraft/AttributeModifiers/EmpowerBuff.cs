/*
 * Keeps a count of charges on a unit, tints the unit's model while the buff is active, and
 * deactivates the buff once the charges reach zero. The static helpers find the first EmpowerBuff
 * among a unit's active buffs, report whether it still has charges, spend one charge, or apply a
 * new buff only when the unit has none. Every change to the count goes through the CountOfCharges
 * setter, so spending the last charge also clears the tint through Deactivate.
 */
using System.Linq;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Delta.Utilities.Helpers;

namespace Soulcraft.AttributeModifiers
{
    public class EmpowerBuff : BaseBuff
    {
        public static readonly PreciseColor EmpowerColor = new PreciseColor(0.25f, 0.125f, 0);

        private int countOfCharges;
        public int CountOfCharges {
            get { return this.countOfCharges; }
            set {
                // Negative values are clamped to 0, so spending from an empty buff cannot go below
                // zero. For example, 1 charge minus 1 gives 0 and deactivates the buff right away.
                this.countOfCharges = MathHelper.Max(0, value);

                if (this.countOfCharges == 0) {
                    this.Deactivate();
                }
            }
        }

        EditorEffect effect;

        public EmpowerBuff(int countOfCharges, ICaster caster, string effectName)
            : this("Empowered", caster, TargetType.SpellOnly)
        {
            this.CountOfCharges = countOfCharges;
            this.EffectName = effectName;
        }

        public EmpowerBuff() : this(0, null, "") { }

        /// <summary>
        /// Forwards zero duration, zero percentage, an empty effect name and a zero offset to the
        /// base constructor.
        /// </summary>
        public EmpowerBuff(string setName, ICaster setCaster, TargetType targetType) : this(setName, setCaster, 0, 0, "", false, Vector.Zero) { }

        public EmpowerBuff(string setName, ICaster setCaster, float setDuration, float setPercentage, string setEffectName, bool setAttachToHeadbone, Vector setEffectOffset)
            : base(setName, setCaster, setDuration, setPercentage, setEffectName, setAttachToHeadbone, setEffectOffset)
        { }

        public override bool Activate(BaseUnit target)
        {
            // The tint is set before the base activation runs, and Deactivate resets it to black.
            target.Model.BlendColor = EmpowerColor;
            return base.Activate(target);
        }

        public override void Deactivate()
        {
            // This is guarded because the charge setter can call Deactivate from the constructor,
            // before Activate has given the buff a target.
            if (this.Target != null && this.Target.Model != null) {
                this.Target.Model.BlendColor = PreciseColor.Black;
            }
            base.Deactivate();
        }



        public static bool IsEmpowered(BaseUnit unit)
        {
            var instance = GetInstanceFromUnit(unit);
            if (instance == null) return false;

            // A buff that is present but has no charges counts as not empowered.
            return (instance.CountOfCharges > 0);
        }

        public static void UseChargeFrom(BaseUnit unit)
        {
            EmpowerBuff instance = GetInstanceFromUnit(unit);
            if (instance == null) return;

            // The decrement goes through the setter, so using the last charge deactivates the
            // buff.
            instance.CountOfCharges -= 1;
        }




        public static EmpowerBuff GetInstanceFromUnit(BaseUnit unit)
        {
            // Returns the first active buff that is an EmpowerBuff, or null when none matches.
            return unit.ActiveBuffs.Find((AttributeModifier buff) => {
                return buff is EmpowerBuff;
            }) as EmpowerBuff;
        }

        public static bool EmpowerIfCapable(BaseUnit unit, int chargeCount, string effectName)
        {
            if (unit == null) return false;

            var instance = GetInstanceFromUnit(unit);
            // A unit that already has an EmpowerBuff is left unchanged. Its charges are not added
            // to or refreshed, and the call returns false.
            if (instance != null) return false;

            // The unit is passed as its own caster.
            instance = new EmpowerBuff(chargeCount, unit, effectName);
            return instance.Activate(unit);
        }
    }
}
