/*
 * Shows a popup-styled interstitial while game content is preloaded, then hands control back to
 * the root scene. The constructor maps the interstitial type to a content layout. AssignReferences
 * finds that layout's controls, resets the loading bar and hint, and calls SetupDesign to fill the
 * layout for the chosen type. Open registers the scene as Program.OverrideScene. Tick then waits a
 * few frames, builds the preloader when first needed, advances it one step per tick and updates
 * the bar. When preloading ends, Tick calls RootScene.ReturnFromGame and closes the scene, which
 * clears the override and starts the main music.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Environment;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Guardian;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Tiles;
using System;

using RandomHelper = Soulcraft.Helpers.RandomHelper;
namespace Soulcraft.UI.Scenes
{
    public class ReloadScene : BaseScene
    {
        /// <summary>
        /// Number of ticks ignored after each Open before preloading starts.
        /// </summary>
        private const int FramesToSkip = 5;
        /// <summary>
        /// Created lazily on the first tick after the skip and never set back to null, so it is
        /// built at most once per scene instance.
        /// </summary>
        private Preloader preloader;
        private ProgressBar loadingBar;
        private int skippedFrames;
        private Label goldMemberLabel;
        /// <summary>
        /// Set once in the constructor. It selects both the content layout loaded here and the
        /// branch SetupDesign takes.
        /// </summary>
        private InterstitialTypes layoutType;

        public ReloadScene(InterstitialTypes interstitialType)
            : base(true)
        {
            this.Background = null;
            this.layoutType = interstitialType;
            // Six interstitial types share the StoryPopup layout and differ only in what
            // SetupDesign puts into it. Undefined and any other value fall back to the plain
            // LoadingScene layout.
            switch (this.layoutType)
            {
                case InterstitialTypes.BecomeGoldMember:
                    contentName = "GoldMemberPopup";
                    break;
                case InterstitialTypes.DefeatedHint:
                    contentName = "DefeatInfoPopup";
                    break;
                case InterstitialTypes.RateUs:
                    contentName = "RatePopup";
                    break;
                case InterstitialTypes.CreateAccount:
                    contentName = "RegisterPopup";
                    break;
                case InterstitialTypes.ClaimFreeBooster:
                case InterstitialTypes.ClaimFreeGold:
                case InterstitialTypes.AdoptAPet:
                case InterstitialTypes.CraftingHint:
                case InterstitialTypes.GuardianSpiritHint:
                case InterstitialTypes.ComboSystemInfoPopup:
                    contentName = "StoryPopup";
                    break;
                case InterstitialTypes.Undefined:
                default:
                    contentName = "LoadingScene";
                    break;
            }
        }

        /// <summary>
        /// Clears the static Preloader state, then collects the items to load from the root scene.
        /// Without a root scene, the preloader starts from an empty PreloadData.
        /// </summary>
        private void Initialize()
        {
            Preloader.Clear();
            var data = new PreloadData();
            if (Program.RootScene != null)
                Program.RootScene.GetPreloadData(data);
            preloader = new Preloader(data);
        }

        public override void Open()
        {
            // goldMemberLabel is only assigned in AssignReferences, so until that has run the
            // label is skipped. Ad-free versions show an empty label; all others show the
            // loading-ads text.
            if (goldMemberLabel != null)
            {
                if (SoulcraftVersionInfo.SoulcraftVersion.IsAdFree)
                {
                    goldMemberLabel.Text = "";
                }
                else
                {
                    goldMemberLabel.Text = Localization.Get("popuptext_loading_ads");
                }
            }
            base.Open();
            // The scene stays registered as the override for as long as it is open, and Close sets
            // the override back to null.
            Program.OverrideScene = this;
            // The frame skip restarts on every Open.
            this.skippedFrames = 0;
        }

        protected override void Tick()
        {
            base.Tick();
            // Skips the first FramesToSkip ticks, so the popup renders before preloading begins.
            if (this.skippedFrames < FramesToSkip)
            {
                this.skippedFrames++;
                return;
            }
            if (preloader == null)
            {
                Initialize();
            }

            // Exactly one PreloadNext call runs per tick, so loading is spread across frames.
            if (!preloader.PreloadFinished)
            {
                preloader.PreloadNext();
            }
            else
            {
                // Once preloading is finished, the root scene returns from the game before this
                // scene closes. The bar update below still runs in this same tick.
                Program.RootScene.ReturnFromGame();
                Close();
            }
            
            if (loadingBar != null)
            {
                // Gives the fraction of items done; for example, 12 of 48 gives 0.25.
                loadingBar.Progress = (float)preloader.TotalIndex / (float)preloader.TotalCount;
            }
        }

        public override void Close()
        {
            base.Close();
            Program.OverrideScene = null;
            // Closing always switches the music to the main track.
            Music.Play("Soulcraft_Main");
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            // The loading bar and its panel are looked up recursively and forced visible. Both are
            // optional, since not every layout need contain them.
            this.loadingBar = this.GetChild<ProgressBar>("LoadingBar", true);
            if (this.loadingBar != null)
            {
                this.loadingBar.Visible = true;
            }
            Panel child = this.GetChild<Panel>("PanelLoadingBar", true);
            if (child != null)
            {
                child.Visible = true;
            }

            Label continueLabel = this.GetChild<Label>("ContinueLabel", true);
            SoulcraftPanel hintPanel = this.GetChild<SoulcraftPanel>("HintPanel", true);
            SoulcraftLabel hintLabel = this.GetChild<SoulcraftLabel>("HintLabel", true);

            goldMemberLabel = this.GetChild<Label>("GoldMemberLabel", true);

            // This setup runs only at runtime. In the editor the layout keeps its designed state,
            // and SetupDesign is not called.
            if (!BaseElement.IsInEditor)
            {
                if (this.loadingBar != null)
                {
                    this.loadingBar.Progress = 0f;
                }

                if (continueLabel != null)
                {
                    continueLabel.Visible = false;
                }

                if (hintLabel != null)
                {
                    // Picks a random loading hint key. The default branch of SetupDesign later
                    // picks again from a wider draw and overwrites this text.
                    var hintNumber = Delta.Utilities.Helpers.RandomHelper.RandomInt(1, 21);
                    hintLabel.Text = Localization.Get("hint_loading" + hintNumber);

                    // The hint panel starts hidden, and only the default branch of SetupDesign
                    // shows it again.
                    hintPanel.Visible = false;
                }

                SetupDesign();
            }
        }

        /// <summary>
        /// Hides the four action buttons, then fills the layout for layoutType, mostly by cloning a
        /// tile from the root scene into CardLeft and setting the headline and hint texts. The
        /// branches other than gold member, defeat, rate and default use CardLeft, Headline or
        /// HintLabel without null checks, so those layouts must contain them.
        /// </summary>
        private void SetupDesign()
        {
            Panel cardLeft = this.GetChild<Panel>("CardLeft", true);
            Label headline = this.GetChild<Label>("Headline", true);
            Label hintLabel = this.GetChild<Label>("HintLabel", true);
            ActionButton buttonLeft = this.GetChild<ActionButton>("ButtonLeft", true);
            if (buttonLeft != null)
            {
                buttonLeft.Visible = false;
            }
            ActionButton buttonCenterLeft = this.GetChild<ActionButton>("ButtonCenterLeft", true);
            if (buttonCenterLeft != null)
            {
                buttonCenterLeft.Visible = false;
            }
            ActionButton buttonCenterRight = this.GetChild<ActionButton>("ButtonCenterRight", true);
            if (buttonCenterRight != null)
            {
                buttonCenterRight.Visible = false;
            }
            ActionButton buttonRight = this.GetChild<ActionButton>("ButtonRight", true);
            if (buttonRight != null)
            {
                buttonRight.Visible = false;
            }

            var root = Program.RootScene;

            switch (layoutType)
            {
                case InterstitialTypes.BecomeGoldMember:
                    var benefitsLabel = this.GetChild<Label>("BenefitsLabel", true);
                    if (benefitsLabel != null)
                    {
                        // The benefits text is built by InterstitialHelper rather than taken from
                        // a single localization key.
                        benefitsLabel.Text = InterstitialHelper.GetGoldmemberAdvantages();
                    }
                    break;
                case InterstitialTypes.DefeatedHint:
                    var questLabel = this.GetChild<Label>("QuestLabel", true);
                    var questLabelSmall = this.GetChild<Label>("QuestLabelSmall", true);
                    var questPicture = this.GetChild<Panel>("QuestPicture", true);
                    var potionLabel = this.GetChild<Label>("PotionLabel", true);
                    var potionLabelSmall = this.GetChild<Label>("PotionLabelSmall", true);
                    var potionPicture = this.GetChild<Panel>("PotionPicture", true);

                    if (headline != null)
                    {
                        headline.Text = Localization.Get("popuphead_defeat_hearts");
                    }

                    if (questLabel != null)
                    {
                        questLabel.Text = Localization.Get("popuptext_defeat_potions_hearts");
                    }
                    if (questLabelSmall != null)
                    {
                        questLabelSmall.Text = Localization.Get("popuptext_defeat_potions_details_hearts");
                    }
                    if (questPicture != null)
                    {
                        // Renaming the material switches the picture shown for each of the two
                        // suggestions.
                        questPicture.DefaultMaterial.Name = "TryAgainAdvertise";
                    }

                    if (potionLabel != null)
                    {
                        potionLabel.Text = Localization.Get("popuptext_defeat_targas_hearts");
                    }
                    if (potionLabelSmall != null)
                    {
                        potionLabelSmall.Text = Localization.Get("popuptext_defeat_targas_details_hearts");
                    }
                    if (potionPicture != null)
                    {
                        potionPicture.DefaultMaterial.Name = "DailyQuestAdvertise";
                    }
                    break;
                case InterstitialTypes.CreateAccount:
                    headline.Text = Localization.Get("popuphead_register_account");

                    benefitsLabel = this.GetChild<Label>("BenefitsLabel", true);
                    if (benefitsLabel != null)
                    {
                        benefitsLabel.Text = Localization.Get("popuptext_register");
                    }
                    break;
                case InterstitialTypes.ClaimFreeBooster:
                    // The tile is refreshed before being added to CardLeft, so it is added with
                    // its current state.
                    var freeWinTile = root.GetClonedTile<FreeWinTile>();
                    freeWinTile.Refresh();
                    cardLeft.Add(freeWinTile);

                    headline.Text = Localization.Get("popuphead_booster_daily");
                    hintLabel.Text = Localization.Get("popuptext_booster_daily");
                    break;
                case InterstitialTypes.ClaimFreeGold:
                    var freeGoldTile = root.GetClonedTile<FreeGoldTile>();
                    freeGoldTile.Type = FreeGoldTile.FreeGoldType.DailyGold;
                    // Daily gold follows the play streak and repeats weekly. For example, a streak
                    // of 9 days gives 9 % 7 + 1 = 3, a streak of 6 days gives 7, and a streak of 7
                    // days wraps back to 1.
                    var freeGold = MathHelper.Min(root.AccountData.DaysInRowPlayed % 7 + 1, 7);
                    freeGoldTile.GoldValueModifier = (SecureLong)freeGold;
                    freeGoldTile.Refresh();
                    cardLeft.Add(freeGoldTile);

                    headline.Text = Localization.Get("popuphead_gold_daily");
                    hintLabel.Text = Localization.Get("popuptext_gold_daily");
                    break;
                case InterstitialTypes.AdoptAPet:
                    // Draws one of five pet skins. Any value outside 0 to 4 leaves basePetSkin
                    // null, and the branch then adds no tile and sets no text.
                    var randomPet = RandomHelper.RandomInt(5);
                    BasePetSkin basePetSkin = null;
                    switch (randomPet)
                    {
                        case 0: basePetSkin = new BabyRaptorPetSkin(); break;
                        case 1: basePetSkin = new ChickenPetSkin(); break;
                        case 2: basePetSkin = new RobotPetSkin(); break;
                        case 3: basePetSkin = new SheepPetSkin(); break;
                        case 4: basePetSkin = new SnailPetSkin(); break;
                    }
                    if (basePetSkin != null)
                    {
                        var skinTile = root.GetClonedTile<SkinTile>();
                        skinTile.Skin = basePetSkin;
                        cardLeft.Add(skinTile);

                        headline.Text = Localization.Get("popuphead_pet_adopt");
                        hintLabel.Text = Localization.Get("popuptext_pet_adopt");
                    }
                    break;
                case InterstitialTypes.CraftingHint:
                    // Uses the same draw as the pet choice, shifted up by one so the enum's zero
                    // value is never picked.
                    var randomEssence = RandomHelper.RandomInt(5) + 1;
                    EssenceType essenceType = (EssenceType)randomEssence;
                    var essenceTile = root.GetClonedTile<EssenceTile>();
                    essenceTile.Type = essenceType;
                    // Zero crafting cost and a hidden amount make the essence show without a cost
                    // or a count.
                    essenceTile.CraftingCost = (SecureLong)0L;
                    essenceTile.HideEssenceAmount = true;
                    essenceTile.Refresh();
                    cardLeft.Add(essenceTile);

                    headline.Text = Localization.Get("popuphead_essence_info");
                    hintLabel.Text = Localization.Get("popuptext_essence_info_detail");
                    break;
                case InterstitialTypes.GuardianSpiritHint:
                    // Picks one of three guardian spirits, each created for the root scene's
                    // player. Any other value leaves guardianSpirit null, and the branch then does
                    // nothing.
                    var randomSpirit = RandomHelper.RandomInt(3);
                    GuardianSpirit guardianSpirit = null;
                    switch (randomSpirit)
                    {
                        case 0: guardianSpirit = new LightGuardian(root.Player); break;
                        case 1: guardianSpirit = new FireGuardian(root.Player); break;
                        case 2: guardianSpirit = new NatureGuardian(root.Player); break;
                    }
                    if (guardianSpirit != null)
                    {
                        var guardianTile = root.GetClonedTile<GuardianTile>();
                        guardianTile.Spirit = guardianSpirit;
                        cardLeft.Add(guardianTile);

                        headline.Text = Localization.Get("popuphead_guardian_get");
                        hintLabel.Text = Localization.Get("popuptext_guardian_get");
                    }
                    break;
                case InterstitialTypes.ComboSystemInfoPopup:
                    var comboSystemTile = root.GetClonedTile<ComboSystemTile>();
                    cardLeft.Add(comboSystemTile);

                    headline.Text = Localization.Get("tilehead_combo_system_info");
                    hintLabel.Text = Localization.Get("popuptext_combo_system_info");
                    break;
                // The rate layout needs nothing beyond the hidden buttons.
                case InterstitialTypes.RateUs:
                    break;
                default:
                    // This is the plain loading layout. It shows the hint panel that
                    // AssignReferences hid and replaces the hint text with a new key, hint_loading
                    // plus hintId + 1, so a draw of 0 maps to hint_loading1.
                    var hintPanel = this.GetChild<Panel>("HintPanel", true);
                    if (hintPanel != null)
                    {
                        hintPanel.Visible = true;
                    }
                    var hintText = this.GetChild<Label>("HintLabel", true);
                    if (hintText != null)
                    {
                        var hintId = Delta.Utilities.Helpers.RandomHelper.RandomInt(30);
                        hintText.Text = Localization.Get("hint_loading" + (hintId + 1));
                        hintText.Visible = true;
                    }
                    break;
            }
        }
    }
}
