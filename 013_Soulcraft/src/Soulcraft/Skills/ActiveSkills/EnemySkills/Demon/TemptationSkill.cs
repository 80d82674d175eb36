/*
 * An enemy skill that, on activation, picks the nearest living unit within AoERange of the target
 * point that is on another team. A unit on the player team qualifies only if it accepts friendly
 * fire. The chosen unit is stunned for StunningTime seconds if it can be stunned. StunningTime
 * comes from the GameplayValues default object, can be replaced from XML, and is saved back. The
 * Stun effect is preloaded.
 */
using System.ComponentModel;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class TemptationSkill : ActiveSkill
    {
        /// <summary>
        /// The XML attribute name shared by SaveToXml and LoadFromXml.
        /// </summary>
        private const string StunningTimeProperty = "StunningTime";

        [Browsable(true)]
        [Category("Stunning")]
        [Description("Stunning time [seconds]")]
        public float StunningTime { get; set; }

        public TemptationSkill()
            : this(null)
        {
        }

        public TemptationSkill(BaseUnit setCaster)
            : base(TrackingType.Tempation, "Tempation", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            AnimationName = "Attack";

            // Copies StunningTime from the default object for this class name. Without one, it
            // stays 0.
            var defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as TemptationSkill;
            if (defaultSkill != null)
            {
                StunningTime = defaultSkill.StunningTime;
            }
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                BaseUnit selectedEnemy = null;
                // This only matters once selectedEnemy is set, because the null test lets the
                // first candidate in without comparing.
                float currentSquaredDistance = 0;

                // Searches around the target point within AoERange. Each entity is still filtered
                // by type, state and team below.
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        var enemy = entity as BaseUnit;

                        if (enemy != null)
                        {
                            if (!enemy.IsDead)
                            {
                                if ((enemy.Team != Caster.Team))
                                {
                                    // Units on the player team need RecieveFriendlyFire to
                                    // qualify. Units on any other non-caster team always qualify.
                                    if ((enemy.RecieveFriendlyFire) || (enemy.Team != UnitTeam.Player))
                                    {
                                        // Squared lengths keep the same order without a square
                                        // root. For example, distances 2 and 3 compare as 4 and 9.
                                        var currentDistance = (enemy.Position - position).LengthSquared;
                                        // The strict comparison keeps the first unit found when
                                        // two are equally close.
                                        if (selectedEnemy == null || currentDistance < currentSquaredDistance)
                                        {
                                            currentSquaredDistance = currentDistance;
                                            selectedEnemy = enemy;
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    }, position, AoERange);

                if (selectedEnemy != null)
                {
                    // A nearest unit that cannot be stunned is not replaced by the next nearest,
                    // and the skill still reports success.
                    if (selectedEnemy.Stunable)
                    {
                        var stunningBuff = new StunningBuff(Caster, StunningTime, "Stun");
                        // The stun sounds come from the target, so each unit plays its own stunned
                        // sounds.
                        stunningBuff.SoundNameActivate = selectedEnemy.StunnedSoundName;
                        stunningBuff.SoundNameDeactivate = selectedEnemy.StunnedEndSoundName;
                        stunningBuff.Activate(selectedEnemy);

                        if (SoundHitName != "")
                        {
                            Sound.Play(SoundHitName);
                        }
                    }
                }

                // Returns true even when no unit was found or none could be stunned.
                return true;
            }

            return false;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // This matches the "Stun" effect name given to StunningBuff, so the effect is loaded
            // before the first stun.
            data.AddEffect("Stun", 1);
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

            // The invariant culture keeps a dot as the decimal mark. For example, 1.5 seconds is
            // saved as "1.5" on every locale.
            xmlNode.AddAttribute(StunningTimeProperty, StunningTime.ToString(
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

            return xmlNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Parsed with the same culture used for saving. float.Parse throws when the attribute
            // text is not a number.
            StunningTime = float.Parse(node.GetAttribute(StunningTimeProperty, false),
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
