/*
 * Shows the player's in-game panel: the inherited health bar plus energy and experience bars,
 * level, potion and skill-level labels, and a blood border at low health. Each frame, Update
 * copies the player's values into the child widgets. It also compares LevelExperience with the
 * last seen value to start a short experience flash, then updates the warning blink for health and
 * energy. DrawControl draws only while the holder is alive and its AI state is not None. It
 * advances and ends the experience flash and renders the blood border when health progress is at
 * or below WarningPercentage. The Layer setter keeps the children on the panel's layer, with
 * labels and overlays one layer above.
 */
using System;
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Scenes.BaseUI;

using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Labels;
using Soulcraft.Helpers;

namespace Soulcraft.UI.Widgets.GameWidgets
{
    /// <summary>
    /// healthProgressWidget, healthBarAdditiveMaterial and holder are inherited from HealthBar; the
    /// constructor assigns the first two its own values.
    /// </summary>
    public class PlayerStatusBar : HealthBar
    {
        /// <summary>
        /// Gets or sets the render layer.
        /// </summary>
        /// <value>The layer.</value>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                // Labels and the additive experience material go one layer above the bars so they
                // draw on top of them.
                if (Layer != value)
                {
                    base.Layer = value;
                    if (playerLevelLabel != null)
                    {
                        playerLevelLabel.Layer = value + 1;
                    }

                    energieProgressWidget.Layer = value;
                    experienceProgressWidget.Layer = value;
                    experienceBarMaterialAdditive.DrawLayer = value + 1;

                    potionLabel.Layer = value + 1;
                    activeSkillLevelLabel.Layer = value + 1;
                }
            }
        }

        /// <summary>
        /// The warning percentage when the bar begins to blink.
        /// </summary>
        public const float WarningPercentage = 0.4f;
        /// <summary>
        /// The player of which this widget belongs.
        /// </summary>
        private BasePlayer player;

        private ProgressWidget experienceProgressWidget;
        private ProgressWidget energieProgressWidget;

        /// <summary>
        /// Holds the material object for experience bar while experience ist added.
        /// </summary>
        private Material2DColored experienceBarMaterialAdditive;

        // Label's
        /// <summary>
        /// The label which holds the potion count.
        /// </summary>
        private Label potionLabel;

        /// <summary>
        /// The player level.
        /// </summary>
        private Label playerLevelLabel;
        private Label activeSkillLevelLabel;

        /// <summary>
        /// The low health border graphic.
        /// </summary>
        private ScreenBorderGraphic lowHealthScreenBorder;
        /// <summary>
        /// The time which the experience bar has blinked in seconds.
        /// </summary>
        private float expBlinkTime;
        /// <summary>
        /// If the experience bar should blink this is set to true.
        /// </summary>
        private bool blinkExperience;
        /// <summary>
        /// The time the player is low on health since the low health warning.
        /// </summary>
        private float blinkTime;
        /// <summary>
        /// The player experience, which was this one last frame.
        /// This is important to check if we have to blink the player UI.
        /// </summary>
        private long playerExperienceLastFrame;

        // Functions
        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerStatusBar"/> class.
        /// </summary>
        /// <param name="player">Player.</param>
        public PlayerStatusBar(BasePlayer player) : base(player)
        {
            this.player             = player;
            // The baseline starts at the player's current LevelExperience, so a new panel does not
            // flash for experience the player already had.
            this.playerExperienceLastFrame = (long)player.LevelExperience;
            Identifier              = "PlayerStatusBar";
            expBlinkTime            = 0.0f;
            blinkExperience         = false;

            // Create the design.
            LocalArea               = new Rectangle(0f, 0f, 650f / 1280f, 180f / 1280f);
            // The additive overlays sit one layer above the background so they are blended over
            // it.
            base.Design.Background  = new Material2DColored ("IngameBlock"){DrawLayer = Layer};
            healthBarAdditiveMaterial  = new Material2DColored("IngameBlockAdditive") { DrawLayer = Layer + 1 };
            experienceBarMaterialAdditive = new Material2DColored("IngameBlockXPAdditive"){DrawLayer = Layer + 1 };
            
            // Health and energy share this color for negative progress; the experience bar turns
            // negative progress off.
            Color negativeColor = new Color(1f, 0.73f, 0.23f, 1.0f);
            healthProgressWidget = new ProgressWidget()
            {
                Position = new Point(221f / 1280f, 55f / 1280f),
                MinSize = new Size(),
                Size = new Size(233f / 1280f, 21f / 1280f),
                ProgressColor = Color.FromIntRGB(255, 56,56),
                EnableNegativeProgress = true,
                NegativeProgressColor = negativeColor,
                Gradient = Gradient.LeftRight,
                FontSize = 26,
                Progress = 1f,
                Layer = this.Layer,
            };
            Add(healthProgressWidget);

            energieProgressWidget = new ProgressWidget()
            {
                Position = new Point(221f / 1280f,83f / 1280f),
                MinSize = new Size(),
                Size = new Size(233f / 1280f, 15f / 1280f),
                ProgressColor = Color.FromIntRGB(42, 97, 210),
                EnableNegativeProgress = true,
                NegativeProgressColor = negativeColor,
                Gradient = Gradient.LeftRight,
                FontSize = 20,
                Progress = 1f,
                Layer = Layer,
            };
            Add(energieProgressWidget);
            
            // The experience bar starts empty. Its color is restored after each flash ends in
            // DrawControl.
            experienceProgressWidget = new ProgressWidget()
            {
                Position = new Point(221f / 1280f, 126f / 1280f),
                MinSize = new Size(),
                Size = new Size(233f / 1280f, 15f / 1280f),
                ProgressColor = Color.FromIntRGB(156, 8, 156),
                EnableNegativeProgress = false,
                NegativeProgressColor = Color.Black,
                Gradient = Gradient.LeftRight,
                FontSize = 20,
                Progress = 0.0f,
                Layer = Layer,
            };
            Add(experienceProgressWidget);

            playerLevelLabel = new Label()
            {
                Position = new Point(154f / 1280f, 118f / 1280f),
                Size = new Size(42f / 1280, 29f / 1280),
                FontSize = 24,
                FontColor = Color.FromIntRGB(156, 8, 156),
                Text = "",
                Layer = Layer + 1,
            };
            Add(playerLevelLabel);

            activeSkillLevelLabel = new Label()
            {
                Position = new Point(548f / 1280f, 123f / 1280f),
                Size = new Size(46f / 1280, 46f / 1280),
                FontSize = 24,
                Text = "",
                Layer = Layer + 1,
            };
            Add(activeSkillLevelLabel);

            potionLabel = new Label()
            {
                Position = new Point(63f / 1280f, 65.75f / 1280f),
                Size = new Size(33f / 1280f, 32f / 1280f),
                FontSize = 24,
                Text = "",
                Layer = Layer + 1,
            };
            Add(potionLabel);
            
            // The border is not added as a child widget; DrawControl renders it directly. Its
            // fixed draw layer of 5 is not changed by the Layer setter.
            lowHealthScreenBorder = new ScreenBorderGraphic("BloodLeft", "BloodTop", "BloodRight", "BloodBottom", 0.078125f)
            {
                DrawLayer = (RenderLayer)5,
            };
        }

        public override void Preload ()
        {
            base.Preload();
            if (experienceProgressWidget != null)
            {
                experienceProgressWidget.Preload();
            }
            if (energieProgressWidget != null)
            {
                energieProgressWidget.Preload();
            }
            
            if (experienceBarMaterialAdditive != null)
            {
                Soulcraft.Engine.Preloader.PreloadMaterial(experienceBarMaterialAdditive.Name);
            }
            if (potionLabel != null)
            {
                potionLabel.Preload();
            }
            if (playerLevelLabel != null)
            {
                playerLevelLabel.Preload();
            }
            if (activeSkillLevelLabel != null)
            {
                activeSkillLevelLabel.Preload();
            }
        }
        
        protected internal override void Update()
        {
            base.Update();
            // base.Update still runs even when there is no player; only this bar's own fields are
            // left untouched.
            if (player == null)
            {
                return;
            }

            healthProgressWidget.Text = ValueHelper.GetValue((long)player.Health, 2);
            energieProgressWidget.Text = ValueHelper.GetValue((long)player.Energy, 2);
            // The text shows experience earned within the current level: total experience minus
            // the experience at which the current level begins.
            experienceProgressWidget.Text = ValueHelper.GetValue((long)player.Experience - UnitHelper.GetExperienceFromLevel(player.Level), 2);
            if (player.SkillSystem.SelectedSkill != null)
            {
                // When no skill is selected, the label keeps whatever text it had before.
                activeSkillLevelLabel.Text = player.SkillSystem.SelectedSkill.Level.ToString();
            }
            
            // Set custom attributes
            energieProgressWidget.Progress = player.Energy / player.MaxEnergy;
            // Progress is the fraction of the current level that has been completed. For example,
            // if the level begins at 1000 and the next begins at 1500, then 1250 experience gives
            // 250 / 500 = 0.5. The double division keeps the fraction from being truncated to 0.
            long last = UnitHelper.GetExperienceFromLevel(player.Level);
            experienceProgressWidget.Progress = (float)(((long)player.Experience - last) / (double)((long)player.ExperienceOfNextLevel - last));
            playerLevelLabel.Text = player.Level.ToString();
            // Infinite potions are shown as "~" instead of a count.
            potionLabel.Text = player.InfinitePotions ? "~" : player.Potions.ToString();




            // Only an increase starts the flash. If LevelExperience drops, the baseline stays at
            // the higher value, and no flash starts until the player passes it again.
            if (this.playerExperienceLastFrame < (long)player.LevelExperience)
            {
                this.blinkExperience = true;
                this.playerExperienceLastFrame = (long)player.LevelExperience;
            }

            // Update the art tints.
            UpdateWarningBlinking();
        }
        
        /// <summary>
        /// Updates the blinking which occurs if there is a warning.
        /// </summary>
        private void UpdateWarningBlinking()
        {
            // The warning runs while either bar is at or below 40%.
            if (healthProgressWidget.Progress <= WarningPercentage ||
                energieProgressWidget.Progress <= WarningPercentage)
            {
                // Because sine lies between -1 and 1, c swings between 0 and 0.5, and the argument
                // grows by 360 for every second of blinkTime.
                float c = (MathHelper.Sin(blinkTime * 360) + 1) / 4;
                if (healthProgressWidget.Progress <= WarningPercentage)
                {
                    healthProgressWidget.BackgroundColor = new Color(c, c, c);
                    // f scales the border's strength with how far health is below the threshold.
                    // At progress 0.3, f = 0.1 * 2 / 0.4 = 0.5; at 0.2 or less, f reaches 1. Since
                    // c + 0.5 lies between 0.5 and 1, f = 0.5 gives an alpha between 0.25 and 0.5.
                    float f = MathHelper.Min(1, (WarningPercentage - healthProgressWidget.Progress) * 2 / WarningPercentage);
                    lowHealthScreenBorder.Alpha = MathHelper.Min(1, (c + 0.5f) * f);
                }
                else
                {
                    healthProgressWidget.BackgroundColor = Color.Black;
                }

                if (energieProgressWidget.Progress <= WarningPercentage)
                {
                    energieProgressWidget.BackgroundColor = new Color(c, c, c);
                }
                else
                {
                    energieProgressWidget.BackgroundColor = Color.Black;
                }
                // blinkTime advances only during a warning and is reset to 0 when the warning
                // ends, so each new warning starts its blink from the same phase.
                blinkTime += Time.Delta;
            }
            else
            {
                blinkTime = 0f;
                healthProgressWidget.BackgroundColor = Color.Black;
                energieProgressWidget.BackgroundColor = Color.Black;
            }
        }
        
        /// <summary>
        /// If this early return is taken, the experience flash timer does not advance, so a pending
        /// flash waits until the panel is drawn again.
        /// </summary>
        protected override void DrawControl()
        {
            // Don't draw the status bar when no widget holder is set or no health is left.
            if(holder == null || (holder != null && (holder.Health <= 0 || holder.AIState == Entities.Units.UnitAIStates.None)))
            { 
                return;
            }

            // First draw the headline, the background and everything else.
            base.DrawControl();

            // Draw the additive blinking material for the "experience" bar.
            if (blinkExperience == true)
            {
                // The argument runs from 0 to 360 over the 0.3 s flash, so c rises and falls
                // between 0 and 0.5.
                float c = (MathHelper.Sin((expBlinkTime / 0.3f) * 360) + 1) / 4;
                // The bar color is replaced while the flash lasts and set back to its normal color
                // once the flash ends.
                experienceProgressWidget.ProgressColor = new Color(Color.White, c);
                experienceBarMaterialAdditive.BlendColor = new Color(Color.White, c);
                experienceBarMaterialAdditive.Draw(this.DrawingArea);

                // The flash is timed here in the draw step, not in Update, and it ends once more
                // than 0.3 s have passed.
                expBlinkTime += Time.Delta;
                if (expBlinkTime > 0.3f)
                {
                    this.blinkExperience = false;
                    this.expBlinkTime = 0f;
                    this.experienceProgressWidget.ProgressColor = Color.FromIntRGB(156, 8, 156);
                }
            }
            
            // The border uses the alpha set in UpdateWarningBlinking, which only changes while
            // health is at or below the threshold.
            if(healthProgressWidget.Progress <= WarningPercentage)
            {
                // Draw blood screen
                lowHealthScreenBorder.Render();
            }
        }
    }
}
