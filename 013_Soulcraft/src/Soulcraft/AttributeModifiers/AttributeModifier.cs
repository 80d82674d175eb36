using System.ComponentModel;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers
{
    /// <summary>
    /// Attribute modifiers can alter abilities of a unit (as for example buffs and debuffs).
    /// </summary>
    public abstract class AttributeModifier : IPreloadable<PreloadData>
    {
        /// <summary>
        /// Returns whether the modifier is active.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsActive { get; protected set; }

        /// <summary>
        /// The name of the modifier.
        /// </summary>
        [Browsable(false)]
        public string Name { get; protected set; }

        /// <summary>
        /// The short name of the modifier.
        /// </summary>
        [Browsable(false)]
        public string ShortName { get; protected set; }

        /// <summary>
        /// The description of the modifier.
        /// </summary>
        [Browsable(false)]
        public string Description { get; protected set; }

        /// <summary>
        /// The modifier value.
        /// </summary>
        [Browsable(false)]
        public float Modifier { get; set; }

        /// <summary>
        /// The caster of the modifier.
        /// </summary>
        [Browsable(false)]
        public ICaster Caster { get; protected set; }

        /// <summary>
        /// The target of the modifier.
        /// </summary>
        [Browsable(false)]
        public BaseUnit Target { get; private set; }

        #region Important properties

        /// <summary>
        /// Controls whether this modifier gets deactivated, when the target, that it is attached to, is also killed.
        /// </summary>
        public bool DeactivateWhenDead { get; protected set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new attribute modifier, storing the relevant data.
        /// <para/>
        /// This also enables the ability to call Activate/Deactivate methods.
        /// </summary>
        /// <param name="setName">The name of the attribute modifier.</param>
        /// <param name="setCaster">The caster of the attribute modifier.</param>
        public AttributeModifier(string setName, ICaster setCaster)
        {
            // DeactivateWhenDead starts true and Activate sets it true again, so subclasses
            // wanting false must set it after activation.
            Name = setName;
            Description = "No description.";
            Caster = setCaster;
            Modifier = 0;
            DeactivateWhenDead = true;
        }

        #endregion

        #region Activate/Deactivate methods

        /// <summary>
        /// Activates the attribute modifier on the passed unit.
        /// </summary>
        /// <param name="target">The target.</param>
        public virtual bool Activate(BaseUnit target)
        {
            // Units that ignore buffs get nothing attached and Target stays unset, so Tick and
            // Deactivate see no target.
            if (target.IgnoreBuffs)
                return false;

            Target = target;
            // Registered with the unit before IsActive is set, so the unit's buff list holds this
            // modifier even while IsActive is still false.
            Target.AddBuff(this);

            IsActive = true;
            DeactivateWhenDead = true;
            return true;
        }

        /// <summary>
        /// Ticks the attribute modifier and invoked by the unit.
        /// </summary>
        public virtual void Tick() { }

        /// <summary>
        /// Deactivates the attribute modifier from the unit, that it is attached to.
        /// </summary>
        public virtual void Deactivate()
        {
            // Safe to call repeatedly or before activation: the target is only touched when set
            // and is cleared so it is removed once.
            IsActive = false;
            if (Target != null)
            {
                Target.RemoveBuff(this);
                Target = null;
            }
        }

        #endregion

        #region Setters

        public void SetCaster(ICaster setCaster)
        {
            Caster = setCaster;
        }

        #endregion

        /// <summary>
        /// Called when the unit that is affected by this attribute modifier receives damage (either through a direct strike, a debuff, or a buff).
        /// <para/>
        /// Attribute modifiers can use this to either fully cancel the damage (i.e. shields), or to increase the amount of damage taken.
        /// </summary>
        /// <param name="dealer">The dealer of the damage.</param>
        /// <param name="damage">The delt damage.</param>
        public virtual Damage TakeDamage(ICaster dealer, Damage damage)
        {
            // Default passes damage through unchanged; overrides return a replacement to cancel or
            // scale it.
            return damage;
        }

        #region Color-based Getters

        /// <summary>
        /// Returns a health (actively receiving/given) overriding color.
        /// </summary>
        public virtual Color GetHealthColorOverride()
        {
            // Color.Unused means no override; callers use their own color.
            return Color.Unused;
        }

        /// <summary>
        /// Returns a health (already lost/gone) overriding color.
        /// </summary>
        public virtual Color GetHealthReductionColorOverride()
        {
            return Color.Unused;
        }

        #endregion

        #region Health-based Getters

        /// <summary>
        /// Returns a max health overriding (multiplicative) value.
        /// </summary>
        public virtual float GetMaxHealthOverride()
        {
            // Zero means no contribution from this modifier.
            return 0;
        }

        /// <summary>
        /// Returns a health overriding (multiplicative) value.
        /// </summary>
        public virtual float GetHealthOverride()
        {
            return 0;
        }

        #endregion

        /// <summary>
        /// Nothing to preload by default.
        /// </summary>
        public virtual void GetPreloadData(PreloadData data) { }

    }
}
