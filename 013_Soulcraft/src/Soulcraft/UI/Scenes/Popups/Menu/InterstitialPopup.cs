/*
 * Builds and runs a promotional popup whose content is chosen by Type. Open records a tracking
 * event, then SetupLayout fills the left card, header and detail text for that Type. After
 * base.Open, SetupButtons wires the close and action buttons to handlers that close the popup and
 * usually switch to a shop tab. Because the class is cached and reused, Close takes the added
 * handlers off again so a later Open does not stack them. UpdateControl pulses the action button's
 * scale every frame while it exists.
 */
using System;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Tracker;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Guardian;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Soulcraft.UI.Hooks;
using BralaVan;
using Delta.Utilities.Helpers;

namespace Soulcraft.UI.Scenes.Popups.Menu;

[UICache]
internal class InterstitialPopup : BaseDetailPopup {
	/// <summary>
	/// Multiplies Time.Milliseconds inside the sine in UpdateControl, so it sets how fast the pulse
	/// swings.
	/// </summary>
	private const float RefreshWobbleSpeed = 0.5f;

	/// <summary>
	/// Multiplies the sine term, so one frame changes the action button's scale by at most 0.0005
	/// either way.
	/// </summary>
	private const float RefreshWobbleRange = 0.0005f;

	/// <summary>
	/// Set by the caller before Open; it picks the layout, the button wiring and the close
	/// behaviour, and it is sent as the last tracking argument.
	/// </summary>
	public InterstitialTypes Type;

	public InterstitialPopup() : this(false) { }

	/// <summary>
	/// Reuses the "QuestDetails" content layout with only the Close and Action buttons requested,
	/// and turns off double-click closing so a stray double tap cannot skip the offer.
	/// </summary>
	public InterstitialPopup(bool constructFromContent)
		: base(constructFromContent, BasePopupScene.ButtonFlags.Close | BasePopupScene.ButtonFlags.Action) {
		contentName = "QuestDetails";
		CloseOnDoubleClick = false;
	}

	public override void Open() {
		// The tracking call runs before any layout work, so every Open is counted whatever Type
		// holds.
		Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InterstitialOpened, Player.Level, 0, (int)Type);
		// The card and texts are set before base.Open and the buttons are wired after it, so
		// SetupButtons works on the button bar of the opened popup.
		SetupLayout();
		base.Open();
		SetupButtons();
	}

	/// <summary>
	/// Each case clones a tile from the root scene, configures it and assigns it to LeftCard
	/// together with the localized header and detail text.
	/// </summary>
	private void SetupLayout() {
		switch (Type) {
			case InterstitialTypes.CreateAccount: {
					FreeGoldTile freeGoldTile = rootScene.GetClonedTile<FreeGoldTile>();
					// Fixed reward of 16 gold for registering; the tile shows this amount after
					// Refresh.
					freeGoldTile.FreeGoldAmount = 16L;
					freeGoldTile.Type = FreeGoldTile.FreeGoldType.CreateAccount;
					freeGoldTile.Refresh();
					LeftCard = freeGoldTile;
					HeaderText = Localization.Get("popuphead_register_account");
					DetailText = Localization.Get("popuptext_register");
					break;
				}
			case InterstitialTypes.BecomeGoldMember: {
					GoldMemberTile goldMemberTile = rootScene.GetClonedTile<GoldMemberTile>();
					goldMemberTile.Refresh();
					LeftCard = goldMemberTile;
					HeaderText = Localization.Get("popuphead_gold_member");
					DetailText = Localization.Get("popuptext_gold_member");
					break;
				}
			case InterstitialTypes.ClaimFreeBooster: {
					FreeWinTile freeWinTile = rootScene.GetClonedTile<FreeWinTile>();
					freeWinTile.Refresh();
					LeftCard = freeWinTile;
					HeaderText = Localization.Get("popuphead_booster_daily");
					DetailText = Localization.Get("popuptext_booster_daily");
					break;
				}
			case InterstitialTypes.ClaimFreeGold: {
					FreeGoldTile freeGoldTile = rootScene.GetClonedTile<FreeGoldTile>();
					freeGoldTile.Type = FreeGoldTile.FreeGoldType.DailyGold;
					// The streak cycles through reward days 1 to 7: for example 0 days gives 1, 6
					// gives 7, 7 wraps back to 1 and 13 gives 7.
					int rewardDay = MathHelper.Min(rootScene.AccountData.DaysInRowPlayed % 7 + 1, 7);
					freeGoldTile.GoldValueModifier = rewardDay;
					freeGoldTile.Refresh();
					LeftCard = freeGoldTile;
					HeaderText = Localization.Get("popuphead_gold_daily");
					DetailText = Localization.Get("popuptext_gold_daily");
					break;
				}
			case InterstitialTypes.TapJoyHint: {
					FreeGoldTile freeGoldTile = rootScene.GetClonedTile<FreeGoldTile>();
					freeGoldTile.Type = FreeGoldTile.FreeGoldType.TapjoyOfferwall;
					freeGoldTile.Refresh();
					LeftCard = freeGoldTile;
					HeaderText = Localization.Get("popuphead_gold_tapjoy");
					DetailText = Localization.Get("popuptext_gold_tapjoy");
					break;
				}
			case InterstitialTypes.AdoptAPet: {
					// The inner switch maps results 0 to 4 to the five pet skins; any other result
					// leaves the skin null and the layout unchanged.
					int petIndex = RandomHelper.RandomInt(5);
					BasePetSkin basePetSkin = null;
					switch (petIndex) {
						case 0:
							basePetSkin = new BabyRaptorPetSkin();
							break;
						case 1:
							basePetSkin = new ChickenPetSkin();
							break;
						case 2:
							basePetSkin = new RobotPetSkin();
							break;
						case 3:
							basePetSkin = new SheepPetSkin();
							break;
						case 4:
							basePetSkin = new SnailPetSkin();
							break;
					}

					if (basePetSkin != null) {
						SkinTile skin = rootScene.GetClonedTile<SkinTile>();
						skin.Skin = basePetSkin;
						LeftCard = skin;
						HeaderText = Localization.Get("popuphead_pet_adopt");
						DetailText = Localization.Get("popuptext_pet_adopt");
					}
					break;
				}
			case InterstitialTypes.CraftingHint: {
					// The +1 shifts the random index up by one before the cast, so a result of 0
					// becomes EssenceType value 1.
					int essenceIndex = RandomHelper.RandomInt(5) + 1;
					EssenceType type = (EssenceType)essenceIndex;
					EssenceTile essenceTile = rootScene.GetClonedTile<EssenceTile>();
					essenceTile.Type = type;
					// Cost zero and a hidden amount turn the tile into a plain illustration of the
					// essence.
					essenceTile.CraftingCost = 0L;
					essenceTile.HideEssenceAmount = true;
					essenceTile.Refresh();
					LeftCard = essenceTile;
					HeaderText = Localization.Get("popuphead_essence_info");
					DetailText = Localization.Get("popuptext_essence_info_detail");
					break;
				}
			case InterstitialTypes.GuardianSpiritHint: {
					// Results 0 to 2 give a light, fire or nature guardian built for the current
					// Player; any other result leaves the layout unchanged.
					int guardianIndex = RandomHelper.RandomInt(3);
					GuardianSpirit guardianSpirit = null;
					switch (guardianIndex) {
						case 0:
							guardianSpirit = new LightGuardian(Player);
							break;
						case 1:
							guardianSpirit = new FireGuardian(Player);
							break;
						case 2:
							guardianSpirit = new NatureGuardian(Player);
							break;
					}

					if (guardianSpirit != null) {
						GuardianTile guardianTile = rootScene.GetClonedTile<GuardianTile>();
						guardianTile.Spirit = guardianSpirit;
						LeftCard = guardianTile;
						HeaderText = Localization.Get("popuphead_guardian_get");
						DetailText = Localization.Get("popuptext_guardian_get");
					}
					break;
				}
			case InterstitialTypes.ComboSystemInfoPopup:
				ComboSystemTile comboSystemTile = rootScene.GetClonedTile<ComboSystemTile>();
				LeftCard = comboSystemTile;
				HeaderText = Localization.Get("tilehead_combo_system_info");
				DetailText = Localization.Get("popuptext_combo_system_info");
				break;
			// The ad and defeat-hint types get no card or texts here.
			case InterstitialTypes.AdMob:
				break;
			case InterstitialTypes.FullscreenAd:
			case InterstitialTypes.NonBlockableAd:
			case InterstitialTypes.DefeatedHint:
				break;
		}
	}

	private void SetupButtons() {
		// Slot 1 is hidden for every Type, so only slot 0 (close) and slot 3 (action) are shown.
		if (buttonBar[1] != null) {
			buttonBar[1].Visible = false;
		}

		if (buttonBar[0] != null) {
			buttonBar[0].Released += OnClose;
			rootScene.SetupButton(buttonBar[0], ActionButtonState.Close);
			// The close button is relabelled "no thanks", which makes declining an explicit
			// choice.
			buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
		}

		if (buttonBar[3] != null) {
			// Removes the back handler from the action slot so pressing it runs only the
			// Type-specific handler added below.
			buttonBar[3].Released -= OnBack;
			buttonBar[3].AutoScaleChildren = false;
		}

		// Each case labels slot 3, sets its action state and attaches one handler; the free offers
		// use SetupButton with the Free state instead of a custom label.
		switch (Type) {
			case InterstitialTypes.CreateAccount:
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_register");
				buttonBar[3].ActionState = ActionButtonState.Register;
				buttonBar[3].Released += OnRegisterAccount;
				break;
			case InterstitialTypes.BecomeGoldMember:
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_goldmember");
				buttonBar[3].ActionState = ActionButtonState.Gold;
				buttonBar[3].Released += OnBecomeGoldMember;
				break;
			case InterstitialTypes.ClaimFreeBooster:
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Free);
				buttonBar[3].Released += OnClaimFreeBooster;
				break;
			case InterstitialTypes.ClaimFreeGold:
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Free);
				buttonBar[3].Released += OnClaimFreeGold;
				break;
			case InterstitialTypes.TapJoyHint:
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Free);
				buttonBar[3].Released += OnOpenTajoyOfferwall;
				break;
			case InterstitialTypes.AdoptAPet:
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_adopt");
				buttonBar[3].ActionState = ActionButtonState.Gold;
				buttonBar[3].Released += OnAdoptAPet;
				break;
			case InterstitialTypes.CraftingHint:
				buttonBar[3].ActionState = ActionButtonState.Upgrade;
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_crafting");
				buttonBar[3].Released += OnGoToShop;
				break;
			case InterstitialTypes.GuardianSpiritHint:
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_ok");
				buttonBar[3].ActionState = ActionButtonState.Gold;
				buttonBar[3].Released += OnGetGuardian;
				break;
			case InterstitialTypes.ComboSystemInfoPopup:
				// The combo info popup has only an OK button, so the close button is hidden.
				buttonBar[0].Visible = false;
				buttonBar[3].ButtonLabel.Text = Localization.Get("button_ok");
				buttonBar[3].Released += OnGotoSariel;
				break;
			case InterstitialTypes.AdMob:
			case InterstitialTypes.FullscreenAd:
			case InterstitialTypes.NonBlockableAd:
			case InterstitialTypes.DefeatedHint:
				break;
		}
	}

	/// <summary>
	/// Detaches the handlers attached in SetupButtons so the cached instance does not fire them
	/// twice after the next Open.
	/// </summary>
	public override void Close() {
		base.Close();
		if (buttonBar[0] != null) {
			buttonBar[0].Released -= OnClose;
		}

		if (buttonBar[3] != null) {
			buttonBar[3].Released -= OnRegisterAccount;
			buttonBar[3].Released -= OnBecomeGoldMember;
			buttonBar[3].Released -= OnClaimFreeBooster;
			buttonBar[3].Released -= OnClaimFreeGold;
			buttonBar[3].Released -= OnAdoptAPet;
			buttonBar[3].Released -= OnOpenTajoyOfferwall;
			buttonBar[3].Released -= OnClose;
			buttonBar[3].Released -= OnGotoSariel;
		}
	}

	/// <summary>
	/// Declining a shop-related offer still leads the player to Sariel's offer page; ad types, the
	/// defeat hint and the combo info just close.
	/// </summary>
	private void OnClose(BaseControl sender) {
		rootScene.ClosePopupScene();
		switch (Type) {
			case InterstitialTypes.CreateAccount:
			case InterstitialTypes.BecomeGoldMember:
			case InterstitialTypes.ClaimFreeBooster:
			case InterstitialTypes.ClaimFreeGold:
			case InterstitialTypes.TapJoyHint:
			case InterstitialTypes.AdoptAPet:
			case InterstitialTypes.CraftingHint:
			case InterstitialTypes.GuardianSpiritHint:
				rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
				break;
			case InterstitialTypes.AdMob:
			case InterstitialTypes.FullscreenAd:
			case InterstitialTypes.NonBlockableAd:
			case InterstitialTypes.DefeatedHint:
			case InterstitialTypes.ComboSystemInfoPopup:
				break;
		}
	}

	protected override void UpdateControl() {
		base.UpdateControl();
		if (buttonBar[3] != null) {
			// The scale is nudged every frame by a sine term, so the action button pulses around
			// its base size.
			buttonBar[3].Scale += MathHelper.Sin(Time.Milliseconds * RefreshWobbleSpeed) * RefreshWobbleRange;
		}
	}

	/// <summary>
	/// The interstitial is closed first, so the registration popup takes its place rather than
	/// opening on top of it.
	/// </summary>
	private void OnRegisterAccount(BaseControl sender) {
		rootScene.ClosePopupScene();
		RegisterAccountPopup registerAccountPopup = rootScene.GetUIInstance<RegisterAccountPopup>();
		rootScene.OpenPopupScene(registerAccountPopup);
	}

	private void OnBecomeGoldMember(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
	}

	private void OnClaimFreeBooster(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(ElixirPage), typeof(ElixirBoosterPage));
	}

	private void OnClaimFreeGold(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(GoldPage), typeof(GoldForFreePage));
	}

	private void OnAdoptAPet(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(ShapesMainPage), typeof(SkinsPetsPage));
	}

	private void OnGetGuardian(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(SkillsPage), typeof(SkillsGuardianPage));
	}

	private void OnOpenTajoyOfferwall(BaseControl sender) {
	}

	private void OnGoToShop(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(ItemsPage), typeof(ItemsWeaponsPage));
	}

	private void OnGotoSariel(BaseControl sender) {
		rootScene.ClosePopupScene();
		rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
	}
}
