/*
 * Shows one skill or item from a ProgressData as an icon. It draws the icon as background, with
 * overlays for skill border, lock and selection, plus an unlock effect. SetData takes the data,
 * works out Locked from the player level, and arms the unlock animation only for unlocked entries.
 * Update counts down animationDelay while the icon is visible and its parent is enabled, then
 * plays the effect and sound once. When the effect stops, Update raises AnimationFinished. Clicks
 * arrive through a transparent child button and are passed on through Clicked. Size changes
 * rescale the button and the level label.
 */
using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Progress;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using BralaVan;

namespace Soulcraft.UI.Widgets.ProgressDataWidgets
{
    /// <summary>
    /// A simple widget an icon for skills or items.
    /// </summary>
    public class ProgressDataIcon : BaseWidget
    {
        //events
        public event AnimationFinishedEvent AnimationFinished;
        /// <summary>
        /// Hides the base Clicked event; OnClicked raises it with this widget as sender.
        /// </summary>
        public new event ControlInputEvent Clicked;

        //ui
        private Material2DColored lockedMaterial;
        private Material2DColored selectedMaterial;
        private Material2DColored skillBorderMaterial;
        private Material2DColored unlockAnimationMaterial;
        private Label requiredLevelLabel;

        //attribute
        private ProgressData data;
        /// <summary>
        /// Keeps the overlays stacked above the background: border at +1, lock and selection at +2,
        /// label and effect at +3. They are only restacked when the value actually changes.
        /// </summary>
        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (Layer != value)
                {
                    base.Layer = value;

                    skillBorderMaterial.DrawLayer = value + 1;
                    lockedMaterial.DrawLayer = value + 2;
                    selectedMaterial.DrawLayer = value + 2;
                    requiredLevelLabel.Layer = value + 3;
                    unlockAnimationMaterial.DrawLayer = value + 3;
                }
            }
        }
        public bool Locked { get; private set; }
        public bool Selected { get; set; }
        public int RequiredLevel { get; set; }
        public ProgressData ProgressData { get { return data; } }
        /// <summary>
        /// True from SetData with an armed animation until AnimationFinished is raised.
        /// </summary>
        public bool OnAnimating { get; private set; }

        //control references
        private Button controlButton;

        //internal
        private bool playUnlockAnimation;
        private float animationDelay;
        private string unlockSoundName;
        /// <summary>
        /// Set when the effect starts and cleared once it has stopped and AnimationFinished has
        /// been raised, so the event fires once for each animation.
        /// </summary>
        private bool sendAnimationFinishedCallback;

        public ProgressDataIcon()
            : base()
        {
            Identifier = "ProgressDataIcon";
            // A 90/1024 square in screen units.
            LocalArea = new Rectangle(0, 0, 90f / 1024, 90f / 1024);

            Locked = false;
            Selected = false;
            RequiredLevel = 0;

            playUnlockAnimation = false;
            animationDelay = 1.0f;
            unlockSoundName = "UnlockSound";
            OnAnimating = false;

            if (Design != null)
                Design.Background = null;

            skillBorderMaterial = new Material2DColored("UnlockSkill") { DrawLayer = Layer + 1 };
            lockedMaterial = new Material2DColored("UnlockLocked") { DrawLayer = Layer + 2 };
            selectedMaterial = new Material2DColored("UnlockPressed") { DrawLayer = Layer + 2 };

            unlockAnimationMaterial = new Material2DColored("UnlockEffect") { DrawLayer = Layer + 3 };
            // The effect is stopped so nothing plays until Update triggers it.
            unlockAnimationMaterial.StopAnimation();

            requiredLevelLabel = new Label()
            {
                Position = new Point(5f / 1024, 66f / 1024),
                Size = new Size(80f / 1024, 21f / 1024),
                FontSize = 20,
                TextAlignment = TextAlignmentType.Right,
                Layer = Layer + 3
            };
            Add(requiredLevelLabel);

            // The button covers the whole icon with an empty design, so it catches clicks without
            // hiding what the widget draws.
            controlButton = new Button()
            {
                Position = new Point(0, 0),
                Size = Size,
                Design = new UIElementDesign() { Background = null, Hover = null, DisabledBackground = null },
                ClickSoundName = "menu_button"
            };
			controlButton.Clicked += OnClicked;
            Add(controlButton);
            SizeChanged += OnSizeChanged;
        }

        public override void Preload()
        {
            base.Preload();

            if (skillBorderMaterial != null)
                Preloader.PreloadMaterial(skillBorderMaterial.Name);
            if (selectedMaterial != null)
                Preloader.PreloadMaterial(selectedMaterial.Name);
            if (lockedMaterial != null)
                Preloader.PreloadMaterial(lockedMaterial.Name);
            if (unlockAnimationMaterial != null)
                Preloader.PreloadMaterial(unlockAnimationMaterial.Name);
            if (requiredLevelLabel != null)
                requiredLevelLabel.Preload();

            // The unlock sound is registered and loaded here only when a name is set.
            if (unlockSoundName != "")
            {
                Sound.Add(unlockSoundName);
                Sound.Load(unlockSoundName);
            }
        }

        public void SetData(ProgressData data, int playerLevel, float animationDelay, bool playUnlockAnimation = false)
        {
            this.data = data;

            // Any effect still playing from earlier data is stopped before the new data is
            // applied.
            if (unlockAnimationMaterial != null)
                unlockAnimationMaterial.StopAnimation();

            if (data != null)
            {
                RequiredLevel = data.RequiredLevel;
                if (Design != null)
                    Design.Background = new Material2DColored(data.IconName) { DrawLayer = Layer };
                Locked = !data.Unlocked(playerLevel);
                Selected = false;
                // A locked entry never plays the unlock animation; for example, Locked true gives
                // false whatever the argument was.
                this.playUnlockAnimation = Locked == false ? playUnlockAnimation : false;
                OnAnimating = this.playUnlockAnimation;
                this.animationDelay = animationDelay;
            }
            else
            {
                if (Design != null)
                    Design.Background = null;
                RequiredLevel = 0;
                // The label is cleared here because Update only rewrites it while data is not
                // null.
                requiredLevelLabel.Text = "";
                this.playUnlockAnimation = false;
            }
        }

        protected internal override void Update()
        {
            if (data != null)
                requiredLevelLabel.Text = RequiredLevel.ToString();

            // The countdown runs only while the icon is shown and its parent is enabled, so a
            // hidden icon keeps its delay. Each frame subtracts Time.Delta; once the delay is at
            // or below zero, the effect starts once, not looping, at speed 12.
            if (playUnlockAnimation && Visible && Parent != null && Parent.State == ControlState.Enabled)
            {
                if (animationDelay > 0)
                    animationDelay -= Time.Delta;
                else
                {
                    sendAnimationFinishedCallback = true;
                    playUnlockAnimation = false;
                    unlockAnimationMaterial.StopAnimation();
                    unlockAnimationMaterial.AnimationSpeed = 12;
                    unlockAnimationMaterial.StartAnimation(false);
                    if (unlockSoundName != "")
                        Sound.Play(unlockSoundName);
                }
            }

            // Once the started effect is no longer playing, the animating state ends and listeners
            // are told.
            if (sendAnimationFinishedCallback && unlockAnimationMaterial != null && unlockAnimationMaterial.IsPlaying == false)
            {
                sendAnimationFinishedCallback = false;
                OnAnimating = false;
                if (AnimationFinished != null)
                    AnimationFinished(this);
            }

            base.Update();
        }

        protected override void DrawControl()
        {
            base.DrawControl();

            if (data != null)
            {
                if (data.Type == ProgressData.DataType.Skill)
                    skillBorderMaterial.Draw(DrawingArea, 0.0f);

                // The lock overlay also stays drawn while an unlock is pending, so the icon looks
                // locked until the effect starts.
                if (playUnlockAnimation == true || Locked == true)
                    lockedMaterial.Draw(DrawingArea, 0.0f);

                if (Selected == true)
                    selectedMaterial.Draw(DrawingArea, 0.0f);

                if (unlockAnimationMaterial != null && unlockAnimationMaterial.IsPlaying)
                {
                    // The effect is drawn 1.42 times the icon size around the same center. A
                    // 90-unit icon gets an effect area of about 128 units.
                    Rectangle animationArea = new Rectangle(new Point(0, 0), DrawingArea.Size * 1.42f);
                    animationArea.Center = DrawingArea.Center;
                    unlockAnimationMaterial.Draw(animationArea, 0.0f);
                }
            }
        }

        private void OnClicked(BaseUIElement sender, Command e)
        {
            // With no subscriber, the click is still marked handled so it does not pass through.
            if (Clicked != null)
                Clicked(this, e);
            else
                e.IsHandled = true;
        }

        private void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // Child sizes scale by the ratio of new to old size. Going from 90 to 180 gives a
            // factor of 2: the label moves from (5,66) to (10,132), doubles in size, and its font
            // goes from 20 to 40.
            Size sizeFactor = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

            controlButton.LocalArea = new Rectangle(Point.Zero, newSize);
            requiredLevelLabel.Position *= (Point)sizeFactor;
            requiredLevelLabel.Size *= sizeFactor;
            requiredLevelLabel.FontSize = (int)(requiredLevelLabel.FontSize * sizeFactor.Height);
        }
    }
}
