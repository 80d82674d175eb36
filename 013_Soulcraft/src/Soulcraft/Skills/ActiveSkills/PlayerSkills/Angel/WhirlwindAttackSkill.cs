/*
 * Implements an angel boots skill that, while active, gives the caster a move-speed buff and
 * repeatedly damages units around it. Activate starts the effect, a camera zoom, the buff and a
 * looped sound. Tick keeps the effect on the caster and deals damage in pulses, and Deactivate
 * stops the sound and the effect. IncreasePercentage is taken from the gameplay defaults at
 * construction, and it is written to and read from XML only in static mode.
 */
using Soulcraft.Equipment;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;
using Soulcraft.Effects;
using Soulcraft.Helpers;
using Soulcraft.I18n;
using Soulcraft.UI.Widgets;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Player;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers;
using Soulcraft.Scenes;
using Soulcraft.UI;
using Delta.Utilities.Datatypes.AntiHack;
using BralaVan;
using System.ComponentModel;
using System.Globalization;
using Soulcraft.Multiplayer;
using Soulcraft.Network;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Buttons;
using Delta.Platforms;
using Delta.Platforms.MonoDroid;
using Android.Content;
using Delta.Utilities.Compression;
using Delta.Utilities.Xml;
using HoneyTracks;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class WhirlwindAttackSkill : ActiveSkill
    {
        #region Fields and Properties

        /// <summary>
        /// Passed unchanged to MoveSpeedIncreaseBuff as its increase. The attributes show it in a
        /// property editor under Utility.
        /// </summary>
        [DescriptionAttribute("The amount of increase the buff gives.")]
        [BrowsableAttribute(true)]
        [CategoryAttribute("Utility")]
        public float IncreasePercentage { get; set; }

        /// <summary>
        /// Set by Activate and moved on each Tick. Deactivate stops it but does not clear the
        /// field.
        /// </summary>
        private EditorEffect effect;

        /// <summary>
        /// The looped sound started by Activate; Deactivate stops it and sets it to null.
        /// </summary>
        private Delta.Multimedia.Sound activeSound;

        // ------ IXML ------
        private const string IncreasePercentageProperty = "IncreasePercentage";

        #endregion

        #region Constructor

        public WhirlwindAttackSkill()
            : this(null)
        {
        }

        public WhirlwindAttackSkill(BaseUnit setCaster)
            : base("Whirlwind", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            AnimationName = "Whirlwind";
            UIMaterialName = "SkillWhirlwindAttack";

            // Defaults are looked up by class name. Only a stored WhirlwindAttackSkill supplies
            // IncreasePercentage; otherwise it stays 0.
            object setObject = GameplayValues.GetDefaultValueObject(this.GetType().Name);
            if (setObject is WhirlwindAttackSkill)
            {
                WhirlwindAttackSkill setSkill = setObject as WhirlwindAttackSkill;
                if (setSkill != null)
                {
                    this.IncreasePercentage = setSkill.IncreasePercentage;
                }
            }
        }

        public override bool Activate(Vector position)
        {
            // The passed position is ignored: activation is always centred on the caster.
            if (base.Activate(this.Caster.Position))
            {
                this.effect = EditorEffect.Activate(this.EffectName, this.Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

                // The zoom is given the skill's Duration, the same length as the buff.
                SoulcraftLevel.AddZoom(this.Duration, 3.0f, 0.5f, 0.5f);

                // give the player the buff
                MoveSpeedIncreaseBuff buff = new MoveSpeedIncreaseBuff(this.Caster, this.Duration, this.IncreasePercentage, "");
                buff.Activate(this.Caster);

                // An empty sound name skips the looped sound, and activeSound stays null.
                if (this.SoundActiveName != "")
                    activeSound = Sound.Play(this.SoundActiveName, 1.0f, true);
                
                return true;
            }

            return false;
        }

        public override void Tick()
        {
            base.Tick();

            if (this.IsActive)
            {
                if (this.effect != null)
                {
                    // The effect follows the caster each tick while the skill is active.
                    this.effect.Effect.Position = this.Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
                }

                // Pulses come every Duration × LightShake. For example, Duration 5 and LightShake
                // 0.2 give a pulse every 1.0.
                if (BralaVan.Time.CheckEvery(this.Duration * this.LightShake))
                {
                    // The physics push at the caster's position runs only when HD physics is on.
                    if(Setup.HdPhysics)
                        Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 20f);
                    
                    bool playHitSound = false;
                    //effdmg
                    this.Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;
                        if (unit != null)
                        {
                            if (unit != this.Caster && !unit.IsDead) //player not yourself
                            {
                                // Each pulse deals Damage × Duration × LightShake as magical
                                // damage. With Damage 20, Duration 5 and LightShake 0.2, each
                                // living unit other than the caster takes 20.
                                unit.TakeDamage(this.Caster, new Damage(this.Level, this.Damage * this.Duration * this.LightShake, this, this.ArmorModifiers, DamageType.Magical));
                                playHitSound = true;
                            }
                        }
                        return true;
                    }, this.Caster.Position, this.AoERange);

                    // The hit sound and the screen shake play only when at least one unit was
                    // struck in this pulse.
                    if (playHitSound)
                    {
                        Sound.Play(this.SoundHitName);
                        SoulcraftLevel.AddShake(1, this.LightShake, 2);
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            // Cleanup runs only when the base deactivation succeeds.
            if (base.Deactivate())
            {
                if (activeSound != null)
                {
                    Sound.Stop(activeSound);
                    activeSound = null;
                }

                if (this.effect != null)
                {
                    this.effect.Deactivate();
                }

                return true;
            }

            return false;
        }

        public override string GetNamePrefix()
        {
            // Builds the localized key by appending a random number to the prefix key;
            // GetNameSuffix does the same for suffixes.
            int prefix = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_whirlwindattack_prefix" + prefix);
        }
        public override string GetNameSuffix()
        {
            int suffix = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_whirlwindattack_suffix" + suffix);
        }
        #endregion

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // Only static mode stores IncreasePercentage. The invariant culture keeps the decimal
            // point the same across locales, and LoadFromXml parses it back the same way.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(WhirlwindAttackSkill.IncreasePercentageProperty, this.IncreasePercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
             
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Read back only in static mode, matching SaveToXml, and parsed with the invariant
                // number format.
                this.IncreasePercentage = float.Parse(node.GetAttribute(WhirlwindAttackSkill.IncreasePercentageProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }
}
