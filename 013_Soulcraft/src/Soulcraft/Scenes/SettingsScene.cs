namespace Soulcraft.Scenes
{
    using System;
    using BralaVan;
    using Delta.InputSystem;
    using Delta.Rendering.Basics.Fonts;
    using Delta.Rendering.Basics.Materials;
    using Delta.Rendering.Enums;
    using Delta.Scenes.BaseUI;
    using Delta.Scenes.UserInterfaces.Controls;
    using Delta.Utilities.Datatypes;
    using Soulcraft.I18n;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Checkboxes;
    using Soulcraft.UI.Sliders;
    using Soulcraft.UI.Widgets;
    using Button = Soulcraft.UI.Buttons.Button;
    using Checkbox = Soulcraft.UI.Checkboxes.Checkbox;
    using Slider = Soulcraft.UI.Sliders.Slider;

    /// <summary>
    /// Options-/settings menu.
    /// </summary>
    public class SettingsScene : SoulcraftScene
    {
        /// <summary>
        /// Slider for setting the Music volume
        /// </summary>
        private MusicSlider musicSlider;

        /// <summary>
        /// Slider for setting the Sound volume
        /// </summary>
        private MusicSlider soundSlider;

        /// <summary>
        /// Slider for setting the controller visibility
        /// </summary>
        private Slider controllerVisibilitySlider;

        /// <summary>
        /// List of available Languages
        /// </summary>
        private HorizontalOneItemVisibleList<string> languageList;

        /// <summary>
        /// Button to view the credits
        /// </summary>
        private Button creditsButton;

        /// <summary>
        /// Checkbox for enabling/disabling the dynamic display of the controller
        /// </summary>
        private Checkbox dynamicContollerCheckbox;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsScene" /> class and loads up everything.
        /// </summary>
        public SettingsScene()
            : base(Scenes.SettingsScene)
        {
            this.Load("SettingsScene");

            this.creditsButton = this.GetChild("Button") as Button;
            this.creditsButton.Clicked += this.CreditsButton_Clicked;

            this.musicSlider = this.GetChild("musicSlider") as MusicSlider;
            this.musicSlider.ValueChanged += this.MusicValueChanged;

            this.soundSlider = this.GetChild("soundSlider") as MusicSlider;
            this.soundSlider.ValueChanged += this.SoundValueChanged;

            this.dynamicContollerCheckbox = this.GetChild("dynamicControllerCheckbox") as Checkbox;

            this.controllerVisibilitySlider = this.GetChild("controllerVisibilitySlider") as Slider;
            this.controllerVisibilitySlider.ValueChanged += this.ControllerVisibilityValueChanged;
            this.languageList = new HorizontalOneItemVisibleList<string>(new Rectangle(0.485f, 0.3662485f, 0.4575557f, 0.05685815f))
            {
                Background = new Material2DColored(Color.Black),
                LeftArrow = new Material2DColored("LeftNormal"),
                LeftArrowHover = new Material2DColored("LeftMouseover"),
                LeftArrowPressed = new Material2DColored("LeftPressed"),
                RightArrow = new Material2DColored("RightNormal"),
                RightArrowHover = new Material2DColored("RightMouseover"),
                RightArrowPressed = new Material2DColored("RightPressed")
            };

            this.languageList.DrawLayer = RenderLayer.UI;
            this.languageList.OnItemChanged += this.OnLanguageChanged;
            this.Add(this.languageList);
            var languages = Setup.SupportedLanguages;
            foreach (var language in languages)
            {
                this.languageList.AddListItem(language);
            }

            this.languageList.CurrentItem = Setup.Language;
        }

        /// <summary>
        /// Makes sure all requested click sounds etc. are preloaded.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if (this.languageList != null)
            {
                this.languageList.Preload();
            }
        }

        /// <summary>
        /// Called once when the scene is open.
        /// </summary>
        public override void Open()
        {
            base.Open();

            MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
            this.musicSlider.Value = Setup.MusicVolume;
            this.soundSlider.Value = Setup.SoundVolume;
            this.controllerVisibilitySlider.Value = Setup.ContollerVisibility;
            this.dynamicContollerCheckbox.Checked = !Setup.DynamicController;
        }

        /// <summary>
        /// Update from the Scene Manager
        /// </summary>
        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Called when the scene is closed.
        /// </summary>
        public override void Close()
        {
            base.Close();

            // The checkbox shows the inverse of DynamicController, so equal values mean the user
            // changed it.
            if (this.dynamicContollerCheckbox.Checked == Setup.DynamicController)
            {
                Setup.DynamicController = !this.dynamicContollerCheckbox.Checked;
            }

            Settings.Save();
        }

        /// <summary>
        /// Executes when the back button was clicked or a back input by any gamepad occured.
        /// </summary>
        protected override void BackExecute()
        {
            if (this.MasterScene.PreviousScene == Scenes.MainScene)
            {
                // Goes back when it came from the main menu, otherwise goes to the main menu.
                this.MasterScene.Previous();
            }
            else
            {
                this.MasterScene.Next(Scenes.MainScene);
            }
        }

        /// <summary>
        /// Changes the current Language
        /// </summary>
        /// <param name="newLanguage">The new Language.</param>
        private void OnLanguageChanged(string newLanguage)
        {
            // Fonts are cleared before switching so glyphs for the new language are built again.
            Font.Clear();
            Setup.Language = newLanguage;
            Language.SetLanguage(Setup.Language);
            this.UpdateLanguage();
        }

        /// <summary>
        /// Called when the value of the Sound Slider changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="lastValue">The last value.</param>
        private void SoundValueChanged(BaseControl sender, float lastValue)
        {
            // Volumes are rounded to one decimal, so 0.46 is stored as 0.5.
            Setup.SoundVolume = (float)Math.Round(this.soundSlider.Value, 1);
        }

        /// <summary>
        /// Called when the value of the Music Slider changes
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="lastValue">The last value.</param>
        private void MusicValueChanged(BaseControl sender, float lastValue)
        {
            Setup.MusicVolume = (float)Math.Round(this.musicSlider.Value, 1);
            if (this.MasterScene != null && this.MasterScene.MainMusic != null)
            {
                // The music is set to full volume on its own, independent of the slider value.
                Engine.Music.SetVolume(this.MasterScene.MainMusic, 1f);
            }
        }

        /// <summary>
        /// Called when the value of the ControllerVisibility slider changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="lastValue">The last value.</param>
        private void ControllerVisibilityValueChanged(BaseControl sender, float lastValue)
        {
            Setup.ContollerVisibility = (float)Math.Round(this.controllerVisibilitySlider.Value, 1);
        }

        /// <summary>
        /// Changes the Scene to the Crditsscene
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="inputData">The data passed by the user input.</param>
        private void CreditsButton_Clicked(BaseUIElement sender, Command inputData)
        {
            if (this.MasterScene != null)
            {
                this.MasterScene.Next(Scenes.CreditsScene);
            }

            // The click is marked handled even when no scene change was made.
            inputData.IsHandled = true;
        }
    }
}
