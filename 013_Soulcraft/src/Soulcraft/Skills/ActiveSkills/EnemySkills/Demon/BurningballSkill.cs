/*
 * Defines an enemy ranged skill that fires a BurningballProjectile from the caster along its
 * facing direction each time a cast is flagged. The constructor copies ExplosionEffectName from
 * the default object that GameplayValues returns for the class name. SaveToXml and LoadFromXml
 * store and restore that value through one attribute. Tick consumes the base-class executeCast
 * flag, and GetPreloadData registers the fixed debuff effect that Tick hands to the projectile.
 */
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

using System.ComponentModel;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class BurningballSkill : ActiveSkill
    {
        #region Constants

        /// <summary>
        /// Attribute definition.
        /// </summary>
        private const string FireEffectNameProperty = "ExplosionEffectName";

        #region Properties

        /// <summary>
        /// Copied from the class defaults in the constructor, then overwritten by whatever
        /// LoadFromXml reads.
        /// </summary>
        [Browsable(true),
        Category("Effect"),
        Description("Name of fireball explosion effect.")]
        public string ExplosionEffectName { get; set; }

        #endregion Properties

        #endregion Constants

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BurningballSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public BurningballSkill(BaseUnit setCaster)
            : base(TrackingType.Burningball, "Burningball", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;

            // The lookup uses the runtime class name. The as-cast yields null for a missing entry
            // or one of another type, and ExplosionEffectName then stays null.
            BurningballSkill burningBallSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as BurningballSkill;
            if (burningBallSkill != null)
            {
                ExplosionEffectName = burningBallSkill.ExplosionEffectName;
            }
        }
        #endregion Constructor

        #region Cycle
        public override void Tick()
        {
            base.Tick();

            // executeCast is a base-class flag. Clearing it at once makes each raised flag produce
            // exactly one projectile, not one per tick.
            if (executeCast)
            {
                executeCast = false;

                // Without a parent level there is nowhere to add the projectile, so the cast is
                // consumed and nothing is fired.
                if (Caster.ParentLevel != null)
                {
                    // Both Damage objects are built the same way, as magical damage from the
                    // caster's level and this skill's Damage and armor modifiers. The second one
                    // goes with the "ShadowBoltDebuff" name.
                    BurningballProjectile projectile = new BurningballProjectile(Caster, Caster.Direction, ProjectileSpeed, AoERange, EffectName,
                        5.0f, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), "ShadowBoltDebuff", new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical))
                    {
                        HitSoundName = SoundHitName
                    };
                    Caster.ParentLevel.Add(projectile);
                }
            }
        }
        #endregion Cycle

        #region GetPreloadData
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Registers the same debuff effect name that Tick passes to each projectile.
            data.AddEffect("ShadowBoltDebuff", 3);
        }
        #endregion GetPreloadData

        #region GetNamePrefix
        public override string GetNamePrefix()
        {
            return "";
        }
        #endregion GetNamePrefix

        #region GetNameSuffix
        public override string GetNameSuffix()
        {
            return "";
        }
        #endregion GetNameSuffix

        #region SaveToXml
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // LoadFromXml reads back the attribute written here, so a saved skill keeps its
            // explosion effect name.
            node.AddAttribute(FireEffectNameProperty, ExplosionEffectName);

            return node;
        }
        #endregion SaveToXml

        #region LoadFromXml
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Replaces any value the constructor copied from the defaults.
            ExplosionEffectName = node.GetAttribute(FireEffectNameProperty, false);
        }
        #endregion LoadFromXml
    }
}
