/*
 * Escape skill for boots: activation first runs base.Activate and gives up if it fails. On success
 * it slows every hostile unit within AoERange by MoveSpeedReductionPercentage for Duration and
 * interrupts them for 1 second. The caster then gains 50 move speed for 1.5 seconds and becomes
 * non-solid. Tick counts that non-solid time down from Duration and restores solidity when it runs
 * out, then deactivates the skill once its animation has finished.
 */
using System.Xml;
using System.Xml.Serialization;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.SpellBuffs;
using MoveSpeedIncreaseBuff = Soulcraft.AttributeModifiers.SpellBuffs.MoveSpeedIncreaseBuff;
using Delta.Utilities.Xml;

namespace Soulcraft.Skills.Shapes.Thief
{
    public class ThiefMovementSkill : ActiveSkill
    {
        private const string MoveSpeedReductionPercentageProperty = "MoveSpeedReductionPercentage";
        private const string SlowEffectName = "SmokeGrenadeDebuff";

        /// <summary>
        /// Remaining non-solid seconds, set to Duration on activation and counted down in Tick.
        /// </summary>
        private float UnsolidStateDuration { get; set; }

        public float MoveSpeedReductionPercentage
        {
            get;
            set;
        }


        public ThiefMovementSkill()
            : this(null)
        {

        }

        public ThiefMovementSkill(BaseUnit setCaster)
            : base(BaseSkill.TrackingType.Movement, "ThiefMovementSkill", setCaster, EquipmentType.Boots, Soulcraft.Entities.Units.UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";
            // Fallback of 80 percent, kept only when no gameplay default object exists.
            this.MoveSpeedReductionPercentage = 80f;

            var skill = GameplayValues.GetDefaultValueObject(this.GetType().Name) as ThiefMovementSkill;
            if(skill != null)
            {
                this.MoveSpeedReductionPercentage = skill.MoveSpeedReductionPercentage;
            }
        }


        public override void ActivateEffect()
        {
            base.ActivateEffect();

            EditorEffect.Activate(this.EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
        }


        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(Caster.Position, direct) == false)
                return false;

            SoulcraftLevel level = this.Caster.ParentLevel;
            level.ForEachEntity2D(delegate(Entities.BaseEntity entity)
            {
                BaseUnit unit = entity as BaseUnit;

                // Unlike the other target scans, this filter does not check IsDead.
                if (unit != null)
                if (unit != this.Caster)
                if (unit.Team != this.Caster.Team)
                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                {
                    // Applies a slow move speed effect
                    MoveSpeedReductionBuff slowGrenadeEffect = new MoveSpeedReductionBuff(Caster, Duration, this.MoveSpeedReductionPercentage, SlowEffectName);
                    slowGrenadeEffect.Activate(unit);
                    new InteruptionBuff(this.Caster, 1f, "", true).Activate(unit);
                }
                return true;
            }, this.Caster.Position, this.AoERange);

            MoveSpeedIncreaseBuff increaseMoveEffect = new MoveSpeedIncreaseBuff(this.Caster, 1.5f, 50, "");
            increaseMoveEffect.Activate(Caster.Unit);
            
            Caster.Unit.IsSolid = false;
            this.UnsolidStateDuration = this.Duration; 

            return true;
        }


        public override void Tick()
        {
            base.Tick();

            // The countdown runs only while the caster is non-solid; if something else makes the
            // caster solid first, the countdown stops early. Example: Duration 3 with 0.5 second
            // frames gives six decrements before the seventh Tick restores solidity.
            if (!this.Caster.Unit.IsSolid)
            {
                if (this.UnsolidStateDuration > 0f)
                {
                    this.UnsolidStateDuration -= BralaVan.Time.Delta;
                }
                else
                {
                    this.Caster.Unit.IsSolid = true;
                }
            }

            // Deactivate is called on every Tick once the animation time reaches 0.
            if (RemainingAnimationDuration <= 0)
                Deactivate();
        }


        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Read only in static mode, overriding the constructor value; SaveToXml writes it in
            // every mode.
            if (info.Mode == LoadSaveMode.StaticMode)
                this.MoveSpeedReductionPercentage = float.Parse(node.GetAttribute(MoveSpeedReductionPercentageProperty), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }


        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            Delta.Utilities.Xml.XmlNode newNode = base.SaveToXml(parentNode, info);

            newNode.AddAttribute(MoveSpeedReductionPercentageProperty, this.MoveSpeedReductionPercentage.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            
            return newNode;
        }


        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Preloads both buff types and the slow effect that Activate applies.
            data.AddBuff(typeof(MoveSpeedReductionBuff));
            data.AddBuff(typeof(MoveSpeedIncreaseBuff));
            data.AddEffect(SlowEffectName, 1);
        }


    }
}
