/*
 * Shows a preferences page that binds a HUD-size slider and checkboxes for tablet controls, fixed
 * controls, advanced shaders, push notifications and screen resolution to Setup and
 * BralaVan.Settings. AssignReferences must run before Open: it finds the child controls by name,
 * hooks their Changed events, and fills availableSettingControls with label/control pairs for the
 * base page. Open copies the stored settings into the controls, and each handler writes a
 * control's new state straight back, so there is no separate apply step. Two checkboxes are
 * inverted against their settings, and the slider is offset by 0.5.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Delta;
using Soulcraft;
using Soulcraft.Engine;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages.MainPages;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	[HideFromEditor]
	[UICache]
	public class MainPreferencesPage : BaseOptionsPage
	{
		private Slider hudSizeSlider;
		private CheckBox tabletControlsCheckbox;
		private CheckBox fixedControlsCheckbox;
		private CheckBox pushNotificationsCheckbox;
		private CheckBox advancedShadersCb;
		private CheckBox useScreenResolutionCheckbox;
		private Label shadersLabel;

		public MainPreferencesPage() : this(false)
		{
		}
		
		public MainPreferencesPage(bool constructFromContent) : base(constructFromContent)
		{
			contentName = "OptionsAdavancedPanel";
			TitleIdentifier = "tab_main4";
			// Six slots are reserved, but slot 5 is only filled when advanced shaders are
			// supported.
			numberOfSettingControls = 6;
			availableSettingControls = new KeyValuePair<Label, BaseControl>[numberOfSettingControls];
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			hudSizeSlider = this.GetChild<Slider>("ControlsSizeSlider", true);
			hudSizeSlider.Changed += SliderChanged;
			tabletControlsCheckbox = this.GetChild<CheckBox>("TabletControlsCheck", true);
			tabletControlsCheckbox.Changed += TabletControlsChecked;
			fixedControlsCheckbox = this.GetChild<CheckBox>("FixedControlsCheck", true);
			fixedControlsCheckbox.Changed += FixedControlerChecked;
			shadersLabel = this.GetChild<Label>("ShadersLabel", true);

			// The shaders label may be absent from the content, so it is null-checked before use.
			if (shadersLabel != null)
			{
				shadersLabel.Visible = BralaVan.Settings.SupportsAdvancedShaderFeatures;
			}

			advancedShadersCb = this.GetChild<CheckBox>("ShadersCheck", true);

			// The checkbox only gets a Changed handler when the device supports advanced shaders,
			// so toggling it elsewhere cannot change the setting.
			if (shadersLabel != null)
			{
				advancedShadersCb.Visible = BralaVan.Settings.SupportsAdvancedShaderFeatures;
				if (BralaVan.Settings.SupportsAdvancedShaderFeatures)
				{
					advancedShadersCb.Changed += ShadersChanged;
				}
			}

			pushNotificationsCheckbox = this.GetChild<CheckBox>("PushCheck", true);
			pushNotificationsCheckbox.Changed += PushNotificationsChecked;
			useScreenResolutionCheckbox = this.GetChild<CheckBox>("ResolutionCheck", true);
			useScreenResolutionCheckbox.Changed += UseScreenResolutionChecked;
			availableSettingControls[0] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("ControlsSizeLabel"), hudSizeSlider);
			availableSettingControls[1] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("ControlsTabletLabel"), tabletControlsCheckbox);
			availableSettingControls[2] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("FixedcontrolspositionLabel"), fixedControlsCheckbox);
			availableSettingControls[3] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("PushLabel"), pushNotificationsCheckbox);
			availableSettingControls[4] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("ResolutionLabel"), useScreenResolutionCheckbox);
			
			// On devices without advanced shader support, slot 5 keeps its default value, with a
			// null label and a null control.
			if (BralaVan.Settings.SupportsAdvancedShaderFeatures)
			{
				availableSettingControls[5] = new KeyValuePair<Label, BaseControl>(this.GetChild<Label>("ShadersLabel"), advancedShadersCb);
			}
		}

		public override void Open()
		{
			base.Open();
			// The slider shows HudSize minus 0.5, and SliderChanged adds 0.5 back. For example,
			// HudSize 1.0 shows as 0.5.
			hudSizeSlider.SetValue(Setup.HudSize - 0.5f);
			advancedShadersCb.SetChecked(BralaVan.Settings.UseAdvancedShaderFeatures);
			// Inverted: a checked box means fixed controls, so it is shown when DynamicController
			// is false.
			fixedControlsCheckbox.SetChecked(!Setup.DynamicController);
			tabletControlsCheckbox.SetChecked(Setup.TabletControls);
			pushNotificationsCheckbox.SetChecked(Setup.AllowPushNotifications);
			// Inverted: a checked box means the full screen resolution is used, which is
			// ClampResolution false.
			useScreenResolutionCheckbox.SetChecked(!BralaVan.Settings.ClampResolution);

			if (shadersLabel != null)
			{
				shadersLabel.Text = Delta.UserInterface.I18n.Localization.Get("settings_advanced_shaders");
			}
		}

		protected override void Button4Clicked(BaseControl sender)
		{
			base.Button4Clicked(sender);
			// Switches to the shop tab with its offer page.
			rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
		}

		protected override void SliderChanged(BaseControl sender, float newValue, float oldValue)
		{
			// The base handler runs first. This page then reacts only to its own HUD slider, and
			// any other slider is left to the base.
			base.SliderChanged(sender, newValue, oldValue);
			Slider slider;

			if ((slider = sender as Slider) != null)
			{
				if (slider == this.hudSizeSlider)
				{
					// Undoes the 0.5 offset used in Open. For example, a slider value of 0.75
					// stores HudSize 1.25.
					Setup.HudSize = slider.Value + 0.5f;
				}
			}
		}

		private void FixedControlerChecked(BaseControl sender, bool value)
		{
			if (sender == fixedControlsCheckbox)
			{
				// Stores the inverse of the checkbox, matching the inversion in Open.
				Setup.DynamicController = !fixedControlsCheckbox.IsChecked;
			}
		}

		private void TabletControlsChecked(BaseControl sender, bool value)
		{
			if (sender == tabletControlsCheckbox)
			{
				Setup.TabletControls = tabletControlsCheckbox.IsChecked;
			}
		}

		private void ShadersChanged(BaseControl sender, bool value)
		{
			if (sender == this.advancedShadersCb)
			{
				BralaVan.Settings.UseAdvancedShaderFeatures = advancedShadersCb.IsChecked;
			}
		}

		private void PushNotificationsChecked(BaseControl sender, bool value)
		{
			if (sender == this.pushNotificationsCheckbox)
			{
				Setup.AllowPushNotifications = pushNotificationsCheckbox.IsChecked;
			}
		}

		private void UseScreenResolutionChecked(BaseControl sender, bool value)
		{
			if (sender == this.useScreenResolutionCheckbox)
			{
				// Stores the inverse of the checkbox, matching the inversion in Open.
				BralaVan.Settings.ClampResolution = !useScreenResolutionCheckbox.IsChecked;
			}
		}
	}
}
