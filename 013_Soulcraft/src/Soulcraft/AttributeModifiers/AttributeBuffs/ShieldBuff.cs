/*
 * Buff that puts a damage-absorbing pool on its target, sized as a fraction of the target's
 * maximum health, and shows that pool and its colours in place of the target's health. TakeDamage
 * drains the pool. When the pool breaks, the buff plays a break effect and sound, can stun nearby
 * enemies, and ends unless a reactivation time is set. With IsReactivating, Tick counts up and
 * refills the pool ReactivationTime seconds after the last refill or absorbing hit.
 */
using BralaVan;
using Delta.Utilities.Datatypes;

using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;


namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public class ShieldBuff : BaseBuff
    { 
        /// <summary>
        /// Seconds until the shield refills. A value of 0 or less makes the buff end when the
        /// shield breaks.
        /// </summary>
        public float ReactivationTime { get; set; }
        public bool IsReactivating { get; set; }
        /// <summary>
        /// Also restarts the refill countdown on hits taken while the shield is already empty.
        /// </summary>
        public bool ResetTimeOnHit { get; set; }

        public float MaxShieldHealth { get; set; }
        /// <summary>
        /// Remaining absorption. ActivatedShield and TakeDamage keep it between 0 and
        /// MaxShieldHealth.
        /// </summary>
        public float ShieldHealth { get; private set; }
        public Color ShieldColor { get; set; }
        public Color ShieldReductionColor { get; set; }

        public float StunningTimeOnDeactivate { get; set; }
        public float StunningRangeOnDeactivate { get; set; }

        public string ShieldDeactivateSound { get; set; }

        private string effectName;
        private string deactivateEffectName;
        private EditorEffect effect;
        /// <summary>
        /// Seconds counted toward ReactivationTime. Refills and hits reset it to 0.
        /// </summary>
        private float shieldReactivateTime;

        public ShieldBuff() : this(null, "", "") { }
        public ShieldBuff(BaseUnit setCaster, string effectName, string deactivateEffectName) : base("Invincibility", setCaster, TargetType.SpellOnly)
        {
            Name = "";
            Description = "";
            ShieldDeactivateSound = "";

            this.effectName = effectName;
            this.deactivateEffectName = deactivateEffectName;

            ShieldColor = Color.LightBlue;
        }

        public override bool Activate(BaseUnit target)
        {
            if (base.Activate(target))
            {
                // Example: MaxHealth 500 and Modifier 0.3 give a 150-point shield.
                MaxShieldHealth = target.MaxHealth * Modifier;
                // Starting the counter at ReactivationTime makes the first Tick refill a
                // reactivating shield at once. A shield that is not reactivating is filled here
                // instead.
                shieldReactivateTime = ReactivationTime;

                if (!IsReactivating)
                {
                    ActivatedShield();
                }

                return true;
            }

            return false;
        }

        public override void Tick()
        {
            if (IsActive)
            {
                if (IsReactivating)
                {
                    shieldReactivateTime += Time.Delta;
                    // This also fires while the shield is still up, so an unhit shield is topped
                    // back to full every ReactivationTime seconds.
                    if (shieldReactivateTime >= ReactivationTime)
                    {
                        ActivatedShield();
                    }
                }

                if (effect != null)
                {
                    // Keeps the shield effect on the moving target.
                    effect.Effect.Position = Target.Position;
                }
            }
        }

        private void ActivatedShield()
        {
            shieldReactivateTime = 0;
            ShieldHealth = MaxShieldHealth;

            // At most one effect instance is kept, so repeated refills do not stack effects.
            if (effectName != "" && effect == null)
            {
                effect = EditorEffect.Activate(effectName, Target.Position);
            }
        }

        public override Color GetHealthColorOverride()
        {
            return ShieldColor;
        }

        public override Color GetHealthReductionColorOverride()
        {
            return ShieldReductionColor;
        }

        public override float GetMaxHealthOverride()
        {
            return MaxShieldHealth;
        }

        public override float GetHealthOverride()
        {
            if (ShieldHealth > 0)
            {
                return ShieldHealth;
            }

            return 0;
        }

        public override Damage TakeDamage(ICaster dealer, Damage damage)
        {
            // Damage of 0 or less passes through untouched.
            if (IsActive && damage.Strength > 0)
            {
                if (ResetTimeOnHit)
                {
                    shieldReactivateTime = 0;
                }

                // The whole hit is absorbed even when it exceeds what is left. With 20 shield and
                // a hit of 50, the shield drops to 0 and the target takes nothing.
                if (ShieldHealth > 0)
                {
                    shieldReactivateTime = 0;
                    ShieldHealth -= damage.Strength;

                    damage.Strength = 0;

                    if (ShieldHealth <= 0)
                    {
                        ShieldHealth = 0;

                        shieldReactivateTime = 0;

                        if (effect != null)
                        {
                            effect.Deactivate();
                            effect = null;
                        }

                        if (deactivateEffectName != "")
                        {
                            // The break effect appears at the target's head bone rather than at
                            // its position.
                            EditorEffect.Activate(deactivateEffectName, Target.HeadBoneMatrix.Translation);
                        }

                        if (ShieldDeactivateSound != "")
                        {
                            Sound.Play(ShieldDeactivateSound);
                        }

                        // Both stun settings must be positive. Each living unit on another team
                        // within the range around the target gets a new stun from the damage
                        // dealer lasting StunningTimeOnDeactivate.
                        if (StunningTimeOnDeactivate > 0 && StunningRangeOnDeactivate > 0)
                        {
                            Target.ParentLevel.ForEachEntity2D((BaseEntity entity) =>
                            {
                                BaseUnit unit = entity as BaseUnit;
                                if (unit != null && !unit.IsDead && unit != Target && unit.Team != Target.Team)
                                {
                                    SpellBuffs.StunningBuff buff = new SpellBuffs.StunningBuff(dealer, StunningTimeOnDeactivate, "Stun");
                                    buff.Activate(unit);
                                }

                                return true;
                            }, Target.Position, StunningRangeOnDeactivate);
                        }

                        // Without a reactivation time the shield absorbs only once, and the buff
                        // ends here.
                        if (ReactivationTime <= 0)
                        {
                            Deactivate();
                        }
                    }
                }
            }

            return damage;
        }

        /// <summary>
        /// The shield effect is removed after the base deactivation.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();

            if (effect != null)
            {
                effect.Deactivate();
                effect = null;
            }
        }

        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }

        public override BaseBuff Clone()
        {
            // The copy carries the current ShieldHealth as well as the settings.
            ShieldBuff buff = base.Clone() as ShieldBuff;

            if (buff != null)
            {
                buff.ReactivationTime = ReactivationTime;
                buff.IsReactivating = IsReactivating;
                buff.StunningTimeOnDeactivate = StunningTimeOnDeactivate;
                buff.StunningRangeOnDeactivate = StunningRangeOnDeactivate;
                buff.ResetTimeOnHit = ResetTimeOnHit;
                buff.MaxShieldHealth = MaxShieldHealth;
                buff.ShieldHealth = ShieldHealth;
                buff.ShieldColor = ShieldColor;
                buff.ShieldReductionColor = ShieldReductionColor;
                buff.ShieldDeactivateSound = ShieldDeactivateSound;
            }

            return buff;
        }

        /// <summary>
        /// Registers both effect names and the break sound with the preload data.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect(effectName, 1);
            data.AddEffect(deactivateEffectName, 1);

            data.AddSound(ShieldDeactivateSound);
        }
    }
}
