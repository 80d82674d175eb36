/*
 * Shows a popup that compares a player's defense unit at its current level (right card) with the
 * same unit one level higher (left card), and lets the player buy that level with gold or defense
 * points. Open builds both cards through InitializeCrafting before the base popup opens. It then
 * fills the stat rows and buttons from the left card's prices. A successful UpgradeUnit raises the
 * stored level, saves the account and rebuilds both cards. It then sets isBusy, and UpdateControl
 * counts the new stats up, spins the wheel and keeps the buttons locked until every row is done.
 * When the social tutorial sits at state 4, the gold button becomes a free, highlighted upgrade.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Progress;
using Soulcraft.Social;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Notifications.Tutorial;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class DefenseCraftingPopup : BaseDetailPopup
    {
        public DefenseCraftingPopup() : this(false, ButtonFlags.Ok | ButtonFlags.ArrowBack) {}
        
        public DefenseCraftingPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Ok | ButtonFlags.ArrowBack) {}
        
        private readonly SecureLong EssenceCost = 5;

        /// <summary>
        /// All three per-row arrays and the counting arrays have four slots, one for each
        /// BuffLabel/BuffValueLeft/BuffValueRight triple that AssignReferences looks up. Slots 2
        /// and 3 are hidden by SetSlotDesign and keep a maximum of 0.
        /// </summary>
        public DefenseCraftingPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "ForgeCompare";

            buffNameLabels = new Label[4];
            rightBuffValueLabels = new Label[4];
            leftBuffValueLabels = new Label[4];
            buffCountingValue = new float[4];
            buffCountingMaxValue = new float[4];
            buffCountingFinished = new bool[4];

            CloseOnDoubleClick = false;
        }
        
        /// <summary>
        /// Index into Player.DefenseUnits. It must be set before Open, because InitializeCrafting
        /// and UpgradeUnit both read the unit at this index.
        /// </summary>
        public int WaveId { get; set; }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // Child names are 1-based while the arrays are 0-based, so slot i binds to
            // "BuffLabel(i+1)" and so on.
            for (var i = 0; i < 4; ++i)
            {
                buffNameLabels[i] = GetChild<Label>("BuffLabel" + (i + 1));
                rightBuffValueLabels[i] = GetChild<Label>("BuffValueRight" + (i + 1));
                leftBuffValueLabels[i] = GetChild<Label>("BuffValueLeft" + (i + 1));
            }

            essenceTypePanel = GetChild<Panel>("EssenceIcon");
            craftingWheelPanel = GetChild<Panel>("ForgingWheel");
            
            headlineLabel = GetChild<Label>("HeadlineItemCompare");
            leftLabel = GetChild<Label>("LeftLabel");
            rightLabel = GetChild<Label>("RightLabel");
        }

        /// <summary>
        /// Both units are created from the same type with the same StatMultiplier, so the two cards
        /// differ only by level. Existing cards are reused on later calls, and only their unit,
        /// title and price are replaced; this lets UpgradeUnit call this again after a level-up.
        /// </summary>
        public void InitializeCrafting()
        {
            var defenseUnit = rootScene.Player.DefenseUnits[WaveId];
            unit = (BaseUnit)Activator.CreateInstance(defenseUnit.EnemyType);
            unit.StatMultiplier = 2.0f;
            unit.UpdateValuesByLevel(defenseUnit.Level);
            unit.Tick();
            
            var data = ProgressManager.Instance.GetProgressData(defenseUnit.EnemyType);
            
            if (RightCard == null)
            {
                RightCard = rootScene.GetClonedTile<DefenseEnemyTile>();
            }
            var tileRight = (DefenseEnemyTile)RightCard;
            tileRight.Title = Localization.Get("tilehead_elite") + "\\n" + Localization.Get(data.TitleI18nIdentifier);
            tileRight.Unit = unit;
            tileRight.ShowEquipped(data.IconName, defenseUnit.Level);
            tileRight.Refresh();
            
            // The preview unit is built for Level + 1, and the prices computed below for that
            // level are stored on the left card. SetupButtons and UpgradeUnit read them from
            // there.
            previewUnit = (BaseUnit)Activator.CreateInstance(defenseUnit.EnemyType);
            if (LeftCard == null)
            {
                LeftCard = rootScene.GetClonedTile<DefenseEnemyTile>();
            }
            var tileLeft = (DefenseEnemyTile)LeftCard;
            previewUnit.StatMultiplier = 2.0f;
            previewUnit.UpdateValuesByLevel(defenseUnit.Level+1);
            previewUnit.Tick();
            tileLeft.Title = Localization.Get("tilehead_elite") + "\\n" + Localization.Get(data.TitleI18nIdentifier);
            tileLeft.Unit = previewUnit;
            
            var levelPresent = defenseUnit.Level + 1;
            
            // Units already above the player's DefenseLevel cost more. The multiplier doubles for
            // each level of difference: unit level 5 against DefenseLevel 3 gives 2^2 = 4, and any
            // unit at or below DefenseLevel gives 1.
            double weaponMultiplier = defenseUnit.Level > rootScene.Player.DefenseLevel
                ? Math.Pow(2, defenseUnit.Level - rootScene.Player.DefenseLevel)
                : 1.00f;

            // The upgrade price starts as the next level's price minus a sell-percentage share of
            // the current price. If that amount minus the current price falls below the sell value
            // of the next level, the sell value is used instead. For example, with current 100,
            // next 200 and a sell percentage of 0.5: diff = 200 - 50 = 150, then 150 - 100 = 50 <
            // 100, so the price is 100.
            var defensePointBasePrice = defenseUnit.GetDefensePointPrice();
            var defensePointPricePresent = defenseUnit.GetDefensePointPrice(levelPresent);
            var defensePointDiff = new SecureLong((long)((long)defensePointPricePresent - (long)defensePointBasePrice*Item.SellPercentage));
            var defensePointSellPrice = new SecureLong((long)((long)defensePointPricePresent * Item.SellPercentage));
            defensePointDiff = (SecureLong)((long)defensePointDiff - (long)defensePointBasePrice < (long)defensePointSellPrice
                ? defensePointSellPrice.GetValue()
                : (long)defensePointDiff - (long)defensePointBasePrice);
            // The price is raised to at least 8 defense points before the level-gap multiplier is
            // applied. With a multiplier of 4, the minimum charged is therefore 32.
            defensePointDiff = (long)defensePointDiff < 8 ? (SecureLong)8L : defensePointDiff;
            defensePointDiff = new SecureLong((long)((long)defensePointDiff * weaponMultiplier));
            
            var goldBasePrice = defenseUnit.GetGoldPrice();
            var goldPricePresent = defenseUnit.GetGoldPrice(defenseUnit.Level + 1);
            var goldDiff = new SecureLong((long)((long)goldPricePresent - (long)goldBasePrice*Item.SellPercentage));
            var goldSellPrice = new SecureLong((long)((long)goldPricePresent * Item.SellPercentage));
            goldDiff = (SecureLong)((long)goldDiff - (long)goldBasePrice < (long)goldSellPrice
                ? goldSellPrice.GetValue()
                : (long)goldDiff - (long)goldBasePrice);
            // Same formula as the defense-point price, but the floor is 1 gold.
            goldDiff = (long)goldDiff < 1 ? (SecureLong)1L : goldDiff;
            goldDiff = new SecureLong((long)((long)goldDiff * weaponMultiplier));
            
            tileLeft.ShowDefensePrice(data.IconName, defenseUnit.Level + 1, goldDiff, defensePointDiff);
            tileLeft.Refresh();
        }
        
        public override void Open()
        {
            // tutorialMode has to be decided before the buttons are set up, because
            // SetupPreTutorial at the end swaps the gold button's setup for the free one.
            if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social) == 4)
            {
                tutorialMode = true;
            }
            
            // The cards must exist before base.Open and before SetupButtons and SetSlotDesign.
            // Those read the left card's prices and the unit stats.
            InitializeCrafting();
            
            base.Open();
            
            if (essenceTypePanel != null)
            {
                essenceTypePanel.DefaultMaterial.Name = "SocialForgingdefencepoints_02";
            }
            
            headlineLabel.Text = Localization.Get("popupsubhead_defense_compare");
            
            if (leftLabel != null && rightLabel != null)
            {
                leftLabel.Text = Localization.Get("tilestate_new");
                rightLabel.Text = Localization.Get("tilestate_current");
            }
            
            // Both purchase buttons share one handler, which picks gold or defense points from the
            // button's ActionState. Open subscribes on every call, and Close removes these
            // handlers again; without that, a reopened popup would run UpgradeUnit more than once
            // per press.
            buttonBar[0].Released += UpgradeUnit;            
            buttonBar[1].Released += UpgradeUnit;            
            SetupButtons();
            
            HeaderText = Localization.Get("button_upgrade_noamount");
            
            SetSlotDesign();

            // The first display shows final values at once, so no counting animation is pending.
            isBusy = false;
            
            pageUpdated = true;

            SetupPreTutorial();
        }

        public override void Close()
        {
            base.Close();
            
            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= UpgradeUnit;            
            }
            if (buttonBar[1] != null)
            {
                buttonBar[1].Released -= UpgradeUnit;            
            }
            
            // Tutorial highlight and input lists are static on BaseElement. They are cleared here
            // so the rest of the UI accepts input again after the popup closes.
            if (tutorialMode)
            {
                BaseElement.HighlightElements = null;
                BaseElement.ActiveInputElements = null;
                tutorialMode = false;
            }
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Runs only after a successful upgrade. Each visible row's left value rises linearly
            // from 0 to its new stat over CountingTime seconds. For a stat of 500, after 0.5 s it
            // shows 500 * 0.5 / 1.25 = 200.
            if (isBusy)
            {
                if (playWheelSound)
                {
                    playWheelSound = false;
                    // The flag is cleared before the sound plays, so the sound plays once per
                    // upgrade and not once per frame.
                    Sound.Play("Upgrade_spend");
                }

                currentCountingTime += Time.Delta;
                
                // The wheel turns 100 rotation units per second while counting.
                craftingWheelPanel.DefaultMaterial.Rotation += Time.Delta * 100;
                
                for (var i = 0; i < buffCountingMaxValue.Length; i++)
                {
                    // Rows 2 and 3 have a maximum of 0 and a value of 0. They take the else branch
                    // on the first frame and are marked finished right away, so only the health
                    // and damage rows decide when counting ends.
                    if (buffCountingValue[i] < buffCountingMaxValue[i])
                    {
                        buffCountingValue[i] = (buffCountingMaxValue[i] * currentCountingTime) / CountingTime;

                        if (buffCountingValue[i] > buffCountingMaxValue[i])
                        {
                            buffCountingValue[i] = buffCountingMaxValue[i];       
                        }
                        
                        leftBuffValueLabels[i].Text = ValueHelper.GetValue((long)Math.Round(buffCountingValue[i]), 2).ToString();
                    }
                    else
                    {
                        leftBuffValueLabels[i].Text = ValueHelper.GetValue((int) buffCountingMaxValue[i], 2);
                        buffCountingFinished[i] = true;
                    }
                }

                var countingFlagCount = 0;
                for (var i = 0; i < buffCountingFinished.Length; i++)
                {
                    if (buffCountingFinished[i])
                    {
                        countingFlagCount++;
                    }
                }
                
                // isBusy clears only once all four rows are flagged finished.
                isBusy = countingFlagCount != buffCountingFinished.Length;
            }

            // Buttons stay disabled during the animation, so a second purchase cannot start before
            // the counting ends; the tutorial's free upgrade needs no gold.
            buttonBar[0].Enable = isBusy ? false : canAffordWithGold || buttonBar[0].ActionState == ActionButtonState.Free;
            buttonBar[1].Enable = isBusy ? false : canAffordWithDefensePoints;
            buttonBar[3].Enable = !isBusy;
        }

        private void UpgradeUnit(BaseControl sender)
        {
            // The level rises only when the chosen payment succeeds. A Free press outside tutorial
            // state 4 does nothing.
            var levelUp = false;

            var defCard = LeftCard as DefenseEnemyTile;
            if (defCard != null)
            {
                var button = sender as ActionButton;
                if (button.ActionState == ActionButtonState.Gold)
                {
                    if (rootScene.BuyForGold(defCard.GoldPrice, (int)Soulcraft.Tracking.TrackingDefenseShop.Crafting))
                    {
                        levelUp = true;
                    }
                }
                else if (button.ActionState == ActionButtonState.DefensePoints)
                {
                    if (rootScene.BuyForDefensePoints(defCard.SoulPrice, (int)Soulcraft.Tracking.TrackingDefenseShop.Crafting))
                    {
                        levelUp = true;
                    }
                }
                else if (button.ActionState == ActionButtonState.Free)
                {
                    if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social) == 4)
                    {
                        // Moving the tutorial from state 4 to 5 makes this free upgrade a one-time
                        // event. A later Open no longer enters tutorialMode.
                        rootScene.AccountData.SetTutorialState(DynamicTutorialId.Social, 5);
                        levelUp = true;
                        SetupPostTutorial();
                    }
                }
                
                if (levelUp)
                {
                    // The level is changed on the player's stored defense unit and saved straight
                    // away, before the cards are rebuilt from it.
                    var defDefenseUnit = rootScene.Player.DefenseUnits[WaveId];
                    defDefenseUnit.Level = defDefenseUnit.Level + 1;
                    rootScene.AccountData.Save();
                }
            }

            if (levelUp)
            {
                // Rebuilding the cards from the new level moves the old preview to the right card
                // and computes the next level's preview and prices. SetSlotDesign then resets the
                // counters to 0 so UpdateControl can animate the new values.
                InitializeCrafting();
                
                SetSlotDesign();
                
                isBusy = true;
                playWheelSound = true;
                currentCountingValue = 0;
                currentCountingTime = 0;
                SetupButtons();
            }
        }

        /// <summary>
        /// Does nothing until the left card has a unit, that is, until InitializeCrafting has run.
        /// The affordability flags set here are kept in fields because UpdateControl re-enables the
        /// buttons from them after the animation.
        /// </summary>
        private void SetupButtons()
        {
            var defCard = LeftCard as DefenseEnemyTile;
            if (defCard.Unit == null)
            {
                return;
            }

            var goldPriceString = ValueHelper.GetValue((long)defCard.GoldPrice, 2);
            rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, (SecureLong)defCard.GoldPrice.GetValue());
            buttonBar[0].ButtonLabel.Text = Localization.Get("button_upgrade", goldPriceString);
            // The button is enabled only if the player has enough gold and the displayed unit is
            // at most level 90. Above that, neither purchase button can be pressed.
            buttonBar[0].Enable = canAffordWithGold = (long) rootScene.AccountData.Gold >= defCard.GoldPrice.GetValue() && defCard.Unit.Level <= 90;

            var soulPriceString = ValueHelper.GetValue((long)defCard.SoulPrice, 2);
            rootScene.SetupButton(buttonBar[1], ActionButtonState.DefensePoints, (SecureLong)defCard.SoulPrice.GetValue());
            buttonBar[1].ButtonLabel.Text = Localization.Get("button_upgrade", soulPriceString);
            buttonBar[1].Enable = canAffordWithDefensePoints = (long) rootScene.Player.DefensePoints >= defCard.SoulPrice.GetValue() && defCard.Unit.Level <= 90;
        }

        /// <summary>
        /// Only health and damage are compared. The left labels first show the final preview
        /// values, and the counters are reset here, so an animation started after this call counts
        /// those rows up from 0.
        /// </summary>
        private void SetSlotDesign()
        {
            buffNameLabels[0].Text = Localization.Get("buff_health");
            leftBuffValueLabels[0].Text = ValueHelper.GetValue((long)previewUnit.MaxHealth, 2);
            rightBuffValueLabels[0].Text = ValueHelper.GetValue((long)unit.MaxHealth, 2);
            rightBuffValueLabels[0].Visible = true;
            leftBuffValueLabels[0].Visible = true;
            buffCountingMaxValue[0] = previewUnit.MaxHealth;
            buffCountingFinished[0] = false;
            buffCountingValue[0] = 0;
            
            buffNameLabels[1].Text = Localization.Get("buff_damage");
            leftBuffValueLabels[1].Text = ValueHelper.GetValue((long)previewUnit.Damage, 2);
            rightBuffValueLabels[1].Text = ValueHelper.GetValue((long)unit.Damage, 2);
            rightBuffValueLabels[1].Visible = true;
            leftBuffValueLabels[1].Visible = true;
            buffCountingMaxValue[1] = previewUnit.Damage;
            buffCountingFinished[1] = false;
            buffCountingValue[1] = 0;           
            
            rightBuffValueLabels[2].Visible = false;
            leftBuffValueLabels[2].Visible = false;
            buffNameLabels[2].Visible = false;
            
            rightBuffValueLabels[3].Visible = false;
            leftBuffValueLabels[3].Visible = false;
            buffNameLabels[3].Visible = false;
        }

        /// <summary>
        /// Only a press from a button in the Back state leaves. It closes this popup and reopens
        /// ParentPopup; any other sender is ignored.
        /// </summary>
        public override void OnBack(BaseControl sender)
        {
            if (sender != null && (sender as ActionButton).ActionState == ActionButtonState.Back)
            {
                rootScene.ClosePopupScene();
                rootScene.OpenPopupScene(ParentPopup);
            }
        }

        /// <summary>
        /// Runs after SetupButtons and overrides the gold button as a free upgrade with price 0.
        /// The button's input is then limited to that button, and it is highlighted together with
        /// the current-unit card, the hint and the pointing finger.
        /// </summary>
        private void SetupPreTutorial()
        {
            if (tutorialMode)
            {
                BaseElement.HighlightElements = new List<BaseElement>();
                BaseElement.ActiveInputElements = new List<BaseElement>();
                
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, (SecureLong)0, false);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_upgrade_noamount");
                BaseElement.HighlightElements.Add(buttonBar[0]);
                BaseElement.ActiveInputElements.Add(buttonBar[0]);
                BaseElement.HighlightElements.Add(RightCard);
                rootScene.TutorialFinger.Point(buttonBar[0]);
                rootScene.TutorialHint.Show(Localization.Get("tutorial_social_defender_craft"));
                BaseElement.HighlightElements.Add(rootScene.TutorialHint);
                BaseElement.HighlightElements.Add(rootScene.TutorialFinger);
                rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
            }
        }

        /// <summary>
        /// After the free upgrade, the highlight moves to the new preview card and the fourth
        /// button. Input is limited to that button, which UpdateControl enables again once counting
        /// finishes.
        /// </summary>
        private void SetupPostTutorial()
        {
            if (tutorialMode)
            {
                BaseElement.HighlightElements = new List<BaseElement>();
                BaseElement.ActiveInputElements = new List<BaseElement>();
                BaseElement.HighlightElements.Add(LeftCard);
                BaseElement.HighlightElements.Add(buttonBar[3]);
                BaseElement.ActiveInputElements.Add(buttonBar[3]);
                rootScene.TutorialFinger.Point(buttonBar[3]);
                BaseElement.HighlightElements.Add(rootScene.TutorialFinger);
                rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
            }
        }

        /// <summary>
        /// Duration in seconds of the stat counting animation after an upgrade.
        /// </summary>
        private const float CountingTime = 1.25f;

        /// <summary>
        /// unit is the current-level unit shown on the right card. previewUnit is the next-level
        /// unit on the left card, whose stats SetSlotDesign and the counting animation use.
        /// </summary>
        private BaseUnit unit;
        private BaseUnit previewUnit;

        private Label[] rightBuffValueLabels;
        private Label[] leftBuffValueLabels;
        private Label[] buffNameLabels;
        private Panel essenceTypePanel;
        private Panel craftingWheelPanel;
        
        private int currentSlotIndex;
        /// <summary>
        /// True from a successful upgrade until every counting row is finished. While it is set,
        /// all purchase buttons and the fourth button stay disabled.
        /// </summary>
        private bool isBusy;
        private bool canAffordWithDefensePoints;
        private bool canAffordWithGold;
        
        private float currentCountingValue;
        private float currentCountingTime;
        private bool playWheelSound;
        /// <summary>
        /// Per row: the value currently displayed, the target it counts up to, and whether that row
        /// has reached its target.
        /// </summary>
        private float[] buffCountingValue;
        private float[] buffCountingMaxValue;
        private bool[] buffCountingFinished;
        
        private Label headlineLabel;
        private Label leftLabel;
        private Label rightLabel; 
        
        /// <summary>
        /// Set in Open when the social tutorial is at state 4, and cleared in Close together with
        /// the static highlight lists.
        /// </summary>
        private bool tutorialMode;
    }
}
