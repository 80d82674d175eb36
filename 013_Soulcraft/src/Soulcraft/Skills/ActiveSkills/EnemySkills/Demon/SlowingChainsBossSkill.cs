/*
 * A boss skill that launches a SlowingChainProjectile each time executeCast is set while the skill
 * is active. The projectile carries magical damage, a movement reduction, the slow effect name and
 * two sound names. The reduction and the three names start from the GameplayValues default object
 * for this type, can be replaced by LoadFromXml, and are written back by SaveToXml. GetPreloadData
 * requests the slow effect and both sounds ahead of time.
 */
using System.ComponentModel;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class SlowingChainsBossSkill : ActiveSkill
    {
        /// <summary>
        /// These are the XML attribute names. SaveToXml and LoadFromXml must use the same strings
        /// for a saved skill to load back.
        /// </summary>
        private const string MovementReductionProperty = "MovementReduction";

        private const string SlowingEffectNameProperty = "SlowingEffect";
        private const string SlowedSoundNameProperty = "SlowedSoundName";
        private const string SlowedEndSoundNameProperty = "SlowedEndSoundName";

        [Browsable(true)]
        [Category("Movement")]
        [Description("Movement reduction value.")]
        public float MovementReduction { get; set; }

        [Browsable(true)]
        [Category("Effect")]
        [Description("Name of slowing effect.")]
        private string SlowingEffectName { get; set; }

        [Browsable(true)]
        [Category("Effect")]
        [Description("Name of slowing sound.")]
        private string SlowingSoundName { get; set; }

        [Browsable(true)]
        [Category("Effect")]
        [Description("Name of slowing end sound.")]
        private string SlowingEndSoundName { get; set; }

        public SlowingChainsBossSkill()
            : this(null)
        {
        }

        public SlowingChainsBossSkill(BaseUnit setCaster)
            : base(TrackingType.SlowingChainsBoss, "Slowing Chains", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            AnimationName = "Attack";

            // Copies the tuned values from the default object registered under this class name. If
            // there is none, the reduction stays 0 and the three names stay null.
            var defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as SlowingChainsBossSkill;
            if (defaultSkill != null)
            {
                MovementReduction = defaultSkill.MovementReduction;
                SlowingEffectName = defaultSkill.SlowingEffectName;
                SlowingSoundName = defaultSkill.SlowingSoundName;
                SlowingEndSoundName = defaultSkill.SlowingEndSoundName;
            }
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                if (executeCast)
                {
                    // The flag is cleared before launching, so each cast produces exactly one
                    // chain.
                    executeCast = false;

                    // The reduction and the slow effect name go into the constructor, and the two
                    // sound names are set on the projectile afterwards.
                    var projectile = new SlowingChainProjectile(Caster, ProjectileSpeed, AoERange, EffectName, 5,
                        MovementReduction, SlowingEffectName, new Damage(Caster.Level, Damage, this, ArmorModifiers, 
                            DamageType.Magical));

                    projectile.SlowedSoundName = SlowingSoundName;
                    projectile.SlowedEndSoundName = SlowingEndSoundName;
                    projectile.DeactiveTrailEffectOnHit = true;

                    Caster.ParentLevel.Add(projectile);
                }
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Requests one instance of the slow effect and both sounds, on top of what the base
            // class asks for.
            data.AddEffect(SlowingEffectName, 1);

            data.AddSound(SlowingSoundName);
            data.AddSound(SlowingEndSoundName);
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode xmlNode = base.SaveToXml(parentNode, info);

            // The invariant culture always writes a dot as the decimal mark. For example, 0.5 is
            // saved as "0.5" even on a comma-decimal locale, so the file reads back the same
            // anywhere.
            xmlNode.AddAttribute(MovementReductionProperty, MovementReduction.ToString(
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

            xmlNode.AddAttribute(SlowingEffectNameProperty, SlowingEffectName);
            xmlNode.AddAttribute(SlowedSoundNameProperty, SlowingSoundName);
            xmlNode.AddAttribute(SlowedEndSoundNameProperty, SlowingEndSoundName);

            return xmlNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Parsed with the same invariant culture used by SaveToXml. float.Parse throws if the
            // attribute text is not a number.
            MovementReduction = float.Parse(node.GetAttribute(MovementReductionProperty, false),
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

            // The names are replaced by whatever the node holds, overriding the values copied in
            // the constructor.
            SlowingEffectName = node.GetAttribute(SlowingEffectNameProperty, false);
            SlowingSoundName = node.GetAttribute(SlowedSoundNameProperty, false);
            SlowingEndSoundName = node.GetAttribute(SlowedEndSoundNameProperty, false);
        }
    }
}
