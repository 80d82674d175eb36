/*
 * Defines an enemy skill that throws a StunProjectile each time a cast is flagged, passing the
 * skill's Duration along with a magical Damage. The constructor copies ExplosionEffectName from
 * the GameplayValues defaults. It then sets fixed effect names and a zero BaseDamage, so those
 * constants win over the copied value until LoadFromXml reads the attribute. Preloading and XML
 * save and load all use the same ExplosionEffectName.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using System.ComponentModel;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class FrostballSkill : ActiveSkill
    {
        #region Constants

        /// <summary>
        /// Attribute definition.
        /// </summary>
        private const string FireEffectNameProperty = "ExplosionEffectName";

        #region Properties

        /// <summary>
        /// Passed to each StunProjectile and preloaded. After construction it holds
        /// "FrostballExplosion" unless LoadFromXml replaces it.
        /// </summary>
        [Browsable(true),
        Category("Effect"),
        Description("Name of frostball explosion effect.")]
        public string ExplosionEffectName { get; set; }

        #endregion Properties

        #endregion Constants

        #region Constructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FrostballSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public FrostballSkill(BaseUnit setCaster)
            : base(TrackingType.Frostball, "Frostball", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;

            // A value copied here lasts only until the fixed assignments below overwrite it.
            FrostballSkill frostballSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as FrostballSkill;
            if (frostballSkill != null)
            {
                ExplosionEffectName = frostballSkill.ExplosionEffectName;
            }
            // These fixed names and the zero BaseDamage apply to every instance, whatever the
            // defaults object holds.
            EffectName = "Frostball";
            ExplosionEffectName = "FrostballExplosion";
            BaseDamage = 0.0f;
        }
        #endregion Constructor

        #region Cycle
        public override void Tick()
        {
            base.Tick();

            // Consumes the base-class flag first, so one flag produces one projectile.
            if (executeCast)
            {
                executeCast = false;

                if (Caster.ParentLevel != null)
                {
                    // The skill's Duration is handed to the projectile together with the damage
                    // and both effect names.
                    StunProjectile projectile = new StunProjectile(Caster, Caster.Direction, ProjectileSpeed, AoERange, Duration,
                        new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), EffectName, ExplosionEffectName)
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

            // Preloads the current explosion name, which is "FrostballExplosion" unless XML loaded
            // another.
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

            // Replaces the fixed name set in the constructor with the attribute's value.
            ExplosionEffectName = node.GetAttribute(FireEffectNameProperty, false);
        }
        #endregion LoadFromXml
    }
}
