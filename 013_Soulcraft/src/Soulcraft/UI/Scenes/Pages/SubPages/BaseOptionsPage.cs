/*
 * Provides the shared behaviour of a settings page whose rows pair a description label with a
 * control, such as a slider or a checkbox. Opening lays out the controls and the save button
 * through the virtual hooks, then asks the parent page to show its sub-menu panel. The gamepad
 * stick moves selectedSettingsOption between rows, the card-selection calls adjust the control in
 * that row, and the save action writes the settings.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Entities.Units.Player;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	public abstract class BaseOptionsPage : BaseSubPage
	{
		/// <summary>
		/// Each entry pairs a row's description label (Key) with its control (Value), and
		/// selectedSettingsOption indexes it directly.
		/// </summary>
		protected KeyValuePair<Label, BaseControl>[] availableSettingControls;
		protected int selectedSettingsOption;
		/// <summary>
		/// Bounds stick navigation, so the last reachable row is numberOfSettingControls - 1.
		/// </summary>
		protected int numberOfSettingControls;

		public BaseOptionsPage() : this(false)
		{
		}

		public BaseOptionsPage(bool constructFromContent) : base(constructFromContent)
		{
			selectedSettingsOption = 0;
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			Label versionLabel = GetChild<Label>("VersionLabel", true);

			// The version label is optional; without it nothing is written.
			if (versionLabel != null)
			{
				versionLabel.Text = Localization.Get("version") + ": " + SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion;
			}
		}

		public override void Open()
		{
			base.Open();

			SetupControlsLayout();
			SetupButtons();

			if (ParentPage != null)
			{
				ParentPage.ShowSubMenuPanel();
			}
		}

		protected virtual void SetupControlsLayout()
		{
		}

		protected virtual void SetupButtons()
		{
			if (buttonBar != null && buttonBar[3] != null)
			{
				// The button keeps the Continue action state with a zero price; only its label
				// shows the localized save text.
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, (SecureLong) 0L, false);
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_save");
				buttonBar[3].SetPresetMaterials();
			}
		}

		protected virtual void SliderChanged(BaseControl sender, float newValue, float oldValue)
		{
		}

		public override BaseControl GetActiveElement()
		{
			// Throws if availableSettingControls is still null or the selected index is past its
			// end.
			return availableSettingControls[selectedSettingsOption].Value;
		}

		public BaseControl GetActiveElementDescription()
		{
			return availableSettingControls[selectedSettingsOption].Key;
		}

		public override void HandleGamepadMovement(Point stickValue)
		{
			// A tilt of at least 0.75 moves to the previous row and one of at most -0.75 to the
			// next; smaller tilts change nothing. The row being left gets its label set back to
			// white first.
			if (stickValue.Y >= 0.75f && selectedSettingsOption > 0)
			{
				((Label) GetActiveElementDescription()).FontColor = Color.White;
				selectedSettingsOption--;
			}
			else
			{
				if (stickValue.Y <= -0.75f && selectedSettingsOption < numberOfSettingControls - 1)
				{
					((Label) GetActiveElementDescription()).FontColor = Color.White;
					selectedSettingsOption++;
				}
			}

			// Without advanced shader support, index 7 is replaced by 6, so moving down from 6
			// stays on 6.
			if (!BralaVan.Settings.SupportsAdvancedShaderFeatures && selectedSettingsOption == 7)
			{
				selectedSettingsOption = 6;
			}
		}

		public override void SelectNextCard()
        {
			base.SelectNextCard();

            // A slider steps by 0.1 and a checkbox is toggled, so both directions flip a checkbox
            // the same way; other controls are left unchanged.
            Slider slider = availableSettingControls[selectedSettingsOption].Value as Slider;

            if (slider != null)
            {
                slider.Value += 0.1f;
            }
            else
            {
                CheckBox checkBox = availableSettingControls[selectedSettingsOption].Value as CheckBox;

                if (checkBox != null)
                {
                    checkBox.IsChecked = !checkBox.IsChecked;
                }
            }
        }

        public override void SelectPrevCard()
        {
            base.SelectPrevCard();

            Slider slider = availableSettingControls[selectedSettingsOption].Value as Slider;

            if (slider != null)
            {
                slider.Value += -0.1f;
            }
            else
            {
                CheckBox checkBox = availableSettingControls[selectedSettingsOption].Value as CheckBox;

                if (checkBox != null)
                {
                    checkBox.IsChecked = !checkBox.IsChecked;
                }
            }
        }

        protected override void Button4Clicked(BaseControl sender)
		{
			base.Button4Clicked(sender);

			BralaVan.Settings.Save();
		}
    }
}
