/*
 * Animates a waiting tile whose State field is set from outside to Idle, Running, Success or
 * Failed. Each Tick compares State with the value it saw on the previous Tick. Setup work such as
 * the picture, title and bottom text is therefore applied once per transition. While Running, it
 * rotates the arrow picture every frame and cycles trailing dots once per second. Refresh puts
 * both states back to Idle and resets the texts.
 */
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.I18n;

using Color = Delta.Utilities.Datatypes.Color;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;


namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to show the progressing animation via rotating panel.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class ProgressIndicatorTile : BaseTile {
		#region Variables
		/// <summary>
		/// Degrees per second: with the 360 wrap below, this is one full turn every four seconds.
		/// </summary>
		private const float RotationSpeed = 90f;
		/// <summary>
		/// Written by other code; the change takes effect on the next Tick.
		/// </summary>
		public ProgressTileState State;
		/// <summary>
		/// State as of the end of the previous Tick. Each transition block checks it so that it
		/// fires only once.
		/// </summary>
		private ProgressTileState lastFrameState;
		private Panel rotatingArrowPanel;
		private Label bottomLabel;
		private string progressAnimation;
		#endregion
		/// <summary>
		/// Creates a new ProgressIndicatorTile.
		/// </summary>
		public ProgressIndicatorTile() : this(false) { }
		/// <summary>
		/// Creates a new ProgressIndicatorTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public ProgressIndicatorTile(bool constructFromContent) : base(constructFromContent) {
			contentName = "ProgressingTile";
			progressAnimation = "";
		}
		public override void AssignReferences() {
			base.AssignReferences();
			rotatingArrowPanel = GetChild<Panel>( "RotatingArrowPicture", true );
			bottomLabel = GetChild<Label>( "ResultGold", true );
		}
		public override void Refresh() {
			base.Refresh();
			// Both states are set to Idle, so no transition block fires on the next Tick. The
			// title and label are reset here directly instead.
			lastFrameState = ProgressTileState.Idle;
			State = ProgressTileState.Idle;
			Title = Localization.Get( "tilehead_please_wait" );
			bottomLabel.Text = "";
		}
		protected override void Tick() {
			base.Tick();

			// Going from Running back to Idle resets the rotation and clears the text, but leaves
			// the title as it was.
			if ( lastFrameState == ProgressTileState.Running && State == ProgressTileState.Idle ) {
				rotatingArrowPanel.DefaultMaterial.Rotation = 0f;
				bottomLabel.Text = "";
			}
			// success state set
			if ( lastFrameState != ProgressTileState.Success && State == ProgressTileState.Success ) {
				rotatingArrowPanel.DefaultMaterial.Name = "GoldClaimed";
				rotatingArrowPanel.DefaultMaterial.Rotation = 0f;
				Title = Localization.Get( "popuptext_purchase_may_success", "");
				bottomLabel.Text = "";
			}
			// failed state set
			if ( lastFrameState != ProgressTileState.Failed && State == ProgressTileState.Failed ) {
				rotatingArrowPanel.DefaultMaterial.Name = "PurchaseWarning";
				rotatingArrowPanel.DefaultMaterial.Rotation = 0f;
				Title = Localization.Get( "tilehead_warning" );
				bottomLabel.Text = "";
			}
			// return from failed state
			if ( lastFrameState == ProgressTileState.Failed && State != ProgressTileState.Failed ) {
				rotatingArrowPanel.DefaultMaterial.Name = "PurchaseProgress";
				rotatingArrowPanel.DefaultMaterial.Rotation = 0f;
				if ( State == ProgressTileState.Running ) {
					Title = Localization.Get( "tilehead_please_wait" );
					bottomLabel.Text = Localization.Get( "tilestate_in_progress" );
				}
			}
			// progress state set
			if ( lastFrameState != ProgressTileState.Running && State == ProgressTileState.Running ) {
				// Rotation is not reset here. An Idle to Running start therefore begins from 0
				// only if the Running-to-Idle block or another block reset it. progressAnimation
				// restarts without dots.
				rotatingArrowPanel.DefaultMaterial.Name = "PurchaseProgress";
				bottomLabel.Text = Localization.Get( "tilestate_in_progress" );
				progressAnimation = "";
			}
			// apply running state
			if ( State == ProgressTileState.Running ) {
				float rotation = rotatingArrowPanel.DefaultMaterial.Rotation;
				// Example: at 60 frames per second, Time.Delta is about 0.0167, so the arrow turns
				// 1.5 degrees. From 359.5 that gives 361, which wraps to 1.
				rotation += RotationSpeed * Time.Delta;
				if ( rotation >= 360f )
					rotation -= 360f;
				rotatingArrowPanel.DefaultMaterial.Rotation = rotation;

				// The dots go "", ".", "..", "..." and then back to "", so one cycle takes four
				// seconds.
				if ( Time.EverySecond ) {
					// cycle the dots of the progressing text
					if ( progressAnimation.Length >= 3 )
						progressAnimation = "";
					else
						progressAnimation += ".";
					bottomLabel.Text = Localization.Get( "tilestate_in_progress" ) + progressAnimation;
				}
			}
			// Saved last, so every block above compares against the state from the previous Tick.
			lastFrameState = State;
		}
	}
}
