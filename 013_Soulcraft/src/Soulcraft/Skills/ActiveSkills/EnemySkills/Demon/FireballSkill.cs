/*
 * Defines an enemy ranged skill that launches an AoeProjectile from the caster's position along
 * its facing direction each time a cast is flagged. ExplosionEffectName starts from the
 * GameplayValues default object for the class name and can be replaced by LoadFromXml. It is
 * handed to the projectile together with EffectName. GetPreloadData registers it, and SaveToXml
 * writes it under the same attribute that LoadFromXml reads.
 */
using System.ComponentModel;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class FireballSkill : ActiveSkill
    {
        #region Constants

        /// <summary>
        /// Attribute definition.
        /// </summary>
        private const string FireEffectNameProperty = "ExplosionEffectName";

        #region Properties

        /// <summary>
        /// The explosion effect passed to each projectile and preloaded. It stays null when neither
        /// the defaults nor the XML supply one.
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
        public FireballSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public FireballSkill(BaseUnit setCaster)
            : base(TrackingType.Fireball, "Fireball", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;

            // The lookup uses the runtime class name. A missing or differently typed default
            // object leaves ExplosionEffectName untouched.
            FireballSkill fireballSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as FireballSkill;
            if (fireballSkill != null)
            {
                ExplosionEffectName = fireballSkill.ExplosionEffectName;
            }
        }
        #endregion Constructor

        #region Cycle
        public override void Tick()
        {
            base.Tick();

            // Clearing the base-class flag before spawning means one raised flag yields one
            // projectile.
            if (executeCast)
            {
                executeCast = false;

                // Without a parent level the cast is consumed and nothing is fired.
                if (Caster.ParentLevel != null)
                {
                    // The projectile starts at the caster's position and direction. It carries a
                    // new magical Damage built from the caster's level and this skill's Damage and
                    // armor modifiers.
                    AoeProjectile projectile = new AoeProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, AoERange,
                        new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 0.5f, 0.5f, EffectName, ExplosionEffectName)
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

            // Preloads whatever explosion name is set when this runs, so it reflects the
            // constructor's copy or a value loaded from XML beforehand.
            data.AddEffect(ExplosionEffectName, 3);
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

            // Writes the attribute that LoadFromXml reads back.
            node.AddAttribute(FireEffectNameProperty, ExplosionEffectName);

            return node;
        }
        #endregion SaveToXml

        #region LoadFromXml
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Replaces the value copied from the defaults in the constructor.
            ExplosionEffectName = node.GetAttribute(FireEffectNameProperty, false);
        }
        #endregion LoadFromXml
    }
}
