namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using BralaVan;
    using Delta.PhysicsEngine;
    using Delta.Rendering.Effects;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Xml;
    using Soulcraft.Effects;
    using Soulcraft.Entities.Units;
    using Soulcraft.Helpers;
    using Soulcraft.Level;
    using Soulcraft.Player;

    /// <summary>
    /// Angel skill that sacrifices part of the caster's health, lets wisps circle the caster
    /// and finally explodes, damaging all units around.
    /// </summary>
    public class SacrificeSkill : ActiveSkill
    {
        /// <summary>
        /// The reducing percentage property
        /// </summary>
        private const string ReducingPercentageProperty = "ReducingPercentage";

        /// <summary>
        /// The wisp list
        /// </summary>
        private List<KeyValuePair<EditorEffect, float>> wispList;

        /// <summary>
        /// The wisp distance
        /// </summary>
        private float wispDistance;

        /// <summary>
        /// The wisp rotation
        /// </summary>
        private float wispRotation;

        /// <summary>
        /// The wisp rotation speed
        /// </summary>
        private float wispRotationSpeed;

        /// <summary>
        /// The effect time
        /// </summary>
        private float effectTime;

        /// <summary>
        /// Gets or sets the amount of slow the buff gives.
        /// </summary>
        /// <value>The amount of slow the buff gives.</value>
        [Description("The amount of slow the buff gives.")]
        [Category("Utility")]
        [Browsable(true)]
        public float ReducingPercentage { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="SacrificeSkill" /> class.
        /// </summary>
        public SacrificeSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SacrificeSkill" /> class.
        /// </summary>
        /// <param name="setCaster">The set caster.</param>
        public SacrificeSkill(BaseUnit setCaster)
            : base("Sacrifice", setCaster, Equipment.EquipmentType.Armor, UnitRace.Angel)
        {
            this.AnimationName = "Sacrifice";
            this.UIMaterialName = "SkillSacrifice";
            // Gameplay defaults are looked up by the concrete type name and only override
            // ReducingPercentage when a default object exists.
            var defaultInstance = Engine.GameplayValues.GetDefaultValueObject(this.GetType().Name) as SacrificeSkill;
            if (defaultInstance != null)
            {
                this.ReducingPercentage = defaultInstance.ReducingPercentage;
            }
        }

        /// <summary>
        /// Called when the skill gets ticked.
        /// </summary>
        public override void Tick()
        {
            base.Tick();
            // Wisps are animated only while the skill is active and the list exists; the list is
            // cleared once the explosion fires.
            if (this.IsActive && this.wispList != null)
            {
                this.effectTime += Time.Delta;
                // Three phases: for the first second the wisps speed up and drift out 5 units per
                // second, until 2.5 seconds they only keep speeding up, after that they pull back
                // in at 25 units per second.
                if (this.effectTime < 1.0f)
                {
                    this.wispRotationSpeed += Time.Delta * 180.0f;
                    this.wispDistance += Time.Delta * 5.0f;
                }
                else if (this.effectTime < 2.5f)
                {
                    this.wispRotationSpeed += Time.Delta * 180.0f;
                }
                else
                {
                    this.wispDistance -= Time.Delta * 25.0f;
                }

                // Speed grows 180 per second from 90, so after one second it is 270 and the angle
                // has advanced about 180.
                this.wispRotation += Time.Delta * this.wispRotationSpeed;
                foreach (var wisp in this.wispList)
                {
                    // Each wisp keeps its fixed 0, 120 or 240 offset, so the three stay evenly
                    // spaced around the caster, one unit up.
                    wisp.Key.Effect.Position = this.Caster.Position + Vector.UnitZ + AngleHelper.DirectionFromAngle(this.wispRotation + wisp.Value) * this.wispDistance;
                }
            }

            // Runs once per cast: the flag is cleared first so later ticks do not explode again.
            if (this.executeCast)
            {
                this.executeCast = false;
                // The wisps and explosion effect are skipped if the list was already cleared, but
                // the damage below is still applied.
                if (this.wispList != null)
                {
                    foreach (var wisp in this.wispList)
                    {
                        wisp.Key.Effect.Deactivate();
                    }

                    EditorEffect.Activate("SacExplosion", this.Caster.Position + SoulcraftLevel.EffectOffsetFromGround);

                    this.wispList = null;
                }

                var level = this.Caster.ParentLevel;
                // Every unit within AoERange on the ground plane is hit, except the caster;
                // returning true keeps the walk going.
                level.ForEachEntity2D(
                    entity =>
                    {
                        var unit = entity as BaseUnit;
                        if (unit != null && unit != this.Caster)
                        {
                            unit.TakeDamage(this.Caster, new Engine.Damage(this.Level, this.Damage, this, this.ArmorModifiers, DamageType.Magical));
                        }

                        return true;
                    },
                    this.Caster.Position,
                    this.AoERange);
                // The physics push is only applied with HD physics enabled.
                if (Setup.HdPhysics)
                {
                    Physics.ApplyExplosion(this.Caster.Position, 100.0f);
                }

                SoulcraftLevel.AddShake(1.0f, 1.0f, 2.0f);
            }
        }

        /// <summary>
        /// Activates the ability. This
        /// method checks, if there are charges available. If this is
        /// the case, it will start the timer with current time to make
        /// the ability active. It will also reduce the charges by one.
        /// </summary>
        /// <param name="targetPosition">The target position.</param>
        /// <returns>True if the ability could be activated, else false.</returns>
        public override bool Activate(Vector targetPosition)
        {
            // The target is ignored: the skill always centers on the caster.
            if (base.Activate(this.Caster.Position))
            {
                SoulcraftLevel.AddZoom(this.Duration, 3.0f, 0.9f, this.LightShake);
                this.wispList = new List<KeyValuePair<EditorEffect, float>>();
                // Three wisps are spawned at 0, 120 and 240 so they form an even ring.
                this.wispList.Add(new KeyValuePair<EditorEffect, float>(EditorEffect.Activate(this.EffectName, this.Caster.Position), 0.0f));
                this.wispList.Add(new KeyValuePair<EditorEffect, float>(EditorEffect.Activate(this.EffectName, this.Caster.Position), 120.0f));
                this.wispList.Add(new KeyValuePair<EditorEffect, float>(EditorEffect.Activate(this.EffectName, this.Caster.Position), 240.0f));
                this.wispDistance = 1.0f;
                this.wispRotation = 0.0f;
                this.wispRotationSpeed = 90.0f;
                this.effectTime = 0.0f;
                // Self damage is capped at Health minus 1, so the sacrifice itself never kills the
                // caster. With MaxHealth 200 and ReducingPercentage 0.375 the uncapped cost is
                // 200.
                this.Caster.TakeDamage(this.Caster, new Engine.Damage(this.Level, MathHelper.Min(this.Caster.Health - 1.0f, this.Caster.MaxHealth * this.ReducingPercentage / 0.375f), this, this.ArmorModifiers, DamageType.Magical));
                // The caster stays invincible until Deactivate clears it, so the explosion phase
                // cannot be interrupted by death.
                this.Caster.Invincible = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deactivates the ability activation.
        /// This method will make the ability
        /// inactive or happens automatically
        /// after the Duration of the ability expires.
        /// </summary>
        /// <returns>True if the ability could be deactivated, else false.</returns>
        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                // Invincibility is only lifted when the base deactivation succeeds.
                this.Caster.Invincible = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the prefix displayed for this item.
        /// </summary>
        /// <returns>Name prefix.</returns>
        public override string GetNamePrefix()
        {
            // Picks one of the numbered localized prefixes at random; the bounds follow
            // RandomHelper's own range rules.
            int rnd = RandomHelper.RandomInt(1, 5);
            return I18n.Language.Get(string.Format("skill_sacrifice_prefix{0}", rnd));
        }

        /// <summary>
        /// Get the name suffix displayed for this item.
        /// </summary>
        /// <returns>Name suffix.</returns>
        public override string GetNameSuffix()
        {
            int rnd = RandomHelper.RandomInt(1, 5);
            return I18n.Language.Get(string.Format("skill_sacrifice_suffix{0}", rnd));
        }

        /// <summary>
        /// Saves the weapon to the XML output.
        /// </summary>
        /// <param name="parentNode">The parent asset node, where the weapon will be saved at.</param>
        /// <param name="info">The save info.</param>
        /// <returns>The XmlNode representation for the item.</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            {
                // ReducingPercentage is only written in STORE mode and must match the read in
                // LoadFromXml.
                if (info.Mode == LoadSaveMode.StaticMode)
                {
                    node.AddAttribute(SacrificeSkill.ReducingPercentageProperty, this.ReducingPercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
                }
            }

            return node;
        }

        /// <summary>
        /// Loads a ability from preset XML info. This will be used while importing a save game and on levels.
        /// </summary>
        /// <param name="node">The asset note.</param>
        /// <param name="info">The load info.</param>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Parsed with the invariant culture so a saved value reads back the same on any
                // device locale.
                this.ReducingPercentage = float.Parse(node.GetAttribute(SacrificeSkill.ReducingPercentageProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        /// <summary>
        /// Gets the data to be preloaded.
        /// </summary>
        /// <param name="data">The struct containing all preload data.</param>
        public override void GetPreloadData(Engine.PreloadData data)
        {
            base.GetPreloadData(data);
            // The explosion effect is spawned in Tick rather than through EffectName, so it has to
            // be preloaded here.
            data.AddEffect("SacExplosion", 1);
        }
    }
}
