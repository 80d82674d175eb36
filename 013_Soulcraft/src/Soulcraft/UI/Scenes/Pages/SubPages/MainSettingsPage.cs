/*
 * Shows the sound and language page of the options screen: music and effect volume sliders plus
 * left/right buttons that cycle through Setup.SupportedLanguages. Open loads the current volumes,
 * finds the index of the active language and snapshots the shader setting. Close compares that
 * snapshot with the current setting so shaders are reloaded only if it changed while the page was
 * open. A language change rebuilds localized text across the whole root scene. SelectNextCard and
 * SelectPrevCard let card navigation step through languages when the language row is selected.
 */
using System.Collections.Generic;
using Delta.Rendering;
using Delta.Rendering.Basics.Fonts;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Delta;
using Soulcraft;
using Soulcraft.Engine;
using Soulcraft.I18n;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;
using I18n = Delta.UserInterface.I18n.Localization;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	[HideFromEditor]
	[UICache]
	public class MainSettingsPage : BaseOptionsPage
	{
		private Slider musicSlider;
		private Slider soundSlider;
		private Button leftButton;
		private Button rightButton;
		private string[] supportedLanguages;
		private int languageId;
		private Label languageLabel;
		private bool advancedShaderWasActive;

		public MainSettingsPage() : this(false)
		{
			
		}
		public MainSettingsPage(bool constructFromContent) : base(constructFromContent)
		{
			contentName = "OptionsSoundPanel";
			TitleIdentifier = "tab_main5";
			// -1 means the current language was not found in the supported list.
			languageId = -1;
			numberOfSettingControls = 3;
			availableSettingControls = new KeyValuePair<Label, BaseControl>[numberOfSettingControls];
		}

		public override void Open()
		{
			base.Open();
			musicSlider.SetValue(Setup.MusicVolume);
			soundSlider.SetValue(Setup.SoundVolume);
			supportedLanguages = Setup.SupportedLanguages;
			languageId = -1;
			
			// Only a match sets languageLabel's text. Otherwise languageId stays -1 and the label
			// keeps whatever it showed before.
			for (int i = 0; i < supportedLanguages.Length; i++)
			{
				if (supportedLanguages[i] == Setup.Language)
				{
					languageId = i;
					languageLabel.Text = "#settings_language_current";
					break;
				}
			}

			// Snapshot compared in Close to decide whether shaders must be reloaded.
			advancedShaderWasActive = BralaVan.Settings.UseAdvancedShaderFeatures;
		}

		public override void Close()
		{
			if (BralaVan.Settings.UseAdvancedShaderFeatures != advancedShaderWasActive)
			{
				MaterialManager.Instance.ReloadShaders();
			}
			
			base.Close();
		}

		private void SliderChanged(BaseControl sender, float newValue, float oldValue)
		{
			Slider slider;

			if ((slider = sender as Slider) != null)
			{
				if (slider == this.musicSlider)
				{
					Setup.MusicVolume = slider.Value;
               
				    // When no music is playing, the main track is started at the new volume.
				    // Otherwise only the volume of the running track changes.
				    if (Music.PlayingMusic == null)
				    {
				        Music.Play("Soulcraft_Main", Setup.MusicVolume);
				    }
				    else
				    {
				        Music.SetVolume(Setup.MusicVolume);
				    }
				}
				else if (slider == this.soundSlider)
				{
					Setup.SoundVolume = slider.Value;
				}
			}
		}

		private void LanguageChanged(BaseControl sender)
		{
			Button button;

			if ((button = sender as Button) != null)
			{
				int prevId = languageId;

				// The left button steps forward and the right button steps back, each wrapping at
				// the ends of the list. With three languages, left from 2 gives 0 and right from 0
				// gives 2. From -1, left gives 0 and right gives the last index.
				if (button == this.leftButton)
				{
					languageId++;
					if (languageId > supportedLanguages.Length - 1)
					{
						languageId = 0;
					}
				}
				else if (button == this.rightButton)
				{
					languageId--;
					if (languageId < 0)
					{
						languageId = supportedLanguages.Length - 1;
					}
				}

				// With a single language, either button wraps back to the same index, so prevId
				// equals languageId and nothing is reloaded.
				if (languageId != -1 && prevId != languageId)
				{
					// Fonts are cleared before the new language is set. Then every element of the
					// root scene, with the callback returning true each time, updates its text,
					// and the buttons are set up again last.
					Font.Clear();
					Setup.Language = supportedLanguages[languageId];
					Language.SetLanguage(Setup.Language);
					rootScene.ForEachElement(child =>
					          {
						          child.UpdateLanguage();
						          return true;
					          }, true, true);
					SetupButtons();
				}
			}
		}
		
		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);

			if (rootScene != null)
			{
				rootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));
			}
		}

		protected override void Button4Clicked(BaseControl sender)
		{
			base.Button4Clicked(sender);
			rootScene.SwitchTab(typeof(MainPage), typeof(MainPreferencesPage));
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			leftButton = this.GetChild<Button>("LanguageLeftbutton", true);
			leftButton.Released += LanguageChanged;
			rightButton = this.GetChild<Button>("LanguageRightbutton", true);
			rightButton.Released += LanguageChanged;
			languageLabel = this.GetChild<Label>("LanguagechooseLabel", true);
			musicSlider = this.GetChild<Slider>("MusicvolumeSlider", true);
			musicSlider.Changed += SliderChanged;
			soundSlider = this.GetChild<Slider>("SfxvolumeSlider", true);
			soundSlider.Changed += SliderChanged;
			// The language row pairs the label with the right button. SelectNextCard and
			// SelectPrevCard detect this row because its control is neither a Slider nor a
			// CheckBox.
			availableSettingControls[0] = new KeyValuePair<Label, BaseControl>(this.languageLabel, this.GetChild<Button>("LanguageRightbutton"));
			availableSettingControls[1] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("MusicvolumeLabel"), musicSlider);
			availableSettingControls[2] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("SfxvolumeLabel"), soundSlider);
		}

		public override void SelectNextCard()
		{
			KeyValuePair<Label, BaseControl> selected = this.availableSettingControls[selectedSettingsOption];

			// Sliders and checkboxes do nothing here. Only the language row reacts, stepping back
			// through the list as the right button does.
			if (!(selected.Value is Slider || selected.Value is CheckBox))
			{
				LanguageChanged(this.rightButton);
			}
		}

		public override void SelectPrevCard()
		{
			KeyValuePair<Label, BaseControl> selected = this.availableSettingControls[selectedSettingsOption];

			// The mirror of SelectNextCard: the language row steps forward through the list, as
			// the left button does.
			if (!(selected.Value is Slider || selected.Value is CheckBox))
			{
				LanguageChanged(this.leftButton);
			}
		}
	}
}
