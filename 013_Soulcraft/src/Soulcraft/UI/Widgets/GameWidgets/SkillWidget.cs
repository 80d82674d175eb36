/*
 * Shows one active skill as a stack of child controls: the skill icon sits on the widget's layer,
 * the cooldown frame one layer above, the border two above and the level label three above. The
 * constructor builds the icon, the cooldown material and the level label only when a skill is
 * given; the border is always built. Update restarts the cooldown animation at the start of a
 * cooldown, greys the icon while the skill cannot activate, and refreshes the level text.
 * DrawControl draws the cooldown frame over the icon while cooldown remains, and OnSizeChanged
 * rescales the children whenever the widget is resized.
 */
namespace Soulcraft.UI.Widgets.GameWidgets
{
    using Soulcraft.Engine;
    using Soulcraft.Equipment;
    using Soulcraft.Skills;
    using Soulcraft.UI.Labels;

    using Delta.Rendering.Basics.Materials;
    using Delta.Rendering.Enums;
    using Delta.Scenes.BaseUI;
    using Delta.Utilities.Datatypes;
    using Delta.Scenes.Enums;

    /// <summary>
    /// Describes a widget showing an in-game skill
    /// </summary>
    public class SkillWidget : BaseWidget
    {
        /// <summary>
        /// Label showing the skill
        /// </summary>
        private Label skillLabel;

        /// <summary>
        /// Label as border
        /// </summary>
        private Label borderLabel;

        /// <summary>
        /// Material frame, that is used to display cooldown
        /// </summary>
        private Material2DColored cooldownMaterial;

        /// <summary>
        /// Label showing skill level
        /// </summary>
        private Label skillLevelLabel;

        /// <summary>
        /// Gets or sets the layer of the control
        /// </summary>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }

            set
            {
                // Children are only re-layered on a real change. The null checks cover a widget
                // built without a skill, where only borderLabel exists.
                if (base.Layer != value)
                {
                    base.Layer = value;

                    if (this.skillLabel != null)
                    {
                        this.skillLabel.Layer = value;
                    }

                    if (this.cooldownMaterial != null)
                    {
                        // The fixed offsets keep the stacking order. For example, a value of 4
                        // puts the cooldown frame on 5, the border on 6 and the level label on 7.
                        this.cooldownMaterial.DrawLayer = (RenderLayer)((int)value + 1);
                    }

                    if (this.borderLabel != null)
                    {
                        this.borderLabel.Layer = (RenderLayer)((int)value + 2);
                    }

                    if (this.skillLevelLabel != null)
                    {
                        this.skillLevelLabel.Layer = (RenderLayer)((int)value + 3);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets, whether the skill widget has a border
        /// </summary>
        public bool Border
        {
            get
            {
                return !(this.borderLabel.State == ControlState.Enabled);
            }

            set
            {
                if (value)
                {
                    this.borderLabel.State = ControlState.Enabled;
                }
                else
                {
                    this.borderLabel.State = ControlState.Enabled;
                }
            }
        }

        /// <summary>
        /// Gets or sets the skill type
        /// </summary>
        public EquipmentType SkillType { get; private set; }

        /// <summary>
        /// Gets or sets the skill, that is shown
        /// </summary>
        public ActiveSkill Skill { get; private set; }

        /// <summary>
        /// Creates a new instance of the skill widget
        /// </summary>
        /// <param name="skill">Skill, this represents</param>
        public SkillWidget(ActiveSkill skill)
        {
            this.Skill = skill;
            Identifier = "SkillWidget";
            // Invalid stays as the SkillType when no skill is given.
            SkillType = EquipmentType.Invalid;

            this.LocalArea = new Rectangle(0, 0, 0.12109375f, 0.12109375f);

            // Clearing the widget's own background leaves only the child controls to be drawn.
            this.Design.Background = null;

            if (skill != null)
            {
                this.SkillType = skill.Type;

                this.skillLabel = new Label()
                {
                    Position = new Point(0.01953125f, 0.01875f),
                    Size = new Size(0.08203125f, 0.08203125f),
                    BackgroundName = skill.MaterialName,
                    Layer = this.Layer
                };

                this.Add(this.skillLabel);

                this.cooldownMaterial = new Material2DColored("ChargeCircle")
                {
                    DrawLayer = (RenderLayer)((int)this.Layer + 1)
                };

                // Frames per unit of Cooldown, so one pass of the animation lasts exactly one
                // cooldown. For example, 30 frames and a cooldown of 3 give a speed of 10.
                this.cooldownMaterial.AnimationSpeed = this.cooldownMaterial.AnimationFrameCount / skill.Cooldown;

                int cdFrame = 0;
                if (skill.Cooldown > 0f)
                {
                    // The start frame is the share of the cooldown already elapsed. For example,
                    // with 30 frames and 1 of 3 remaining, this gives 30 - (int)(30 * 1/3) = 20.
                    // With the full 3 remaining it gives 0.
                    cdFrame = (this.cooldownMaterial.AnimationFrameCount - (int)(this.cooldownMaterial.AnimationFrameCount * (skill.RemainingCooldown / skill.Cooldown)));
                }

                if (cdFrame > 0)
                {
                    // Stepping back one frame keeps the index below the frame count. A finished
                    // cooldown (0 remaining) would otherwise give 30, so it becomes 29. The
                    // example of 20 becomes 19.
                    cdFrame--;
                }

                this.cooldownMaterial.SetAnimationFrame(cdFrame);

                this.skillLevelLabel = new Label()
                {
                    Position = new Point(0.04375f, 0.090625f),
                    Size = new Size(0.0359375f, 0.025f),
                    Layer = (RenderLayer)((int)Layer + 3),
                    FontSize = 24
                };

                this.Add(this.skillLevelLabel);
            }

            // The border is built whether or not there is a skill, so Border and OnSizeChanged use
            // it without a null check.
            this.borderLabel = new Label()
            {
                Position = this.Position,
                Size = this.Size,
                BackgroundName = "IngameButton",
                Layer = (RenderLayer)((int)this.Layer + 2)
            };

            this.Add(this.borderLabel);

            // The handler is attached last, so every child already exists before any resize scales
            // it.
            this.SizeChanged += this.OnSizeChanged;
        }

        /// <summary>
        /// Preloads all resources needed in the control
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            // Each child is checked for null because a widget built without a skill lacks the
            // icon, the cooldown material and the level label.
            if (this.skillLabel != null)
            {
                this.skillLabel.Preload();
            }

            if (this.borderLabel != null)
            {
                this.borderLabel.Preload();
            }

            if (this.cooldownMaterial != null)
            {
                Preloader.PreloadMaterial(this.cooldownMaterial.Name);
            }

            if (this.skillLevelLabel != null)
            {
                this.skillLevelLabel.Preload();
            }
        }

        /// <summary>
        /// Updates the control
        /// </summary>
        protected internal override void Update()
        {
            base.Update();

            if (this.Skill != null)
            {
                // A remaining cooldown equal to the full cooldown is treated as the start of a new
                // cooldown. The speed is recomputed from the current Cooldown value. The Cooldown
                // > 0 test keeps a zero cooldown from reaching the division.
                if (this.Skill.Cooldown == this.Skill.RemainingCooldown && this.Skill.Cooldown > 0f)
                {
                    this.cooldownMaterial.AnimationSpeed = this.cooldownMaterial.AnimationFrameCount / this.Skill.Cooldown;
                    this.cooldownMaterial.StartAnimation(false);
                }

                // Grey marks a skill that cannot be activated right now; it returns to white once
                // CanActivate is true.
                this.skillLabel.BlendColor = this.Skill.CanActivate ? Color.White : Color.Grey;

                // The border copies the icon's tint. The level text is only refreshed inside this
                // branch.
                if (this.Border)
                {
                    this.borderLabel.BlendColor = this.skillLabel.BlendColor;
                    this.skillLevelLabel.Text = this.Skill.Level.ToString();
                }
            }
            else if (this.skillLevelLabel != null)
            {
                this.skillLevelLabel.Text = "";
            }
        }

        /// <summary>
        /// Draws the control
        /// </summary>
        protected override void DrawControl()
        {
            base.DrawControl();

            // A positive remaining cooldown implies a skill, so skillLabel and cooldownMaterial
            // both exist here. The frame is drawn after the base control, so it sits over the icon
            // in the icon's drawing area.
            bool hasCooldown = this.Skill != null && this.Skill.RemainingCooldown > 0f;

            if (hasCooldown)
            {
                this.cooldownMaterial.Draw(this.skillLabel.DrawingArea, 0f);
            }
        }
        
        /// <summary>
        /// Called when the size changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="newSize">New size</param>
        /// <param name="oldSize">Old size</param>
        private void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // Scale is the ratio of new to old size, e.g. 0.12 to 0.24 gives 2. A zero old size
            // divides by zero, and the labels, null when there is no skill, are left out.
            Size scale = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            if (this.skillLabel != null)
            {
                // Positions scale along with sizes. For example, a scale of 2 moves the icon from
                // (0.0195, 0.01875) to (0.039, 0.0375).
                this.skillLabel.Position *= (Point)scale;
                this.skillLabel.Size *= scale;
                // Font size follows the height ratio and is truncated to an integer. For example,
                // 24 at a scale of 1.5 becomes 36.
                this.skillLabel.FontSize = (int)(this.skillLabel.FontSize * scale.Height);
            }

            this.borderLabel.Position *= (Point)scale;
            this.borderLabel.Size *= scale;
            this.borderLabel.FontSize = (int)(this.borderLabel.FontSize * scale.Height);

            if (this.skillLevelLabel != null)
            {
                this.skillLevelLabel.Position *= (Point)scale;
                this.skillLevelLabel.Size *= scale;
                this.skillLevelLabel.FontSize = (int)(this.skillLevelLabel.FontSize * scale.Height);
            }
        }
    }
}
