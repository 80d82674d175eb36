/*
 * Runs a one-time random hero-shape draw for the player. The popup steps through Start,
 * ActivateLottery, Rotate and Finished, and uses Waiting when the account may not randomize. Open
 * and StartLottery rebuild the card panel through UpdatePageContent. UpdateControl times the spin
 * and then calls ApplyShapeToPlayer, which morphs the lottery tile into the result tile.
 * OnMorphDownCompleted then moves the popup to Finished. The popupState field picks both the tiles
 * shown and the buttons wired, so every state change is followed by a rebuild or by UpdateButtons.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Authentication;

using Soulcraft.Engine;
using Soulcraft.Skills;
using Soulcraft.Skills.Shapes;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Buttons;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI.Notifications;
using Soulcraft.Tutorial;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu {
	[UICache]
	public class ShapeRotationPopup : BaseCardPanelPopup {

		#region CONSTS
		/// <summary>
		/// Seconds of accumulated Time.Delta the lottery spins. For example, at 0.016 s per frame
		/// the float rotationTime reaches 3 after about 188 frames.
		/// </summary>
		const int MaxRotationTime = 3;
		/// <summary>
		/// Preloaded in GetPreloadData and assigned to the start button, so the sound is ready when
		/// the button is pressed.
		/// </summary>
		private const string lotteryButtonSoundName = "card_get_goodie";

		#endregion
		#region GUI
		private LotteryTile lotteryTile;
		private ShapeTile resultShapeTile;
		private HintTile hintTile;
		private GoldRewardTile rewardTile;

		#endregion
		#region Data

		/// <summary>
		/// Set only once the tile switch in StartLottery has finished. While it is true,
		/// UpdateControl advances the spin timer each frame.
		/// </summary>
		private bool lotteryIsActive;
		private float rotationTime;
		/// <summary>
		/// Drawn before the spin starts and kept across content rebuilds, so the Finished state and
		/// AskTutorial can still show it.
		/// </summary>
		private ShapeData lotteryResultShape;
		private enum PopupState {

			Start,
			ActivateLottery,
			Rotate,
			KeepShape,
			Finished,
			Waiting,
		}

		#endregion
		#region CTOR

		private PopupState popupState;

		public ShapeRotationPopup():this(false){}
		public ShapeRotationPopup(bool constructFromContent):this(constructFromContent, ButtonFlags.CornerAndButton){}
		/// <summary>
		/// You should always use this
		/// </summary>
		public ShapeRotationPopup ( bool constructFromContent, ButtonFlags setButtonFlags ) : base( constructFromContent, setButtonFlags ) {
			popupState = PopupState.Start;
		}

		#endregion

		public override void GetPreloadData(BasePreloadData data) {
			base.GetPreloadData(data);
			data.AddSound(lotteryButtonSoundName);
		}

		#region Open

		public override void Open() {
			base.Open();

			UpdatePageContent();
		}

		#endregion

		#region UpdatePageContent

		private void UpdatePageContent() {

			// Existing tiles are moved out of cardPanel into the cache and handed back by Get.
			// Because of this, the tile fields are reassigned on every rebuild.
			TileCache<BaseTile> cache = new TileCache<BaseTile>();
			cache.MoveFromScrollablePanel(cardPanel);

			//Header
			HeaderText = Localization.Get("button_start_lottery");

			//Permission
			if (!rootScene.AccountData.AllowHeroRandomization)
				popupState = PopupState.Waiting;
			else if (popupState == PopupState.Waiting)
				popupState = PopupState.Start;

			//Hint
			hintTile = cache.Get<HintTile>();
			hintTile.Selectable = false;
			hintTile.ShowDetailsButton = false;
			hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_shape_rotation");
			cardPanel.AddContent(hintTile);

			//Shape
			ShapeTile shapeTile = cache.Get<ShapeTile>();
			shapeTile.Selectable = false;
			// The left-hand tile always shows the hero the player currently has, not the lottery
			// result.
			shapeTile.Data = ShapeManager.Instance.GetShapeData(rootScene.Player.CurrentFreeHero);
			shapeTile.ShowBottom = true;
			shapeTile.Refresh();

			//Lottery
			lotteryTile = cache.Get<LotteryTile>();
			lotteryTile.Selectable = false;
			lotteryTile.ShowDetailsButton = false;
			lotteryTile.RotateLottery = false;
			lotteryTile.Refresh();

			//Result Shape
			resultShapeTile = cache.Get<ShapeTile>();
			resultShapeTile.ShowDetailsButton = false;
			resultShapeTile.Selectable = false;
			resultShapeTile.ShowBottom = true;
			// Without a drawn result, the tile keeps whatever data it already held.
			if (lotteryResultShape != null)
				resultShapeTile.Data = lotteryResultShape;
			resultShapeTile.Refresh();

			//Reward
			if (rootScene.AccountData.GetClaimedRewardLevel(RewardCategory.HeroLottery) < 1) {
				// Level 1 of the HeroLottery reward is offered only while it is still unclaimed.
				// The tile shows as Unlocked or Locked depending on IsFulfilled.
				GoldReward nextReward = GoldRewardManager.Instance.GetReward(RewardCategory.HeroLottery, 1);
				if (nextReward != null) {
					rewardTile = cache.Get<GoldRewardTile>();
					rewardTile.Reward = nextReward;
					rewardTile.LockState = nextReward.IsFulfilled() ? GoldRewardTile.ClaimState.Unlocked : GoldRewardTile.ClaimState.Locked;
					rewardTile.Selectable = false;
				}
			}
			else {
				// Once the reward is claimed the tile is dropped, so the Finished state shows only
				// the result shape.
				rewardTile = null;
			}

			//Content
			switch (popupState) {
				// At Start the reward tile is added only if no HeroLottery level is unlocked yet.
				case PopupState.Start: {
						cardPanel.AddContent(shapeTile);
						cardPanel.AddContent(lotteryTile);
						if (rewardTile != null && rootScene.AccountData.GetUnlockedRewardLevel(RewardCategory.HeroLottery) == 0)
							cardPanel.AddContent(rewardTile);
						SetActiveTile(lotteryTile);
						break;
					}
				// During the switch and the spin, only the spinning tile is visible.
				case PopupState.ActivateLottery:
				case PopupState.Rotate: {
						cardPanel.AddContent(lotteryTile);
						break;
					}
				case PopupState.Finished: {
						cardPanel.AddContent(resultShapeTile);
						if (rewardTile != null)
							cardPanel.AddContent(rewardTile);
						break;
					}
				case PopupState.Waiting: {
						cardPanel.AddContent(shapeTile);
						break;
					}
				default: break;
			}
			UpdateButtons();
		}
		#endregion

		#region UpdateControl

		protected override void UpdateControl() {
			base.UpdateControl();
			if (lotteryIsActive) {
				rotationTime += Time.Delta;
				if (rotationTime < MaxRotationTime) {
					if (lotteryTile != null && !lotteryTile.RotateLottery) {
						lotteryTile.RotateLottery = true;
					}
				}
				else {
					lotteryIsActive = false;

					if (lotteryTile != null) {
						lotteryTile.RotateLottery = false;
						// At this point the state is still Rotate, so UpdateButtons wires none of
						// the state-specific buttons. The OK button appears only after
						// OnMorphDownCompleted switches to Finished.
						ApplyShapeToPlayer();

						Sound.Play( "status_loot_treasure_menu" );

						UpdateButtons();
					}
				}
			}
		}
		#endregion

		#region UpdateButtons

		protected override void UpdateButtons() {
			base.UpdateButtons();

			// Only Start, Finished and Waiting add handlers. The other states leave just the base
			// buttons.
			if (popupState == PopupState.Start ) {
				//Cancel
				if (buttonBar[3] != null) {
					rootScene.SetupButton(buttonBar[3], ActionButtonState.Close);
					buttonBar[3].ButtonLabel.Text = Localization.Get("button_keep_shape");
					buttonBar[3].Released += OnCancel;
				}

				//Start
				if (buttonBar[0] != null) {
					rootScene.SetupButton(buttonBar[0], ActionButtonState.Refresh);
					buttonBar[0].ButtonLabel.Text = Localization.Get("button_start_lottery");
					buttonBar[0].SoundName = lotteryButtonSoundName;
					buttonBar[0].Released += StartLottery;
				}
			}
			else if (popupState == PopupState.Finished) {
				if (buttonBar[3] != null) {
					rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue);
					buttonBar[3].ButtonLabel.Text = Localization.Get("button_ok");
					// Finishing goes through AskTutorial, which also closes the popup.
					buttonBar[3].Released += AskTutorial;
				}
			}
			else if (popupState == PopupState.Waiting) {
				if (buttonBar[3] != null) {
					rootScene.SetupButton(buttonBar[3], ActionButtonState.Back);
					buttonBar[3].Released += OnCancel;
				}
			}
		}
		#endregion

		#region StartLottery

		private void StartLottery( BaseControl sender ) {
			rotationTime = 0f;

			// This state makes the rebuild in the first callback show only the lottery tile.
			popupState = PopupState.ActivateLottery;

			Sound.Play( "Upgrade_spend" );

			// SwitchTiles gets two callbacks. The first rebuilds the content for ActivateLottery.
			// The second enters Rotate, arms the timer and draws the result.
			SwitchTiles(()=> {
				UpdatePageContent();
			}, ()=> {
				popupState = PopupState.Rotate;

				UpdateButtons();

				// The timer was reset to zero above, so the full MaxRotationTime spin starts from
				// here.
				lotteryIsActive = true;

				//Get shape
				lotteryResultShape = ShapeManager.Instance.GetRandomUnowned();
			});
		}
		#endregion

		#region ApplyShapeToPlayer

		private void ApplyShapeToPlayer() {
			// A null draw leaves the player, the account flags and the tiles untouched.
			if ( lotteryResultShape != null ) {
				//Backup
				rootScene.Player.BackupShape = rootScene.Player.CurrentFreeHero.ToString();

				// The previous hero has already been saved as a string in BackupShape, and
				// IsShapeBackupAvailable is set below to mark that backup.
				rootScene.Player.CurrentFreeHero = lotteryResultShape.Type;
				rootScene.Player.ShapeId = lotteryResultShape.Type;

				rootScene.Player.UpdateShape();

				resultShapeTile.Data = lotteryResultShape;

				// The end of this morph is handled in OnMorphDownCompleted, which swaps the tiles
				// and enters Finished.
				MorphTile( lotteryTile, resultShapeTile );

				//Account state
				rootScene.AccountData.AllowHeroRandomization = false;
				// Clearing AllowHeroRandomization makes the next UpdatePageContent put the popup
				// in Waiting.
				rootScene.AccountData.IsShapeBackupAvailable = true;

				GoldRewardManager.Instance.CheckRewards(RewardCategory.HeroLottery);

				// Only raises the save flag; the account data is not written here.
				rootScene.SaveAccountData = true;
			}
		}
		#endregion

		#region OnBack

		private void OnCancel( BaseControl sender ) {
			OnBack(sender);
		}

		/// <summary>
		/// Updates the shapes page before going back
		/// </summary>
		/// <param name="sender"></param>
		public override void OnBack(BaseControl sender) {
			// The shapes page is rebuilt before leaving, so it reflects any newly applied shape.
			rootScene.GetUIInstance<ShapesPage>().UpdatePageContent();
			base.OnBack(sender);
		}
		#endregion

		#region OnRotationCompleted

		protected override void OnMorphDownCompleted(BaseTile source, BaseTile dest) {
			base.OnMorphDownCompleted(source, dest);

			// Only a morph that follows a spin is handled here.
			if (popupState == PopupState.Rotate) {
				cardPanel.RemoveContent(lotteryTile);
				cardPanel.AddContent(resultShapeTile);
				hintTile.SarielsHintText = Localization.Get("tilecontent_sariel_shape_rotation_result");
				popupState = PopupState.Finished;

				//Reward
				if (rootScene.AccountData.GetClaimedRewardLevel(RewardCategory.HeroLottery) < 1 && rootScene.AccountData.PreModifyUnlockReward(RewardCategory.HeroLottery) < 1) {
					// The reward tile is a fresh clone added only if level 1 is both unclaimed and
					// below 1 after PreModifyUnlockReward.
					GoldReward nextReward = GoldRewardManager.Instance.GetReward(RewardCategory.HeroLottery, 1);
					if (nextReward != null) {
						rewardTile = rootScene.GetClonedTile<GoldRewardTile>();
						rewardTile.Reward = nextReward;
						rewardTile.LockState = nextReward.IsFulfilled() ? GoldRewardTile.ClaimState.Unlocked : GoldRewardTile.ClaimState.Locked;
						rewardTile.Selectable = false;
						cardPanel.AddContent(rewardTile);
					}
				}

				UpdateButtons();
			}
		}
		#endregion

		#region AskTutorial

		private void AskTutorial(BaseControl sender) {

			// The popup closes first, then the confirmation popup for the new hero opens.
			OnBack(sender);

			if (lotteryResultShape != null) {
				TutorialHeroConfirmationPopup cnp = rootScene.GetUIInstance<TutorialHeroConfirmationPopup>();
				cnp.ConfirmNewlyAcquiredHero = true;
				cnp.Shape = lotteryResultShape;
				rootScene.OpenPopupScene(cnp);
			}
		}
		#endregion
	}
}
