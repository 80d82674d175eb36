/*
 * Consumes another buff on the target for a burst of magical damage. Setup takes Modifier from the
 * caster's weapon or unit damage. Strength and buffType, the class name of the buff to consume,
 * come from static-mode XML and are carried over by Clone. On a match, Activate deals Modifier *
 * strength damage, deactivates the consumed buff and plays the effect. This buff never attaches
 * itself, so Tick has nothing of its own to do.
 */
using System.Globalization;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    public class ConsumeBuff : BaseBuff
    {
        #region Xml Constants

        private const string StrengthProperty = "Strength";
        private const string BuffTypeProperty = "BuffType";

        #endregion

        #region Fields

        private ActiveSkill castingSkill;
        private float strength;
        private string buffType;

        #endregion

        #region Constructors

        public ConsumeBuff()
            : base("Consume", null, 0, 0, "", true, SoulcraftLevel.EffectOffsetFromGround)
        {

        }

        public ConsumeBuff(BaseUnit setCaster, float setDuration, float setPercentage, string setEffectName, ActiveSkill setCastingSkill)
            : base("Consume", setCaster, setDuration, setPercentage, setEffectName, true, Vector.Zero)
        {
            castingSkill = setCastingSkill;
        }

        #endregion

        #region Setup

        public override void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
        {
            base.Setup(skill, meleeAttack, meeleDamage);

            Modifier = skill.Caster.BuffProperties.WeaponDamage;
            if (Modifier == 0 && skill.Caster.Unit != null)
                Modifier = skill.Caster.Unit.Damage;

            castingSkill = skill;
            // This fixed effect name is the one played on a match, at the target's head bone or
            // position plus EffectOffset.
            EffectName = "SunfireConsume";
            Caster = skill.Caster;
        }

        /// <summary>
        /// Activates the attribute modifier on the passed unit.
        /// </summary>
        /// <param name="target">The target.</param>
        public override bool Activate(BaseUnit target)
        {
            foreach (AttributeModifier buff in target.ActiveBuffs)
            {
                string buffTypeName = buff.GetType().Name;
                // The comparison uses the short runtime class name without its namespace, so a
                // buffType of BurningBuff matches any BurningBuff. Only the first match is
                // consumed.
                if (buffTypeName == buffType)
                {
                    // Damage scales with the caster's damage: Modifier 60 with strength 1.5 gives
                    // 90 magical damage.
                    target.TakeDamage(Caster, new Damage(Caster.Level, Modifier * strength, castingSkill, castingSkill.ArmorModifiers, DamageType.Magical), true);
                    buff.Deactivate();

                    // Activates the explode effect
                    EditorEffect.Activate(EffectName, AttachToHeadbone ? target.HeadBoneMatrix.Translation + EffectOffset : target.Position + EffectOffset);

                    return true;
                }
            }

            // When no buff matches, nothing happens and false is returned, since base.Activate is
            // never called here.
            return false;
        }

        #endregion

        #region Buff Overrides

        public override void Tick()
        {
            base.Tick();
        }

        public override BaseBuff Clone()
        {
            ConsumeBuff clone = base.Clone() as ConsumeBuff;
            clone.strength = strength;
            clone.buffType = buffType;

            return clone;
        }

        #endregion

        #region Serialization

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(StrengthProperty, strength.ToString(CultureInfo.InvariantCulture.NumberFormat));
                // buffType is written unchanged, so it must hold a class name exactly as
                // GetType().Name reports it.
                node.AddAttribute(BuffTypeProperty, buffType);
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Strength is parsed with invariant culture to match the writer.
                strength = float.Parse(node.GetAttribute(StrengthProperty), CultureInfo.InvariantCulture.NumberFormat);
                buffType = node.GetAttribute(BuffTypeProperty);
            }
        }

        #endregion
    }
}
