/*
 * Runs the Angel amulet skill. It fires a magical lance projectile from the caster along its
 * facing and hands the skill's hit and obstacle-hit sound names to the projectile. The extra
 * obstacle sound name first comes from the gameplay default object for this type. It is written
 * and read only in static-mode XML and registered for preloading with the impact effect. The
 * nested Tests class holds a manual visual check that fires four lances in the four axis
 * directions.
 */
using System.ComponentModel;

using Delta.InputSystem;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

using Soulcraft.Engine;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.I18n;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel
{
    public class LanceOfSanctuarySkill : ActiveSkill
    {
        /// <summary>
        /// This one key is used by both SaveToXml and LoadFromXml, so renaming it changes the
        /// stored attribute for both.
        /// </summary>
        private const string SoundHitObstacleNameProperty = "SoundHitObstacleName";

        #region Properties

        /// <summary>
        /// Browsable(false) hides the property from property-grid editors. It is still saved and
        /// loaded through XML.
        /// </summary>
        [Browsable(false)]
        public string SoundHitObstacleName { get; protected set; }

        #endregion

        public LanceOfSanctuarySkill()
            : this(null)
        {
        }

        public LanceOfSanctuarySkill(BaseUnit setCaster)
            : base(
                "Lance of Sanctuary",
                setCaster,
                Equipment.EquipmentType.Amulet,
                UnitRace.Angel)
        {
            this.AnimationName = "LanceOfSanctuary";
            this.UIMaterialName = "SkillLanceOfSanctuary";
            // Starts as an empty string so the property is set even when no default object is
            // found below.
            this.SoundHitObstacleName = "";

            // The defaults are looked up by the runtime type name, so a subclass would look up its
            // own name. The `as` cast leaves null when the entry is missing or of another type,
            // and then the empty value stays.
            LanceOfSanctuarySkill defaultValues = GameplayValues.GetDefaultValueObject(this.GetType().Name) as LanceOfSanctuarySkill;
            if (defaultValues != null)
            {
                this.SoundHitObstacleName = defaultValues.SoundHitObstacleName;
            }
        }

        public override bool Activate(Vector position)
        {
            // As with the other skills here, activation is centred on the caster, and the lance
            // starts at the caster's position.
            if (base.Activate(this.Caster.Position))
            {
                // The impact effect name "LanceOfSanctuaryImpact" must match the one registered in
                // GetPreloadData.
                LanceOfSanctuaryProjectile lance = new LanceOfSanctuaryProjectile(this.Caster, this.Caster.Position, this.Caster.Direction, this.ProjectileSpeed, this.AoERange, new Damage(Level, Damage, this, this.ArmorModifiers, DamageType.Magical), 0.8f, this.EffectName, "LanceOfSanctuaryImpact");
                lance.HitSoundName = this.SoundHitName;
                lance.HitSoundObstacleName = this.SoundHitObstacleName;

                // Not every projectile has a trail. The flag and rotation are set only when one
                // exists.
                if (lance.TrailEffect != null)
                {
                    lance.DeactiveTrailEffectOnHit = true;
                    // The trail is rotated about Z by the negated direction angle so its visual
                    // lines up with the flight direction. The Tests class below applies the same
                    // rotation per axis.
                    lance.TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(this.Caster.Direction));
                }

                // The projectile acts only once it is added to the level. Activate returns true
                // right away, and any hits happen later in the projectile.
                this.Caster.ParentLevel.Add(lance);
                return true;
            }

            return false;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            // Instance-mode saves do not write the obstacle sound. It belongs to the static
            // gameplay definition.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(LanceOfSanctuarySkill.SoundHitObstacleNameProperty, this.SoundHitObstacleName);
            }

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Besides static mode, the version check keeps files older than SaveVersion.EasterEgg
            // from being read for this attribute. Such skills keep the value set in the
            // constructor.
            if (info.Mode == LoadSaveMode.StaticMode && info.CheckVersion(SaveVersion.EasterEgg))
            {
                this.SoundHitObstacleName = node.GetAttribute(LanceOfSanctuarySkill.SoundHitObstacleNameProperty, false);
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Preloads one instance of the impact effect used by every lance fired in Activate.
            data.AddEffect("LanceOfSanctuaryImpact", 1);

            // Registers the obstacle sound alongside whatever the base class already added.
            data.AddSound(this.SoundHitObstacleName);
        }
        
        public override string GetNamePrefix()
        {
            int i = RandomHelper.RandomInt(1,5);
            return Language.Get("skill_lanceofsanctuary_prefix" + i.ToString());
        }

        public override string GetNameSuffix()
        {
            int i = RandomHelper.RandomInt(1, 5);
            return Language.Get("skill_lanceofsanctuary_suffix" + i.ToString());
        }
        
        /// <summary>
        /// Holds a manual, interactive check, not an automated one. It runs its own application
        /// loop.
        /// </summary>
        public class Tests
        {
            public static void TestRotatedLanceEffect()
            {
                BralaVan.Screen.BackgroundColor = Color.Black;

                Delta.Rendering.Cameras.LookAtCamera camera = new Delta.Rendering.Cameras.LookAtCamera(new Vector(-5, -5, 5),Vector.Zero);

                BasePlayer player = new Soulcraft.Entities.Units.Player.Demon();
                Soulcraft.Entities.Projectiles.BaseProjectile[] lance = new BaseProjectile[4];

                // Each frame it draws the grid. Releasing Space creates four projectiles heading
                // +X, -X, +Y and -Y from the player. Every existing lance is then ticked and
                // rendered.
                BralaVan.Application.Start(() =>
                {
                    Grid.Draw();
                    if (Delta.InputSystem.Input.Keyboard.SpaceReleased)
                    {
                        // Each Space release replaces all four lances with new ones, dropping the
                        // previous set.
                        lance[0] = new BaseProjectile(player, player.Position, new Vector(1,0,0),5,5,new Damage(1,10,null,null,DamageType.Magical),0.3f,"LanceOfSanctuary","LanceOfSanctuaryImpact");
                        lance[1] = new BaseProjectile(player, player.Position, new Vector(-1,0,0), 5, 5, new Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[2] = new BaseProjectile(player, player.Position, new Vector(0, 1, 0), 5, 5, new Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        lance[3] = new BaseProjectile(player, player.Position, new Vector(0, -1, 0), 5, 5, new Damage(1, 10, null, null, DamageType.Magical), 0.3f, "LanceOfSanctuary", "LanceOfSanctuaryImpact");
                        
                        if (lance[0].TrailEffect != null)
                        {
                            lance[0].DeactiveTrailEffectOnHit = true;
                            // Uses the same rotation formula as Activate, so the four lances show
                            // whether the trail matches each axis direction.
                            lance[0].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(1, 0, 0)));
                        }
                        if (lance[1].TrailEffect != null)
                        {
                            lance[1].DeactiveTrailEffectOnHit = true;
                            lance[1].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(-1, 0, 0)));
                        }
                        if (lance[2].TrailEffect != null)
                        {
                            lance[2].DeactiveTrailEffectOnHit = true;
                            lance[2].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(0, 1, 0)));
                        }
                        if (lance[3].TrailEffect != null)
                        {
                            lance[3].DeactiveTrailEffectOnHit = true;
                            lance[3].TrailEffect.Effect.Rotation = new Vector(0, 0, -AngleHelper.AngleFromDirection(new Vector(0, -1, 0)));
                        }
                    }
                    // Each entry stays null until the first Space release, hence the checks before
                    // Tick and Render.
                    if (lance[0] != null)
                    {
                        lance[0].Tick();
                        lance[0].Render();
                    }
                    if (lance[1] != null)
                    {
                        lance[1].Tick();
                        lance[1].Render();
                    }
                    if (lance[2] != null)
                    {
                        lance[2].Tick();
                        lance[2].Render();
                    }
                    if (lance[3] != null)
                    {
                        lance[3].Tick();
                        lance[3].Render();
                    }
                });
            }
        }
    }
}
