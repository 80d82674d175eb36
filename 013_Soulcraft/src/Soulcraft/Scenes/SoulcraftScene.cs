/*
 * Serves as the shared base for game screens, drawing a stone-banded background, an optional
 * header, a booster icon and a localized title each frame. Boolean toggle properties create, wire
 * and attach optional chrome controls, or unwire and remove them: a back button, a status widget
 * that comes with the header, a widget showing gold, soul and level, and a help button. Update
 * moves these controls relative to the top of the screen. Open pulls account, player and login
 * state from MasterScene into the widgets. Widget clicks become MasterScene navigation calls, and
 * an open MessageBox disables every other control until it is removed. The toggles and title
 * settings are saved to and loaded from XML only in init mode.
 */
using System;

using Soulcraft.Entities.Units.Player;
using Soulcraft.Engine;
using Soulcraft.I18n;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Widgets;

using Delta.Utilities.Xml;
using Delta.Rendering.Basics.Fonts;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.InputSystem;

using Helpers = Soulcraft.Helpers;
using Rendering = Delta.Rendering;
using Utilities = Delta.Utilities;

namespace Soulcraft.Scenes {
	public abstract class SoulcraftScene : BaseScene {

		#region Static readonly constants
		/// <summary>
		/// Attribute names that SaveToXml writes and LoadFromXml reads; renaming one stops
		/// previously saved scenes from loading that setting.
		/// </summary>
		private const string BackgroundNameProperty = "BackgroundName";
		private const string TitleI18nIdentifierProperty = "TitleI18nIdentifier";
		private const string UseBackbuttonProperty = "UseBackbutton";
		private const string UseHeaderProperty = "UseHeader";
		private const string UseBasicWidgetProperty = "UseBasicWidget";
		private const string UseHelpButtonProperty = "UseHelpButton";

		/// <summary>
		/// Shared title font at scaled size 48. The constructor derives each scene's titleFont from
		/// it, and UpdateLanguage reuses its FontSize when rebuilding the font.
		/// </summary>
		public static readonly Font DefaultTitleFont
			= Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(48), Rendering.Enums.RenderLayer.Text);
		private static readonly Utilities.Datatypes.Color DefaultBackgroundColor = Utilities.Datatypes.Color.Black;
		#endregion

		#region GUI objects
		/// <summary>
		/// Backing store of TitleI18nIdentifier; an empty value means Title stays empty and Draw
		/// writes no title.
		/// </summary>
		private string titleI18nIdentifier;
		/// <summary>
		/// Middle background band. A material named "White4x" makes Draw fill the whole screen with
		/// BackgroundColor and skip the stone bands.
		/// </summary>
		protected Rendering.Basics.Materials.Material2DColored background;

		private bool useBackbutton;
		private bool useHaeader;
		private bool useBasicWidget;
		private bool useHelpButton;

		/// <summary>
		/// Middle band from y 0.25 with height 0.5, which fills the gap between the top and bottom
		/// stone bands set up in the constructor.
		/// </summary>
		protected Utilities.Datatypes.Rectangle backgroundDrawArea;
		private Rendering.Basics.Materials.Material2DColored topBackgroundMaterial;
		private Utilities.Datatypes.Rectangle topBackgroundDrawArea;
		private Rendering.Basics.Materials.Material2DColored bottomBackgroundMaterial;
		private Utilities.Datatypes.Rectangle bottomBackgroundDrawArea;
		private Rendering.Basics.Materials.Material2DColored headerMaterial;
		private Utilities.Datatypes.Rectangle headerDrawArea;

		/// <summary>
		/// Exists only while UseBackbutton is true; Preload, Update and OnGamepadDeactivate check
		/// it for null.
		/// </summary>
		private LeftButton backButton;
		protected Utilities.Datatypes.Rectangle titleDrawArea;
		protected Rendering.Basics.Fonts.Font titleFont;
		private BasicWidget basicWidget;
		private HelpButton helpButton;

		protected StatusWidget statusWidget;

		/// <summary>
		/// Created by UpdatePlayerStats for an active booster and drawn one layer above the basic
		/// widget at boosterDrawArea.
		/// </summary>
		private Rendering.Basics.Materials.Material2DColored boosterMaterial;
		private Utilities.Datatypes.Rectangle boosterDrawArea;
		#endregion

		#region Attributes
		/// <summary>
		/// When true, Update clears IsActive at the end of every frame.
		/// </summary>
		private bool deactivate;
		#endregion
		#region Properties
		/// <summary>
		/// The setter resolves Title right away through Language.Get; UpdateLanguage resolves it
		/// again later so the title follows language changes.
		/// </summary>
		public string TitleI18nIdentifier {
			get { return this.titleI18nIdentifier; }
			set {
				this.titleI18nIdentifier = value;

				if (value != "")
					this.Title = Language.Get(value);
				else
					this.Title = "";
			}
		}

		/// <summary>
		/// The getter returns "" without a material. The setter clears the inherited Background and
		/// always leaves a material on the Overlay layer: a named one for a non-empty value,
		/// otherwise one built from the current BackgroundColor, so that color must be set first.
		/// </summary>
		public string BackgroundName {
			get {
				if (this.background != null)
					return this.background.Name;

				return "";
			}
			set {
                this.Background=null;

				if (value != "")
                    this.background = new Rendering.Basics.Materials.Material2DColored(value)
                        { DrawLayer = Rendering.Enums.RenderLayer.Overlay };
				else
					this.background = new Rendering.Basics.Materials.Material2DColored(this.BackgroundColor) 
					    { DrawLayer = Rendering.Enums.RenderLayer.Overlay };
			}
		}

		public Utilities.Datatypes.Color BackgroundColor { get; set; }

		/// <summary>
		/// Enabling creates, wires and adds the button and hooks the scene's Back event only if no
		/// button exists yet, so setting true twice never subscribes the handlers twice. Disabling
		/// reverses each step.
		/// </summary>
		public virtual bool UseBackbutton {
			get { return this.useBackbutton; }
			set {
				this.useBackbutton = value;
				if (this.useBackbutton) {
					if (this.backButton == null) {
						this.backButton = new LeftButton() { Layer = Rendering.Enums.RenderLayer.UI };
						this.backButton.Clicked += BackButton_Clicked;
						this.Add(this.backButton);

						this.Back += this.SceneBackExecuted;
					}
				} else {
					if (this.backButton != null) {
						this.backButton.Clicked -= BackButton_Clicked;
						this.Remove(this.backButton);
						this.backButton = null;

						this.Back -= this.SceneBackExecuted;
					}
				}
			}
		}

		/// <summary>
		/// The header material and status widget are switched together; with the header off, Draw
		/// and Update skip both of them.
		/// </summary>
		public bool UseHeader {
			get { return this.useHaeader; }
			set {
				this.useHaeader = value;
				if (this.useHaeader) {
					if (this.headerMaterial == null)
						this.headerMaterial = new Rendering.Basics.Materials.Material2DColored("Header")
						    { DrawLayer = Rendering.Enums.RenderLayer.Overlay};

					if (this.statusWidget == null) {
						this.statusWidget = new StatusWidget() { Layer = Rendering.Enums.RenderLayer.UI };
						this.statusWidget.Clicked += StatusWidgetClicked;
						this.Add(this.statusWidget);
					}
				} else {
					if (this.headerMaterial != null)
						this.headerMaterial = null;

					if (this.statusWidget != null) {
						this.statusWidget.Clicked -= StatusWidgetClicked;
						this.Remove(this.statusWidget);
						this.statusWidget = null;
					}
				}
			}
		}

		/// <summary>
		/// Each enable after a disable builds a fresh BasicWidget, so its premium flag and stats
		/// are empty until Open or UpdatePlayerStats fills them.
		/// </summary>
		public virtual bool UseBasicWidget {
			get { return this.useBasicWidget; }
			set {
				this.useBasicWidget = value;
				if (this.useBasicWidget) {
					if (this.basicWidget == null) {
						this.basicWidget = new BasicWidget() { Layer = Rendering.Enums.RenderLayer.UI };
						this.basicWidget.ClickedLevel += BasicWidgetLevelClicked;
						this.basicWidget.ClickedGold += BasicWidgetGoldClicked;
						this.basicWidget.ClickedSoul += BasicWidgetSoulClicked;
						this.Add(this.basicWidget);
					}
				} else {
					if (this.basicWidget != null) {
						this.basicWidget.ClickedLevel -= BasicWidgetLevelClicked;
						this.basicWidget.ClickedGold -= BasicWidgetGoldClicked;
						this.basicWidget.ClickedSoul -= BasicWidgetSoulClicked;
						this.Remove(this.basicWidget);
						this.basicWidget = null;
					}
				}
			}
		}

		/// <summary>
		/// The created button forwards clicks through HelpButton_Clicked to the overridable
		/// HelpExecute.
		/// </summary>
		public virtual bool UseHelpButton {
			get { return this.useHelpButton; }
			set {
				this.useHelpButton = value;
				if (this.useHelpButton) {

					if (this.helpButton == null) {
						this.helpButton = new HelpButton() { Layer = Rendering.Enums.RenderLayer.UI };
						this.helpButton.Clicked += this.HelpButton_Clicked;
						this.Add(this.helpButton);
					}
				} else {
					if (this.helpButton != null) {
						this.Remove(this.helpButton);
						this.helpButton = null;
					}
				}
			}
		}

		/// <summary>
		/// Set only in the constructor; the click handlers use it to choose navigation targets.
		/// </summary>
		public Scenes Id { get; private set; }

		public MasterScene MasterScene { get; set; }

		/// <summary>
		/// Resolved text rather than the identifier; an empty string hides the title and freezes
		/// titleDrawArea.
		/// </summary>
		public virtual String Title { get; private set; }

		/// <summary>
		/// Set by Add and cleared by Remove whenever a MessageBox passes through them.
		/// </summary>
		public bool IsMessageBoxOpen { get; private set; }
		#endregion

		#region Constructors
		/// <summary>
		/// Order matters here: BackgroundColor is assigned before BackgroundName "" because the
		/// empty name builds its material from that color. The false toggles remove nothing on a
		/// new instance and only record the flags.
		/// </summary>
		public SoulcraftScene(Scenes sceneId)
			: base(sceneId.ToString(), false) {

			this.BackgroundColor = SoulcraftScene.DefaultBackgroundColor;
			this.BackgroundName = "";
			this.TitleI18nIdentifier = "";
			this.UseBackbutton = false;
			this.UseBasicWidget = false;
			this.UseHeader = false;
			this.Background = null;
            this.Id = sceneId;
			#region general

			// Rectangles are in screen units of x, y, width and height. The top band starts at
			// 0.001953125 * 0.5 = 0.0009765625 with height 0.24902344, so it ends at 0.25 where
			// the middle band begins; the bottom band runs from 0.75 to 0.99902344.
			this.backgroundDrawArea = new Utilities.Datatypes.Rectangle(0, 0.25f, 1, 0.5f);
			// Both branches of the layer test give Background, so every scene draws the stone
			// bands on the same layer.
			this.topBackgroundMaterial = new Rendering.Basics.Materials.Material2DColored("BackgroundStonetop") 
			    { DrawLayer = this.Id == Scenes.WorldScene ? Rendering.Enums.RenderLayer.Background : Rendering.Enums.RenderLayer.Background };
			this.topBackgroundDrawArea = new Utilities.Datatypes.Rectangle(0, 0.001953125f * 0.5f, 1, 0.24902344f);
			this.bottomBackgroundMaterial = new Rendering.Basics.Materials.Material2DColored("BackgroundStonebottom") 
			    { DrawLayer = this.Id == Scenes.WorldScene ? Rendering.Enums.RenderLayer.Background : Rendering.Enums.RenderLayer.Background };
			this.bottomBackgroundDrawArea = new Utilities.Datatypes.Rectangle(0, 0.75f, 1, 0.24902344f);

			// Header height is 0.0625 * 1.25 = 0.078125. The booster icon is a 0.043945312 square,
			// which is 45/1024. Update moves both to the top of the screen.
			this.headerDrawArea = new Utilities.Datatypes.Rectangle(0, 0, 1, 0.0625f * 1.25f);
			this.boosterDrawArea = new Utilities.Datatypes.Rectangle(0, 0f, 0.043945312f, 0.043945312f);
			#endregion

			#region title
			this.Title = "";
			// A per-scene copy of DefaultTitleFont on the Text layer, so UpdateLanguage can
			// replace it without touching the shared font.
			this.titleFont = Font.GetFont(SoulcraftScene.DefaultTitleFont, Rendering.Enums.RenderLayer.Text);
			#endregion

			#region backbutton
			this.backButton = null;
            #endregion

			#region gamestate settings
			// Scenes start inactive; OnActivated sets IsActive and OnDeactivated clears it.
			this.IsActive = false;
		    this.deactivate = false;
			#endregion
		}
		#endregion

		#region Methods
		#region Override
		/// <summary>
		/// Add control.
		/// </summary>
		/// <param name="newControl">An newControl.</param>
		public override void Add(BaseUIElement newControl) {
			// base.Add runs first so the new MessageBox is already in Controls; every other
			// control is then deactivated, which leaves input only to message boxes.
			base.Add(newControl);

			if (newControl is MessageBox) {
				this.IsMessageBoxOpen = true;

				foreach (BaseUIElement element in this.Controls) {
					if (!(element is MessageBox))
						element.IsActive = false;
				}
			}
		}


		/// <summary>
		/// Remove control.
		/// </summary>
		/// <param name="controlToRemove">Control to remove.</param>
		public override void Remove(BaseUIElement controlToRemove) {
			// Every non-MessageBox control is reactivated and the flag is cleared on any
			// MessageBox removal, regardless of how many message boxes remain.
			if (controlToRemove is MessageBox) {
				this.IsMessageBoxOpen = false;

				foreach (BaseUIElement element in this.Controls) {
					if (!(element is MessageBox))
						element.IsActive = true;
				}
			}

			base.Remove(controlToRemove);
		}

		public override void Preload() {
			// Writing a single space makes the font load before the scene is shown; the materials
			// are preloaded by name.
			if (this.titleFont != null)
				this.titleFont.Write(Utilities.Datatypes.Point.Zero, " ");
			if (this.background != null)
                Preloader.PreloadMaterial(this.background.Name);
            if (this.topBackgroundMaterial != null)
				Preloader.PreloadMaterial(this.topBackgroundMaterial.Name);
            if (this.bottomBackgroundMaterial != null)
				Preloader.PreloadMaterial(this.bottomBackgroundMaterial.Name);
			if (this.backButton != null)
				this.backButton.Preload();
			if (this.basicWidget != null)
				this.basicWidget.Preload();
		}

		protected override void OnActivated() {
			base.OnActivated();
			this.IsActive = true;
		}

		/// <summary>
		///     Opens the scene.
		/// </summary>
		public override void Open() {
			// Premium is copied only when it differs from the widget's. The status widget shows
			// online only with validated user data and a live network, and registered only when
			// the login was not auto-created. UpdateLanguage runs last so the title matches the
			// current language.
			base.Open();

			if (this.basicWidget != null && this.MasterScene != null && this.MasterScene.AccountData != null && 
			    this.MasterScene.AccountData.Premium != this.basicWidget.IsPremium)
				this.basicWidget.IsPremium = this.MasterScene.AccountData.Premium;
			if (this.basicWidget != null)
				this.UpdatePlayerStats();
			if (this.statusWidget != null) {
				this.statusWidget.IsOnline = this.MasterScene != null
				&& this.MasterScene.LoginData != null && this.MasterScene.LoginData.UserdataValidated && Helpers.NetworkHelper.IsOnline();
				this.statusWidget.IsRegistered = this.MasterScene != null
				&& this.MasterScene.LoginData != null && !this.MasterScene.LoginData.AutoCreated;
			}
			this.UpdateLanguage();
		}

		/// <summary>
		///     Update logic.
		/// </summary>
		protected override void Update() {
			// Only base.Update depends on IsActive; the positioning below runs every frame so the
			// chrome keeps following the top of the screen.
			if (this.IsActive)
				base.Update();

			if (this.headerMaterial != null)
				this.headerDrawArea.Position = new Utilities.Datatypes.Point(0f, BralaVan.Screen.Area.Top);
			if (this.statusWidget != null) {
				// Places the widget's center 40/1024 in from the top-right corner. With Area.Right
				// 1 and a widget width of 0.1, x = 1 - 0.0390625 - 0.05 = 0.9109375.
				this.statusWidget.Position =
					new Utilities.Datatypes.Point(BralaVan.Screen.Area.Right - (40f / 1024) - this.statusWidget.Size.WidthHalf,
						BralaVan.Screen.Area.Top + (40f / 1024) - this.statusWidget.Size.HeightHalf);
				this.statusWidget.OnSync = this.MasterScene != null && this.MasterScene.OnAccountDataSync;
			}
			if (this.backButton != null)
				this.backButton.Position = new Utilities.Datatypes.Point(0f, BralaVan.Screen.Area.Top + 3.5f / 1024);
			if (this.basicWidget != null) {
				// The basic widget sits at x 250/512 = 0.48828125 and the booster icon at x
				// 785/1024, both on the screen's top edge.
				this.basicWidget.Position = new Utilities.Datatypes.Point(250f / 512, BralaVan.Screen.Area.Top);
				if (this.boosterMaterial != null)
					this.boosterDrawArea.Position =
						new Utilities.Datatypes.Point(785f / 1024,
							BralaVan.Screen.Area.Top);
			}
			// Right-aligns the help button with a 15/1024 margin from the screen's right edge.
			if (this.helpButton != null)
				this.helpButton.Position =
					new Utilities.Datatypes.Point(
						BralaVan.Screen.Area.Right - this.helpButton.Size.Width -
						15f / 1024,
						BralaVan.Screen.Area.Top
						);
			// The title box copies the header box shifted right by 50/1024, so the title follows
			// the header even when the header is off.
			if (this.Title != "")
				this.titleDrawArea = new Utilities.Datatypes.Rectangle(this.headerDrawArea.Left + (50f / 1024), this.headerDrawArea.Top, this.headerDrawArea.Width,
					this.headerDrawArea.Height);
			if (this.deactivate)
				this.IsActive = false;
		}

		/// <summary>
		///     Update the language (i18n).
		/// </summary>
		protected override void UpdateLanguage() {
			// Rebuilds the title font only when its name no longer matches GameFontName, passing
			// DefaultTitleFont.FontSize through GetScaledFontSize again and keeping the current
			// layer.
			if (this.titleFont != null && this.titleFont.FontName != Font.GameFontName)
				this.titleFont = Font.GetFont(Font.GameFontName,
					Font.GetScaledFontSize(SoulcraftScene.DefaultTitleFont.FontSize), this.titleFont.DrawLayer);

			if (this.TitleI18nIdentifier != "")
				this.Title = Language.Get(this.TitleI18nIdentifier);
		}

		/// <summary>
		///     Updates the player stats.
		/// </summary>
		public virtual void UpdatePlayerStats() {
			// Without AccountData nothing changes. Gold comes from the account, and soul and level
			// come from the player, or 0 when there is no player. The booster material is rebuilt
			// only when the active booster's material name changes; an inactive booster leaves the
			// old material, which Draw then hides.
			if (this.MasterScene == null)
				return;

			if (this.MasterScene.AccountData != null) {
				AccountData account = this.MasterScene.AccountData;
				if (this.UseBasicWidget)
					this.basicWidget.Gold = account.Gold;
				if (this.MasterScene.Player != null) {
					BasePlayer player = this.MasterScene.Player;
					if (this.UseBasicWidget) {
						this.basicWidget.Soul = player.Souls;
						this.basicWidget.Level = player.Level;
					}
				} else {
					if (this.UseBasicWidget) {
						this.basicWidget.Soul = 0;
						this.basicWidget.Level = 0;
					}
				}

				if (account.ActiveBooster != null && account.ActiveBooster.IsActive && account.ActiveBooster.MaterialName != "") {
					string boosterMaterialName = account.ActiveBooster.MaterialName;
					if (this.basicWidget != null) {
						if (this.boosterMaterial == null
							|| (this.boosterMaterial != null && this.boosterMaterial.Name != boosterMaterialName))
							this.boosterMaterial = new Rendering.Basics.Materials.Material2DColored(boosterMaterialName)
							    { DrawLayer = this.basicWidget.Layer + 1};
					}
				}
			}
		}

		/// <summary>
		///     Component draw.
		/// </summary>
		protected override void Draw() {
			if (this.background != null) {
				// The "White4x" background is tinted with BackgroundColor over Rectangle.One
				// instead of the three bands.
				if (this.background.Name == "White4x") {
					this.background.BlendColor = this.BackgroundColor;
					this.background.Draw(Utilities.Datatypes.Rectangle.One, 0);
				} else {
					// For other backgrounds BlendColor alternates between white and 0.99 gray on
					// every frame.
					this.background.BlendColor = this.background.BlendColor == Utilities.Datatypes.Color.White
						? new Utilities.Datatypes.Color(0.99f, 0.99f, 0.99f, 1)
						: Utilities.Datatypes.Color.White;
					this.background.Draw(this.backgroundDrawArea, 0f);
					this.topBackgroundMaterial.Draw(this.topBackgroundDrawArea, 0f);
					this.bottomBackgroundMaterial.Draw(this.bottomBackgroundDrawArea, 0f);
				}
			} else {
				this.topBackgroundMaterial.Draw(this.topBackgroundDrawArea, 0f);
				this.bottomBackgroundMaterial.Draw(this.bottomBackgroundDrawArea, 0f);
			}
			if (this.headerMaterial != null)
				this.headerMaterial.Draw(this.headerDrawArea, 0);
			// The booster icon is drawn only while the account still has an active booster, even
			// if a material was built earlier.
			if (this.basicWidget != null && this.boosterMaterial != null && this.MasterScene.AccountData != null
				&& this.MasterScene.AccountData.ActiveBooster != null && this.MasterScene.AccountData.ActiveBooster.IsActive)
				this.boosterMaterial.Draw(this.boosterDrawArea, 0);
			if (this.Title != "")
				this.titleFont.Write(this.titleDrawArea, this.Title, Utilities.Datatypes.Color.White, 0f,
					Rendering.Basics.Fonts.TextAlignmentType.Left);

			// base.Draw runs last, so child controls appear after the background, header, booster
			// and title.
			base.Draw();
		}

		protected override void OnDeactivated() {
			base.OnDeactivated();
			this.IsActive = false;
		}

		/// <summary>
		///     Set the control input notification.
		/// </summary>
		/// <param name="endSceneId">Target scen id.</param>
		/// <param name="notify">if set to <c>true</c> notify user.</param>
		public virtual void SetButtonNotifications(Scenes endSceneId, bool notify) {
		}
		#endregion
		#region Event handling
		/// <summary>
		/// The back button and the scene's Back event both end in BackExecute and mark the command
		/// handled. The default BackExecute needs a non-null MasterScene.
		/// </summary>
		private void BackButton_Clicked(BaseUIElement sender, Command inputData) {
			this.BackExecute();
			inputData.IsHandled = true;
		}

		private void SceneBackExecuted(BaseUIScene sender, Command inputEvent) {
			this.BackExecute();
			inputEvent.IsHandled = true;
		}

		protected virtual void BackExecute() {
			this.MasterScene.Previous();
		}

		/// <summary>
		/// Marks the command handled even when it navigates nowhere. From WorldScene the target is
		/// InventoryScene, which must be unlocked; from any other scene it is WorldScene, entered
		/// at ChallengeLocation when that is above 0. When the target is the previous scene,
		/// Previous is called instead of Next. For example, a ShopScene reached from WorldScene
		/// goes back rather than adding WorldScene again.
		/// </summary>
		private void BasicWidgetLevelClicked(BaseUIElement sender, Command e) {
			e.IsHandled = true;
			if (this.Id != Scenes.CharacterSelectionScene && this.MasterScene != null && this.MasterScene.Player != null) {
				Scenes targetScene = Scenes.WorldScene;
				if (this.Id == Scenes.WorldScene)
					targetScene = Scenes.InventoryScene;

				if (targetScene == Scenes.InventoryScene && !this.MasterScene.Unlocked(targetScene))
					return;
				else if (targetScene == Scenes.WorldScene && this.MasterScene.Player.ChallengeLocation > 0)
					this.MasterScene.Player.CurrentLocation = this.MasterScene.Player.ChallengeLocation;

				if (this.MasterScene.PreviousScene == targetScene)
					this.MasterScene.Previous();
				else
					this.MasterScene.Next(targetScene);
			}
		}

		/// <summary>
		/// Does nothing on the gold or character-selection scenes, without a player, or while
		/// GoldScene is locked.
		/// </summary>
		private void BasicWidgetGoldClicked(BaseUIElement sender, Command e) {
			e.IsHandled = true;
			if (this.Id != Scenes.GoldScene && this.Id != Scenes.CharacterSelectionScene && this.MasterScene.Player != null) {
                if (!this.MasterScene.Unlocked(Scenes.GoldScene))
					return;

				if (this.MasterScene.PreviousScene == Scenes.GoldScene)
					this.MasterScene.Previous();
				else
					this.MasterScene.Next(Scenes.GoldScene);
			}
		}

		/// <summary>
		/// Opens ShopScene, or InventoryScene when already in the shop, using the same
		/// Previous-or-Next rule as the level click.
		/// </summary>
		private void BasicWidgetSoulClicked(BaseUIElement sender, Command e) {
			e.IsHandled = true;
			if (this.Id != Scenes.CharacterSelectionScene && this.MasterScene != null && this.MasterScene.Player != null) {
				Scenes targetScene = Scenes.ShopScene;
				if (this.Id == Scenes.ShopScene)
					targetScene = Scenes.InventoryScene;
				if (!this.MasterScene.Unlocked(targetScene))
					return;

				if (this.MasterScene.PreviousScene == targetScene)
					this.MasterScene.Previous();
				else
					this.MasterScene.Next(targetScene);
			}
		}

		private void StatusWidgetClicked(BaseUIElement sender, Command e) {
			// The command may be null here, so it is checked before it is marked handled.
			if (e != null)
				e.IsHandled = true;
			if (this.Id != Scenes.LoginScene) {
				// Outside LoginScene, opens it when online; otherwise it shows a message box,
				// which disables the other controls until it closes.
				if (Helpers.NetworkHelper.IsOnline())
					this.MasterScene.Next(Scenes.LoginScene);
				else
					MessageBox.Show("No Connection", "Please turn on your internet connection, to login!", MessageButton.OK);
			}
		}

		private void HelpButton_Clicked(BaseUIElement sender, Command inputData) {
			this.HelpExecute();
			inputData.IsHandled = true;
		}

		protected virtual void HelpExecute() {
		}

		/// <summary>
		/// The gamepad helpers act only while the scene is open, sending a Click command at the
		/// origin to the element or to the back button.
		/// </summary>
		private void OnGamepadActivate(BaseUIElement element) {
			if (this.IsOpen)
				element.OnInputEvent(new Command("Click", Utilities.Datatypes.Point.Zero));
		}

		private void OnGamepadDeactivate(BaseUIElement element) {
			if (this.IsOpen && this.backButton != null)
				this.backButton.OnInputEvent(new Command("Click", Utilities.Datatypes.Point.Zero));
		}
		#endregion

		/// <summary>
		/// Turning the back button and basic widget off and on again after the base reorder removes
		/// and re-adds them as fresh instances; the new basic widget has no stats until
		/// UpdatePlayerStats runs.
		/// </summary>
		public override void ReorderChildrenByLayer() {
			base.ReorderChildrenByLayer();
			if (this.UseBackbutton) {
				this.UseBackbutton = false;
				this.UseBackbutton = true;
			}
			if (this.UseBasicWidget) {
				this.UseBasicWidget = false;
				this.UseBasicWidget = true;
			}
		}

		#region XML
		public override Utilities.Xml.XmlNode SaveToXml(XmlNode parentNode, XmlInfo info) {
			XmlNode node = base.SaveToXml(parentNode, info);
			// Writes the attributes only in InitMode; bool.ToString gives "True" or "False", which
			// Boolean.Parse reads back in LoadFromXml.
			if (info.Mode == XmlSettings.InitMode) {
				node.AddAttribute(SoulcraftScene.BackgroundNameProperty, this.BackgroundName);
				node.AddAttribute(SoulcraftScene.TitleI18nIdentifierProperty, this.TitleI18nIdentifier);
				node.AddAttribute(SoulcraftScene.UseBackbuttonProperty, this.UseBackbutton.ToString());
				node.AddAttribute(SoulcraftScene.UseHeaderProperty, this.UseHeader.ToString());
				node.AddAttribute(SoulcraftScene.UseBasicWidgetProperty, this.UseBasicWidget.ToString());
				node.AddAttribute(SoulcraftScene.UseHelpButtonProperty, this.UseHelpButton.ToString());
			}
			return node;
		}

		public override void LoadFromXml(XmlNode node, XmlInfo info) {
			base.LoadFromXml(node, info);
			if (info.Mode == XmlSettings.InitMode) {
				// UseHeader is applied before UseBackbutton. Any value that Boolean.Parse cannot
				// read throws a FormatException.
				this.BackgroundName = node.GetAttribute(SoulcraftScene.BackgroundNameProperty, false);
				this.TitleI18nIdentifier = node.GetAttribute(SoulcraftScene.TitleI18nIdentifierProperty, false);
				this.UseHeader = Boolean.Parse(node.GetAttribute(SoulcraftScene.UseHeaderProperty, false));
				this.UseBackbutton = Boolean.Parse(node.GetAttribute(SoulcraftScene.UseBackbuttonProperty, false));
				this.UseBasicWidget = Boolean.Parse(node.GetAttribute(SoulcraftScene.UseBasicWidgetProperty, false));
				this.UseHelpButton = Boolean.Parse(node.GetAttribute(SoulcraftScene.UseHelpButtonProperty, false));
			}
		}
		#endregion

        /// <summary>
        /// Maps progress identifiers to scenes; "Inventory" and "Forge" both map to InventoryScene.
        /// Any other string, including a null or differently cased one, falls through to
        /// Scenes.Invalid.
        /// </summary>
        public static Scenes GetSceneId(string progressDataIdentifier) {
            switch (progressDataIdentifier) {
                case "Inventory":
                case "Forge":
                    return Scenes.InventoryScene;

                case "Item Shop":
                    return Scenes.ShopScene;

                case "Gold Shop":
                    return Scenes.GoldScene;

                case "Multiplayer":
                    return Scenes.MultiplayerScene;
            }

            return Scenes.Invalid;
        }
		#endregion  
	}
}
