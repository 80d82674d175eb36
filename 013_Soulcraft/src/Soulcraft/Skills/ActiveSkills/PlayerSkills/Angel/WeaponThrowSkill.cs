namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    using Soulcraft.Engine;
    using Soulcraft.Entities.Projectiles;
    using Soulcraft.Entities.Units;
    using Soulcraft.Entities.Units.Player;
    using Soulcraft.Equipment;
    using Soulcraft.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;

    /// <summary>
    /// Throw the weapon like a boomerang.
    /// </summary>
    public class WeaponThrowSkill : ActiveSkill
    {
        /// <summary>
        /// Gets whether the skill can currently being casted or not, no matter the actual cooldown.
        /// </summary>
        public override bool CanActivate {
            get {
                // Check if we are using the weapon slot.
                var casterPlayer = this.Caster as BasePlayer;
                if (casterPlayer != null) {
                    // A player can only throw while the weapon is shown; other casters just use
                    // the base rule.
                    return base.CanActivate && casterPlayer.ShowWeapon;
                }
                return base.CanActivate;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeaponThrowSkill"/> class.
        /// </summary>
        public WeaponThrowSkill() : this(null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="WeaponThrowSkill"/> class.
        /// </summary>
        /// <param name="setCaster">The skills caster.</param>
        public WeaponThrowSkill(BaseUnit setCaster)
            : base("Weapon Throw", setCaster, EquipmentType.Weapon, UnitRace.Angel) {
            this.AnimationName = "WeaponThrow";
            this.UIMaterialName = "SkillWeaponThrow";
        }

        /// <summary>
        /// Activates the skill.
        /// </summary>
        /// <param name="position">The target direction..</param>
        /// <returns>True if the skill was successfully activated.</returns>
        public override bool Activate(Delta.Utilities.Datatypes.Vector position) {
            // The base activation is given the caster's own position rather than the target,
            // because the throw follows the caster's facing direction.
            if (base.Activate(this.Caster.Position)) {
                // Create the ranged physical damage projectile.
                // Check if we are a player.
                var casterPlayer = this.Caster as BasePlayer;

                // Check if we have a model to be thrown.
                if (casterPlayer != null
                    && casterPlayer.Items != null
                    && casterPlayer.Items[0] != null
                    && casterPlayer.Items[0].Model != null
                    && casterPlayer.ShowWeapon) {
                    // Create a model projectile.
                    var modelProjectile = new ModelProjectile(this.Caster,
                        this.Caster.Position + Vector.UnitZ, this.Caster.Direction,
                        this.ProjectileSpeed, this.AoERange,
                        new Soulcraft.Engine.Damage(this.Level, this.Damage, this,
                            this.ArmorModifiers, DamageType.Physical), 0.7f, this.EffectName,
                        "WeaponThrowImpact", casterPlayer.Items[0].Model, false);
                    // Return makes the projectile fly back like a boomerang, and Rotate with 75 on
                    // Y spins it as it travels.
                    modelProjectile.Return = true;
                    modelProjectile.Rotate = true;
                    modelProjectile.HitSoundName = SoundHitName;
                    modelProjectile.RotationAmount = new Vector(0, 75, 0);
                    // Add some "boomerang style".
                    modelProjectile.Orientation -= new Vector(0, 0, 90);

                    this.Caster.ParentLevel.Add(modelProjectile);
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Fills the preload data of the skill.
        /// </summary>
        /// <param name="data">DataObject.</param>
        public override void GetPreloadData(PreloadData data) {
            base.GetPreloadData(data);

            // The impact effect is preloaded because the projectile passes it by name.
            data.AddEffect("WeaponThrowImpact", 1);
        }

        /// <summary>
        /// Gets a readable name for item prefixes.
        /// </summary>
        /// <returns>A prefix.</returns>
        public override string GetNamePrefix() {
            // Random quote for the skill WeaponThrow.
            int quoteNumber = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_weaponthrow_prefix" + quoteNumber);
        }

        /// <summary>
        /// Gets a readable name for item suffixes.
        /// </summary>
        /// <returns>Suffix.</returns>
        public override string GetNameSuffix() {
            // Random quote for the skill WeaponThrow.
            int quoteNumber = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_weaponthrow_suffix" + quoteNumber);
        }
    }
}
