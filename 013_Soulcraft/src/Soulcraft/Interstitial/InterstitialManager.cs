/*
 * Shows a third-party ad between games and runs a one-shot callback once it has closed, and picks
 * a random game hint from the account's and player's state. Show picks the ad network, records the
 * running ad in activeInterstitial and counts started ads. Update must be called every frame: it
 * polls Chartboost on a timer. It detects the end of an ad by comparing the current state with the
 * state from the previous frame, and then calls Finish. AdColony reports its end through the
 * listener callback, which clears the state for the next Update. TryShowInterstitial first maps a
 * random hint to an in-house interstitial type, and before a game it sets starting the level as
 * the callback.
 */
using System;
using System.Collections.Generic;
using Delta;
using BralaVan;
using Delta.InputSystem.Devices;
using Delta.Multimedia;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Player;
using SoulcraftVersionInfo;
using AdColonyDelta;
using Delta.InputSystem;
using IAdColonyAdListener = Com.Privato.Adcolony.IAdColonyAdListener;
using AdColonyAd = AdColonyDelta.AdColonyAd;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.Interstitial
{
	public class InterstitialManager : Java.Lang.Object, IAdColonyAdListener
	{

		#region Members

		/// <summary>
		/// Seconds accumulated from Time.Delta between two Chartboost polls.
		/// </summary>
		private const float InterstitialStatePollDelay = 0.5f;
		/// <summary>
		/// Codes returned by ChartboostHelper.PollAdResult; Result_Pending leaves the ad marked as
		/// running.
		/// </summary>
		private const int Result_Pending = 0;
		private const int Result_PauseApp = 1;
		private const int Result_ContinueApp = 2;

		/// <summary>
		/// Run once by Finish and then cleared.
		/// </summary>
		private PostInterstitialDelegate onPostInterstitial;

		/// <summary>
		/// Counts ads that actually started; GetPossibleInterstitials uses it to choose AdColony.
		/// </summary>
		private int showInterstitialCounter;
		private InterstitialType activeInterstitial;
		/// <summary>
		/// State seen by the previous Update; a change from an ad to Undefined marks the moment to
		/// call Finish.
		/// </summary>
		private InterstitialType activeInterstitialLastFrame;
		private float lastInterstitialStatePoll;
		/// <summary>
		/// The in-house interstitial chosen by the last TryShowInterstitial.
		/// </summary>
		private InterstitialTypes currentInterstitialType;

		#endregion

		#region Properties

		public GameHintType LastGameHint { get; private set; }

		#endregion

		#region Initialization

		internal InterstitialManager ()
		{
			onPostInterstitial = null;
			LastGameHint = GameHintType.Undefined;

			showInterstitialCounter = 0;
			activeInterstitial = InterstitialType.Undefined;
			activeInterstitialLastFrame = InterstitialType.Undefined;
			lastInterstitialStatePoll = 0;
		}

		#endregion

		#region Functions

		public void Show ()
		{
			Show (null);
		}

		public void Show (PostInterstitialDelegate postInterstitial)
		{
			// While an ad is running, the call returns without storing the new callback.
			if (activeInterstitial != InterstitialType.Undefined) {
				return;
			}
			this.onPostInterstitial = postInterstitial;
			activeInterstitial = InterstitialType.Undefined;
			activeInterstitialLastFrame = InterstitialType.Undefined;
            // Ad-free builds or offline devices finish at once, so the callback runs before Show
            // returns.
            if (SoulcraftVersionInfo.SoulcraftVersion.IsAdFree || !NetworkHelper.IsOnline()) {
				Finish ();
				return;
			}
			IList<InterstitialType> possibleInterstitials = GetPossibleInterstitials ();
			if (possibleInterstitials.Count == 0) {
				Finish ();
				return;
			}
			// GetPossibleInterstitials returns exactly one entry, so the pick has a single choice.
			int randomInterstitial = RandomHelper.RandomInt (possibleInterstitials.Count);
			// The field is set before the network call so the AdColony listener can clear it.
			var result = activeInterstitial = possibleInterstitials [randomInterstitial];
			switch (result) {
			case InterstitialType.AdColony:
				AdColonyHelper.Show (this);
				break;
			case InterstitialType.Chartboost:
				if (ChartboostHelper.ShowAd ()) {
					// Resetting the timer delays the first poll by InterstitialStatePollDelay.
					lastInterstitialStatePoll = 0;
				} else {
					activeInterstitial = InterstitialType.Undefined;
				}
				break;
			}

			if (activeInterstitial == InterstitialType.Undefined) {
				Finish ();
				return;
			}

			// The counter only rises for ads that started, since failed starts return through
			// Finish above.
			this.showInterstitialCounter++;
		}

		public void Update ()
		{
			// Idle in both this frame and the last means there is nothing to poll or finish.
			if (activeInterstitial == InterstitialType.Undefined && activeInterstitialLastFrame == InterstitialType.Undefined) {
				return;
			}
			switch (activeInterstitial) {
			case InterstitialType.Chartboost:
				lastInterstitialStatePoll += Time.Delta;
				if (lastInterstitialStatePoll > InterstitialStatePollDelay) {
					int result = ChartboostHelper.PollAdResult ();
					// A pause result calls the activity's pause hook but keeps the ad marked as
					// running; only a continue result ends it.
					if (result == Result_PauseApp) {
						if (MonoDroidActivity.OnAppPause != null) {
							MonoDroidActivity.OnAppPause ();
						}
					} else if (result == Result_ContinueApp) {
						activeInterstitial = InterstitialType.Undefined;
					}
					lastInterstitialStatePoll = 0;
				}
				break;
			}
			// The transition from running to Undefined, whether set by the poll above or by the
			// AdColony listener, triggers Finish.
			if (activeInterstitialLastFrame != InterstitialType.Undefined && activeInterstitial == InterstitialType.Undefined) {
				Finish ();
				return;
			}
			activeInterstitialLastFrame = activeInterstitial;
		}

		private void Finish ()
		{
			// The callback runs before the state is reset and is cleared so it fires once.
			if (this.onPostInterstitial != null) {
				this.onPostInterstitial ();
				this.onPostInterstitial = null;
			}
			activeInterstitial = InterstitialType.Undefined;
			activeInterstitialLastFrame = InterstitialType.Undefined;
		}

		public GameHintType GetGameHint ()
		{
			return GetGameHint (GameHintUsage.Undefined);
		}

		public GameHintType GetGameHint (GameHintUsage usage)
		{
			// The result is reset first, so an empty hint list yields Undefined.
			LastGameHint = GameHintType.Undefined;
			IList<GameHintType> possibleHints = GetPossibleHints (usage);
			if (possibleHints != null && possibleHints.Count > 0) {
				int randomInterstitial = RandomHelper.RandomInt (0, possibleHints.Count);
				LastGameHint = possibleHints [randomInterstitial];
			}
			return LastGameHint;
		}

		private IList<InterstitialType> GetPossibleInterstitials ()
		{
			IList<InterstitialType> possibleInterstitials = new List<InterstitialType> ();
			// AdColony is chosen only when the counter is a positive multiple of three: with 0
			// started ads Chartboost is used, and after 3 or 6 started ads AdColony is used.
			bool showAdColony = !(showInterstitialCounter <= 0 || showInterstitialCounter % 3 != 0);

			if (showAdColony) {
				possibleInterstitials.Add (InterstitialType.AdColony);
			}
			// Chartboost is the fallback whenever AdColony is not chosen.
			if (possibleInterstitials.Count == 0) {
				possibleInterstitials.Add (InterstitialType.Chartboost);
			}
			return possibleInterstitials;
		}

		private IList<GameHintType> GetPossibleHints (GameHintUsage usage)
		{
			IList<GameHintType> gameHints = new List<GameHintType> ();
			AccountData accountData = Program.RootScene.AccountData;
			Soulcraft.Entities.Units.Player.BasePlayer player = Program.RootScene.Player;
            bool networkAvailable = NetworkHelper.IsOnline();
			// After a defeat the only hint is Defeated; every other usage builds the list from
			// account and player state.
			if (usage == GameHintUsage.PostDefeat) {
				gameHints.Add (GameHintType.Defeated);
			} else {
				if (!accountData.Premium) {
					gameHints.Add (GameHintType.GoldMember);
				}
				// The rating hint requires an unrated account, at least three application starts
				// and a network connection.
				if (!accountData.Rated && accountData.ApplicationStarts >= 3) {
					if (networkAvailable) {
						gameHints.Add (GameHintType.Rate);
					}
				}
				if (player.Level < 10) {
					gameHints.Add (GameHintType.Crafting);
				}
				if (accountData.OwnedPetSet.Count == 0) {
					gameHints.Add (GameHintType.Pet);
				}
				bool anyBoosterActive = false;
				// The booster hint is offered only when no entry of BoosterIngame is true.
				for (int i = 0; i < player.BoosterIngame.Length; i++) {
					if (player.BoosterIngame [i]) {
						anyBoosterActive = true;
						break;
					}
				}
				if (!anyBoosterActive) {
					gameHints.Add (GameHintType.Booster);
				}
				// Besides the conditional hints, SoulQuest, PackageSuggestion and BetQuest are
				// added each time. For example, a non-premium level 12 player without pets, active
				// boosters or all shapes gets GoldMember, Pet, Booster, SoulQuest, Shapes,
				// PackageSuggestion, BetQuest and SpecialGoldOffer.
				gameHints.Add (GameHintType.SoulQuest);
				if (!accountData.UnlockedAllShapes) {
					gameHints.Add (GameHintType.Shapes);
				}
				gameHints.Add (GameHintType.PackageSuggestion);
				gameHints.Add (GameHintType.BetQuest);
				if (!accountData.Premium && player.Level >= 10) {
					gameHints.Add (GameHintType.SpecialGoldOffer);
				}
			}
			return gameHints;
		}

		/// <summary>
		/// Chooses the interstitial for the usage from the game hints. Before a game an ad is
		/// shown at once when one can be, and the pending level starts when it closes; the result
		/// tells whether one is shown. After a game nothing is shown here: the reload scene shows
		/// the chosen hint, and ShowDefinedInterstitial the ad once the results are closed.
		/// </summary>
		public bool TryShowInterstitial (IntersticialUsageType usage, bool afterGame)
		{
			// PreGame maps to Pre and PostGameVictory to PostVictory; every other usage maps to
			// PostDefeat.
			GameHintUsage hintUsage = usage == IntersticialUsageType.PreGame ? GameHintUsage.Pre
				: usage == IntersticialUsageType.PostGameVictory ? GameHintUsage.PostVictory : GameHintUsage.PostDefeat;
			// Hints without an entry in ToInterstitialType, such as SoulQuest or BetQuest, store
			// Undefined.
			currentInterstitialType = ToInterstitialType (GetGameHint (hintUsage));
			if (afterGame) {
				return false;
			}
			Show ();
			if (activeInterstitial == InterstitialType.Undefined) {
				return false;
			}
			// The callback is assigned after Show, because Show overwrites it with null.
			onPostInterstitial = Program.RootScene.StartLevel;
			return true;
		}

		public InterstitialTypes GetCurrentInterstitialType ()
		{
			return currentInterstitialType;
		}

		/// <summary>
		/// Shows an ad after the results of a game, if one can be shown.
		/// </summary>
		public bool ShowDefinedInterstitial ()
		{
			Show ();
			// The result is true only while a started ad is still marked as running.
			return activeInterstitial != InterstitialType.Undefined;
		}

		private static InterstitialTypes ToInterstitialType (GameHintType hint)
		{
			switch (hint) {
			case GameHintType.GoldMember: return InterstitialTypes.BecomeGoldMember;
			case GameHintType.Defeated: return InterstitialTypes.DefeatedHint;
			case GameHintType.Rate: return InterstitialTypes.RateUs;
			case GameHintType.Pet: return InterstitialTypes.AdoptAPet;
			case GameHintType.Crafting: return InterstitialTypes.CraftingHint;
			case GameHintType.Combo: return InterstitialTypes.ComboSystemInfoPopup;
			case GameHintType.Booster: return InterstitialTypes.ClaimFreeBooster;
			case GameHintType.PackageSuggestion: return InterstitialTypes.PackageSuggestion;
			case GameHintType.NotEnoughtGold: return InterstitialTypes.NotEnoughGoldPopup;
			// Hints not listed here, including Undefined, map to InterstitialTypes.Undefined.
			default: return InterstitialTypes.Undefined;
			}
		}

		#endregion

		#region IAdColonyAdListener implementation

		public void OnAdColonyAdStarted (AdColonyAd ad)
		{
		}

		public void OnAdColonyAdAttemptFinished (AdColonyAd ad)
		{
			// Clearing the state lets the next Update see the transition and call Finish.
			activeInterstitial = InterstitialType.Undefined;
		}

		#endregion
	}
}
