/*
 * Shows a small side panel with a title and two progress icons for a player's level, plus a larger
 * ProgressDataWidget child that can cover it. SetPlayerLevel and UpdateUnlocks store the player
 * and fill the icons from that widget's last unlocked and first locked progress. While the large
 * widget is visible, Update hides the icons and DrawControl leaves out the panel background.
 * Clicking an icon opens the large widget again with the stored player and the size flag from the
 * last SetPlayerLevel call.
 */
using Delta.InputSystem;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Labels;

namespace Soulcraft.UI.Widgets.ProgressDataWidgets {
	public class ProgressDataSideWidget : BaseWidget {
		bool useBackground;

		ProgressDataIcon[] progressIcons;
		

		Label titleLabel;

		ProgressDataWidget progressWidget;

		bool showLargeWidget;

		BasePlayer player;

		/// <summary>
		/// The title and icons are put one layer above the panel so they draw over its background,
		/// while the large widget shares the panel's layer; an unchanged value does nothing.
		/// </summary>
		public override Delta.Rendering.Enums.RenderLayer Layer {
			get {
				return base.Layer;
			}
			set {
				if (base.Layer != value) {
					base.Layer = value;
					titleLabel.Layer = value + 1;

					for (int i = 0; i < progressIcons.Length; i++) {
						if (progressIcons[i] != null) {
							progressIcons[i].Layer = value + 1;
						}
					}

					progressWidget.Layer = value;
				}
			}
		}

		/// <summary>
		/// Visibility of the large widget; reads false when there is none.
		/// </summary>
		public bool LargeVisible {
			get {
				if (progressWidget != null) {
					return progressWidget.Visible;
				}

				return false;
			}
			set {
				if (progressWidget != null) {
					progressWidget.Visible = value;
				}
			}
		}

		/// <summary>
		/// Falls back to the panel's own Size when there is no large widget.
		/// </summary>
		public Delta.Utilities.Datatypes.Size LargeSize {
			get {
				if (progressWidget != null) {
					return progressWidget.Size;
				}

				return Size;
			}
		}

		/// <summary>
		/// Swaps the design background between the "UnlockCorner" material and none, only when the
		/// value changes; with no design the flag is still stored.
		/// </summary>
		public bool UseBackground {
			get {
				return useBackground;
			}
			set {
				if (useBackground != value) {
					useBackground = value;

					UIElementDesign design = Design;

					if (design != null) {
						if (useBackground) {
							design.Background = new Material2DColored("UnlockCorner") { DrawLayer = Layer };
						} else {
							design.Background = null;
						}
					}
				}
			}
		}
		
		public ProgressDataSideWidget() {
			Identifier = "ProgressDataSideWidget";

			LocalArea = new Delta.Utilities.Datatypes.Rectangle(0, 0, 0.123046875f, 0.28515625f);

			UIElementDesign design = Design;
			design.Background = null;

			player = null;
			
			titleLabel = new Label() {
				Position = new Delta.Utilities.Datatypes.Point(0f, 0f),
				Size = new Delta.Utilities.Datatypes.Size(Size.Width, 0.048828125f),
				FontSize = 24,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = Layer,
				Text = ""
			};

			Add(titleLabel);

			// Index 0 shows the last unlocked progress and index 1 the first locked one; each icon
			// sits 0.107421875 below the previous.
			progressIcons = new ProgressDataIcon[2];

			for (int i = 0; i < progressIcons.Length; i++) {
				progressIcons[i] = new ProgressDataIcon() {
					Position = new Delta.Utilities.Datatypes.Point(LocalArea.Center.X - 0.043945312f, titleLabel.LocalArea.Bottom + 0.01953125f + (0.107421875f * i)),
					Layer = Layer,
				};
				
				progressIcons[i].Clicked += ProgressIconClicked;
				Add(progressIcons[i]);
			}

			progressWidget = new ProgressDataWidget() {
				Position = new Delta.Utilities.Datatypes.Point(-0.0126953125f, -0.01171875f),
				Layer = Layer
			};

			Add(progressWidget);

			showLargeWidget = false;
		}

		public override void Preload() {
			base.Preload();

			for (int i = 0; i < progressIcons.Length; i++) {
				if (progressIcons[i] != null) {
					progressIcons[i].Preload();
				}
			}

			if (titleLabel != null) {
				titleLabel.Preload();
			}

			if (progressWidget != null) {
				progressWidget.Preload();
			}
		}
		
		/// <summary>
		/// A null player is ignored and the previous one kept. The large widget is shown only when
		/// the player has pending level-ups and forceNoUpdate is false; e.g. two level-ups give a
		/// refreshed, visible widget, and none hides it so only the icons remain.
		/// </summary>
		public void SetPlayerLevel(BasePlayer player, bool showAsLarge, bool forceNoUpdate = false) {
			if (player == null) {
				return;
			}

			this.player = player;
			
			bool showSmall = player.LevelUps.Count > 0 && !forceNoUpdate;
			int level = player.Level;
			showLargeWidget = showAsLarge;

			progressIcons[0].SetData(progressWidget.GetLastUnlockedProgress(level), level, 1.0f);
			progressIcons[1].SetData(progressWidget.GetFirstLockedProgress(level), level, 1.0f);

			if (showSmall) {
				progressWidget.SetPlayerLevel(player, showAsLarge);
				progressWidget.Visible = true;
			} else {
				progressWidget.Visible = false;
			}
		}

		public void UpdateUnlocks(BasePlayer player) {
			if (player == null) {
				return;
			}

			this.player = player;

			// The large widget is updated before the two icon queries read from it; unlike
			// SetPlayerLevel, it is shown whatever the level-up count.
			progressWidget.UpdateUnlocks(player);

			progressIcons[0].SetData(progressWidget.GetLastUnlockedProgress(player.Level), player.Level, 1.0f);
			progressIcons[1].SetData(progressWidget.GetFirstLockedProgress(player.Level), player.Level, 1.0f);
			
			progressWidget.Visible = true;
		}

		
		/// <summary>
		/// Icons are visible only while the large widget is hidden; the title text is fetched from
		/// I18n every frame, so a language change shows up at once.
		/// </summary>
		protected internal override void Update() {
			for (int i = 0; i < progressIcons.Length; i++) {
				progressIcons[i].Visible = !progressWidget.Visible;
			}

			titleLabel.State = progressWidget.State != default(ControlState) ? default(ControlState) : ControlState.Hovered;

			base.Update();

			titleLabel.Text = I18n.Language.Get("menu_unlocks");
		}

		/// <summary>
		/// Clears the background for this one draw while the large widget is visible and then
		/// restores it, so the UseBackground setting survives.
		/// </summary>
		protected override void DrawControl() {
			Material2DColored background = Design.Background;

			if (progressWidget.Visible) {
				Design.Background = null;
			}

			base.DrawControl();

			Design.Background = background;
		}

		void ProgressIconClicked(BaseUIElement sender, Command e) {
			e.IsHandled = true;

			ProgressDataIcon progressIcon = sender as ProgressDataIcon;

			// Icons without progress data do not open the large widget.
			if (progressIcon == null || (progressIcon != null && progressIcon.ProgressData == null)) {
				return;
			}

			progressWidget.SetPlayerLevel(player, showLargeWidget);
			progressWidget.Visible = true;
		}
	}
}
