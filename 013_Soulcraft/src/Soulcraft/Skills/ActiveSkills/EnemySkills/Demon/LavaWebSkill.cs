/*
 * Defines an enemy spitting skill that launches an AoeSlowdownProjectile from the caster along its
 * facing direction whenever a cast is flagged. ExplosionEffectName is copied from the
 * GameplayValues default object for the class name and may be replaced by LoadFromXml. It is
 * passed to the projectile in the slot where the boss variant passes its fixed spread effect.
 * GetPreloadData registers it, and SaveToXml writes it under the same attribute.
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
    public class LavaWebSkill : ActiveSkill
    {
        #region Constants

        /// <summary>
        /// Attribute definition.
        /// </summary>
        private const string ExplosionEffectNameProperty = "ExplosionEffectName";

        #region Properties

        /// <summary>
        /// Null unless the defaults or the XML supply it. Whatever value it holds at cast time goes
        /// to every projectile.
        /// </summary>
        [Browsable(true),
        Category("Effect"),
        Description("Name of lava web explosion effect.")]
        public string ExplosionEffectName { get; set; }

        #endregion Properties

        #endregion Constants
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LavaWebSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public LavaWebSkill(BaseUnit setCaster)
            : base(TrackingType.LavaWeb, "LavaWeb", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            AnimationName = "AttackSpit";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;

            // The lookup uses the runtime class name. A missing or differently typed default
            // object leaves the property unchanged.
            LavaWebSkill lavaWebSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as LavaWebSkill;
            if (lavaWebSkill != null)
            {
                ExplosionEffectName = lavaWebSkill.ExplosionEffectName;
            }
        }
        #endregion Constructor

        #region Cycle
        public override void Tick()
        {
            base.Tick();

            // Clears the base-class flag first, so one flag yields one projectile.
            if (executeCast)
            {
                executeCast = false;

                // With no parent level the cast is consumed and nothing is thrown.
                if (Caster.ParentLevel != null)
                {
                    // Carries a new magical Damage built from the caster's level and this skill's
                    // Damage and armor modifiers. AoERange is passed twice, both as the
                    // projectile's range and after the 3.0f value.
                    AoeSlowdownProjectile projectile = new AoeSlowdownProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, AoERange,
                        new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 3.0f, AoERange,
                        ExplosionEffectName, EffectName, 4.0f)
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

            // Preloads the current ExplosionEffectName, so a value loaded from XML beforehand is
            // the one registered.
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
            node.AddAttribute(ExplosionEffectNameProperty, ExplosionEffectName);

            return node;
        }
        #endregion SaveToXml

        #region LoadFromXml
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Replaces the value copied from the defaults in the constructor.
            ExplosionEffectName = node.GetAttribute(ExplosionEffectNameProperty, false);
        }
        #endregion LoadFromXml
    }
}
