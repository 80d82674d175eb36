/*
 * A crafting popup that lets the player either upgrade an item by one level with Light essence or
 * roll a new buff for its next empty slot with the other essence types, comparing current and
 * resulting values side by side. Setting Item computes the essence prices. InitializeCrafting
 * builds the two compare cards and should run before Open, which lays out the buff rows and the
 * buttons and wires the action button. Each press of that button pays in essence or gold through
 * OnReroll, refreshes the rows and restarts a counting animation that UpdateControl advances every
 * frame. OnBack commits a rolled buff, saves and returns to the parent EssencePopup.
 */
using System;

using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.AttributeModifiers;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Engine.Achievements;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Tutorial;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

using UITile = Soulcraft.UI.Scenes.Tiles.BaseTile;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class CraftPopup : BaseDetailPopup
    {
        public EssenceType Type { get; set; }
        /// <summary>
        /// Assigning an item immediately recomputes both essence prices from its buff count and
        /// level, so the value must not be null.
        /// </summary>
        public Item Item
        {
            get { return item; }
            set
            {
                item = value;
                RefreshCraftingItem();
            }
        }

        public BaseBuff BuffToAdd { get; set; }
        public EssencePopup ParentPopup { get; set; }

        /// <summary>
        /// Time over which a counted value climbs from zero to its target, in the same units as
        /// Time.Delta accumulated in UpdateControl.
        /// </summary>
        private const float CountingTime = 1.25f;

        private Item item;
        private Label[] rightBuffValueLabels;
        private Label[] leftBuffValueLabels;
        private Label[] buffNameLabels;

        private Panel essenceTypePanel;
        private Panel craftingWheelPanel;

        /// <summary>
        /// Row index being animated: for Light the last buff of the upgraded preview, otherwise the
        /// first empty row, which equals the current buff count.
        /// </summary>
        private int currentSlotIndex;
        /// <summary>
        /// While true, UpdateControl spins the wheel, counts values up and keeps the action and
        /// close buttons disabled.
        /// </summary>
        private bool isBusy;
        private float currentCountingValue;
        private float currentCountingTime;
        private bool playWheelSound;

        /// <summary>
        /// Per-row counted values and finished flags for the Light upgrade animation; SetSlotDesign
        /// resizes both to the preview item's buff count.
        /// </summary>
        private float[] buffCountingValue;
        private bool[] buffCountingFinished;

        /// <summary>
        /// Clone of Item used to show the result: upgraded by one level for Light, or the copy a
        /// new buff was rolled from for other essences.
        /// </summary>
        private Item previewItem;
        private SecureLong rerollCost;
        /// <summary>
        /// Enable state captured at the end of SetupButtons, because UpdateControl rewrites the
        /// button's Enable every frame.
        /// </summary>
        bool rerollEnabled;
        private SecureLong improveUpgradeCost;
        /// <summary>
        /// Essence price of the next action; requiredEssenceAddBuff is -1 when the item already has
        /// four buffs, and readers clamp it to 0.
        /// </summary>
        private SecureLong requiredEssenceUpgrade;
        private SecureLong requiredEssenceAddBuff;
        /// <summary>
        /// Gold needed to buy the essence the player lacks; zero or less means the player holds
        /// enough.
        /// </summary>
        private SecureLong costToFill;

        /// <summary>
        /// True from InitializeCrafting until the end of Open, so the first layout shows the craft
        /// offer instead of a reroll.
        /// </summary>
        private bool isInitial;

        private Label headlineLabel;
        /// <summary>
        /// Set by SetupButtons when the action button offers a gold-paid reroll, which makes
        /// OnReroll skip the gold-fill path.
        /// </summary>
        private bool isReroll;
        private Label leftLabel;
        private Label rightLabel;

        public CraftPopup()
            : this(false, ButtonFlags.EssenceCraft)
        {
        }

        public CraftPopup(bool constructFromContent)
            : this(constructFromContent, ButtonFlags.EssenceCraft)
        {
        }

        public CraftPopup(bool constructFromContent, ButtonFlags setButtonFlags)
            : base(constructFromContent, setButtonFlags)
        {
            // Content layout name; AssignReferences later finds the labels and panels in it by
            // their child names.
            this.contentName = "ForgeCompare";

            // Four entries each, matching the four labelled rows BuffLabel1 to BuffLabel4 looked
            // up in AssignReferences.
            this.buffNameLabels = new Label[4];
            this.rightBuffValueLabels = new Label[4];
            this.leftBuffValueLabels = new Label[4];

            this.buffCountingValue = new float[4];
            this.buffCountingFinished = new bool[4];

            // Registers this popup under the CraftPopup identifier so hooks can reach it.
            HookManager.RegisterElement(UIElementIdentifier.CraftPopup, this);
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // Child names are 1-based while the arrays are 0-based, hence i + 1.
            for (int i = 0; i < 4; i++)
            {
                this.buffNameLabels[i] = this.GetChild<Label>("BuffLabel" + (i + 1), true);
                this.rightBuffValueLabels[i] = this.GetChild<Label>("BuffValueRight" + (i + 1), true);
                this.leftBuffValueLabels[i] = this.GetChild<Label>("BuffValueLeft" + (i + 1), true);
            }

            this.essenceTypePanel = this.GetChild<Panel>("EssenceIcon", true);
            this.craftingWheelPanel = this.GetChild<Panel>("ForgingWheel", true);

            this.headlineLabel = this.GetChild<Label>("HeadlineItemCompare", true);
            this.leftLabel = this.GetChild<Label>("LeftLabel", true);
            this.rightLabel = this.GetChild<Label>("RightLabel", true);
        }

        /// <summary>
        /// Builds the compare cards and relies on Item having been set, because it reads
        /// requiredEssenceUpgrade and requiredEssenceAddBuff computed by the Item setter.
        /// </summary>
        public void InitializeCrafting()
        {
            this.isInitial = true;

            // The right card always shows the item as it currently is.
            ItemTile equippedTile = this.rootScene.GetClonedTile<ItemTile>();
            equippedTile.Item = this.Item;
            this.RightCard = equippedTile;

            this.previewItem = this.Item.Clone() as Item;

            if (this.Type == EssenceType.Light)
            {
                ItemTile upgradedTile = this.rootScene.GetClonedTile<ItemTile>();

                // Light shows the item one level higher on the left card, with an essence counter
                // such as "12 / 30", in gold when costToFill from the last cost calculation is
                // positive.
                this.previewItem.Upgrade(1);
                upgradedTile.Item = this.previewItem;
                upgradedTile.IsUpgraded = true;
                upgradedTile.SetupTileWithEssence(EssenceType.Light, $"{this.rootScene.Player.Essences[(int)Type - 1]} / {this.requiredEssenceUpgrade}", costToFill > 0 ? Color.Gold : Color.White);
                upgradedTile.Refresh();
                this.LeftCard = upgradedTile;
            }
            else
            {
                // Other essences show an essence tile with the add-buff price; the -1 sentinel for
                // a full item is shown as 0.
                EssenceTile essenceTile = this.rootScene.GetClonedTile<EssenceTile>();
                essenceTile.Type = this.Type;
                essenceTile.CraftingCost = this.requiredEssenceAddBuff >= 0 ? this.requiredEssenceAddBuff : 0;
                essenceTile.Refresh();
                this.LeftCard = essenceTile;
            }
        }

        public override void Open()
        {
            base.Open();

            if (this.essenceTypePanel != null)
            {
                // Picks the panel material by essence, for example "EssenceFire" when Type is
                // Fire.
                this.essenceTypePanel.DefaultMaterial.Name = "Essence" + this.Type;
            }

            if(this.Type == EssenceType.Light)
            {
                this.headlineLabel.Text = Localization.Get("popupsubhead_item_compare");

                if(leftLabel != null && rightLabel != null)
                {
                    this.leftLabel.Text = Localization.Get("tilestate_new");
                    this.rightLabel.Text = Localization.Get("tilestate_current");
                }
            }
            else
            {
                this.headlineLabel.Text = Localization.Get("popuphead_crafting");
                this.leftLabel.Text = "";
                this.rightLabel.Text = "";
            }

            // A handler is added on each Open and removed by Close, so Open and Close have to stay
            // paired or OnReroll would run more than once per press.
            this.buttonBar[0].Released += this.OnReroll;

            // SetupButtons runs while isInitial is still true, so the first layout offers the
            // craft price rather than a reroll.
            this.SetupButtons();
            this.HeaderText = this.Item.Name;
            
            // Header colour follows the buff count: one buff white, two blue, three purple, four
            // gold; any other count leaves the colour unchanged.
            switch (this.Item.BuffList.Count)
            {
                case 1:
                    this.HeaderLabel.FontColor = Color.White;
                    break;

                case 2:
                    this.HeaderLabel.FontColor = UITile.TileColor_Blue;
                    break;

                case 3:
                    this.HeaderLabel.FontColor = UITile.TileColor_Purple;
                    break;

                case 4:
                    this.HeaderLabel.FontColor = UITile.TileColor_Gold;
                    break;
            }

            // SetSlotDesign ends by setting isBusy, so the tutorial branch below decides whether
            // the animation actually plays on open.
            this.SetSlotDesign();

            // In the tutorial step that opens this popup the counting animation starts at once;
            // otherwise the rows stay static.
            if (this.rootScene.Player.TutorialState == MenuTutorialState.Menu2_OpenCraftPopup)
            {
                this.isBusy = true;
                this.playWheelSound = true;
                this.currentCountingValue = 0.0f;
                this.currentCountingTime = 0.0f;
            }
            else
            {
                this.isBusy = false;
            }

            // Cleared only after SetSlotDesign and SetupButtons, so both saw the initial state.
            this.isInitial = false;
            this.pageUpdated = true;
        }

        public override void Close()
        {
            base.Close();

            if (this.buttonBar[0] != null)
            {
                this.buttonBar[0].Released -= this.OnReroll;
            }
        }

        /// <summary>
        /// Advances the counting animation each frame and then derives the button states from
        /// isBusy and rerollEnabled.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();

            if (this.isBusy)
            {
                // The sound plays once per animation, on its first frame.
                if (this.playWheelSound)
                {
                    this.playWheelSound = false;
                    Sound.Play("Upgrade_spend");
                }

                this.currentCountingTime += Time.Delta;

                this.craftingWheelPanel.DefaultMaterial.Rotation += Time.Delta * 100;

                if (this.Type == EssenceType.Light)
                {
                    // Each row of the upgraded preview counts up linearly: modifier 40 at 0.5 time
                    // units gives 40 * 0.5 / 1.25 = 16, and at 1.25 it reaches 40 and is clamped
                    // there.
                    for (int i = 0; i < this.previewItem.BuffList.Count; i++)
                    {
                        if (this.buffCountingValue[i] < this.previewItem.BuffList[i].Modifier)
                        {
                            this.buffCountingValue[i] = (this.previewItem.BuffList[i].Modifier * this.currentCountingTime) / CraftPopup.CountingTime;

                            if (this.buffCountingValue[i] > this.previewItem.BuffList[i].Modifier)
                            {
                                this.buffCountingValue[i] = this.previewItem.BuffList[i].Modifier;
                            }

                            this.leftBuffValueLabels[i].Text = ValueHelper.GetValue((long)Math.Round(this.buffCountingValue[i]), 2).ToString();
                        }
                        else
                        {
                            this.leftBuffValueLabels[i].Text = this.previewItem.BuffList[i].GetDisplayValue();
                            this.buffCountingFinished[i] = true;
                        }
                    }

                    // The Light animation ends only when every row is finished; with no buffs the
                    // array is empty and it ends at once.
                    int finishCount = 0;
                    for (int i = 0; i < this.buffCountingFinished.Length; i++)
                    {
                        if (this.buffCountingFinished[i])
                        {
                            finishCount++;
                        }
                    }

                    this.isBusy = finishCount != this.buffCountingFinished.Length;
                }
                else if (this.BuffToAdd != null)
                {
                    // The rolled buff counts up the same way in the first empty row, and when it
                    // reaches its modifier the row gets the buff's short name and display value.
                    if (this.currentCountingValue < this.BuffToAdd.Modifier)
                    {
                        this.currentCountingValue = (this.BuffToAdd.Modifier * this.currentCountingTime) / CraftPopup.CountingTime;

                        if (this.currentCountingValue > this.BuffToAdd.Modifier)
                        {
                            this.currentCountingValue = this.BuffToAdd.Modifier;
                        }

                        this.rightBuffValueLabels[this.currentSlotIndex].Text = ValueHelper.GetValue((long)Math.Round(this.currentCountingValue), 2).ToString();
                    }
                    else
                    {
                        this.isBusy = false;
                        this.buffNameLabels[this.currentSlotIndex].Text = Localization.Get(this.BuffToAdd.Name + "_short");
                        this.rightBuffValueLabels[this.currentSlotIndex].Text = this.BuffToAdd.GetDisplayValue();
                    }
                }
            }

            if (this.Type == EssenceType.Light)
            {
                // Light upgrades stop once the next level would reach 70: level 68 gives 69 < 70
                // and stays enabled, level 69 gives 70 and disables. The value is combined with
                // itself, so once false it stays false until SetupButtons runs again.
                this.rerollEnabled = this.rerollEnabled && this.Item.Level + 1 < 70;
            }

            // Button 0 is the action button and button 3 closes the popup; both are disabled while
            // counting.
            this.buttonBar[0].Enable = !this.isBusy && this.rerollEnabled;
            this.buttonBar[3].Enable = !this.isBusy;
        }

        /// <summary>
        /// Pays for the current action and applies it to the item or to a preview.
        /// </summary>
        private void OnReroll(BaseControl sender)
        {
            bool spent = false;

            // Light upgrades either buy the missing essence with gold (BuyForGold with costToFill)
            // or spend held essence directly.
            if (this.Type == EssenceType.Light)
            {
                if (this.costToFill > 0)
                {
                    if (this.rootScene.BuyForGold(this.costToFill, 12, (int)this.Type))
                    {
                        spent = true;
                        // After buying the gap, the required amount is subtracted and clamped at
                        // zero, so all held essence of this type is used up.
                        this.rootScene.Player.Essences[(int)this.Type - 1] -= this.requiredEssenceUpgrade;

                        if (this.rootScene.Player.Essences[(int)this.Type - 1] < 0)
                        {
                            this.rootScene.Player.Essences[(int)this.Type - 1] = 0;
                        }
                    }
                }
                else
                {
                    spent = true;
                    this.rootScene.Player.Essences[(int)this.Type - 1] -= this.requiredEssenceUpgrade;

                    if (this.rootScene.Player.Essences[(int)this.Type - 1] < 0)
                    {
                        this.rootScene.Player.Essences[(int)this.Type - 1] = 0;
                    }
                }

                if (spent)
                {
                    // Light changes Item immediately; RefreshCraftingItem then recomputes the
                    // prices for the new level before the buttons are rebuilt.
                    this.Item.Upgrade(1);
                    this.RefreshCraftingItem();

                    this.rootScene.SaveAccountData = true;

                    ((this.RightCard as ItemTile)).Item = this.Item;
                }
            }
            else
            {
                // On the first craft, when essence is short and the button is not a reroll, the
                // gap is bought with gold.
                if (this.costToFill > 0 && !this.isReroll)
                {
                    if (this.rootScene.BuyForGold(this.costToFill, 12, (int)this.Type))
                    {
                        spent = true;
                        this.rootScene.Player.Essences[(int)this.Type - 1] -= this.requiredEssenceUpgrade;

                        if (this.rootScene.Player.Essences[(int)this.Type - 1] < 0)
                        {
                            this.rootScene.Player.Essences[(int)this.Type - 1] = 0;
                        }
                    }
                }
                else
                {
                    // Otherwise a Gold-state button is a reroll paid with the level-based reroll
                    // cost, while an essence-state button spends essence; after the first craft
                    // SetupButtons switches the button to Gold.
                    this.rerollCost = this.rootScene.GetRerollCost(this.rootScene.Player.Level);

                    if (buttonBar[0].ActionState == ActionButtonState.Gold)
                    {
                        if (this.rootScene.BuyForGold(this.rerollCost, 13, (int)this.Type))
                        {
                            spent = true;
                        }
                    }
                    else
                    {
                        spent = true;

                        this.rootScene.Player.Essences[(int)this.Type - 1] -= this.requiredEssenceUpgrade;
                        if (this.rootScene.Player.Essences[(int)this.Type - 1] < 0)
                        {
                            this.rootScene.Player.Essences[(int)this.Type - 1] = 0;
                        }
                    }
                }

                if (spent)
                {
                    // Item itself is not changed here; the rolled buff is held in BuffToAdd until
                    // OnBack adds it to Item.
                    this.previewItem = this.Item.Clone() as Item;
                    this.BuffToAdd = this.previewItem.CreateBuffByEssenceType(this.Type, true);
                }
            }

            if (spent)
            {
                // Rebuilds the rows for the new state and starts the animation again.
                this.SetSlotDesign();

                if (this.Type == EssenceType.Light)
                {
                    ((this.LeftCard as ItemTile)).Item = this.previewItem;
                }
                else
                {
                    ((this.RightCard as ItemTile)).Item = this.previewItem;
                    ((this.RightCard as ItemTile)).DefaultMaterial.BlendColor = UITile.TileColor_DarkBlue;
                    ((this.RightCard as ItemTile)).SetEquippedVisible();
                }

                this.isBusy = true;
                this.playWheelSound = true;
                // currentCountingValue has to restart at zero so the rolled buff counts up from
                // zero; the Light path uses buffCountingValue, which SetSlotDesign resets.
                this.currentCountingValue = 0.0f;
                this.currentCountingTime = 0.0f;

                this.SetupButtons();
            }
        }

        /// <summary>
        /// Rebuilds the action button from current prices and holdings and sets up the close button
        /// after the first layout.
        /// </summary>
        private void SetupButtons()
        {
            this.isReroll = false;
            this.rerollCost = this.rootScene.GetRerollCost(this.rootScene.Player.Level);

            // With positive costToFill the action button shows a gold price for the missing
            // essence.
            if (this.SetCostToFill())
            {
                // CostToFill
                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, this.costToFill, true);

                if (this.Type == EssenceType.Light)
                {
                    this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_upgrade", this.costToFill.ToString());
                }
                else
                {
                    // After the first craft the other essences offer a gold reroll instead of a
                    // craft.
                    if (isInitial)
                    {
                        this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_craft", this.costToFill.ToString());
                    }
                    else
                    {
                        // EssenceToReroll
                        this.isReroll = true;
                        this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, this.rerollCost, true);
                        this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_craft_reroll", this.rerollCost.ToString());
                        this.buttonBar[0].Enable = this.rootScene.AccountData.Gold >= this.rerollCost;
                    }
                }

                // Enables the button only when account gold covers costToFill; this runs after the
                // branch above, so it is the state this gold-fill case leaves.
                this.buttonBar[0].Enable = this.rootScene.AccountData.Gold >= this.costToFill;
            }
            else
            {
                // EssenceForUpgradeOrAddBuffAvailable
                SecureLong requiredEssenceForAction = this.requiredEssenceAddBuff >= 0 ? this.requiredEssenceAddBuff : 0;

                if (this.Type == EssenceType.Light)
                {
                    this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.EssenceLight, this.requiredEssenceUpgrade, true);
                    this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_upgrade", this.requiredEssenceUpgrade.ToString());
                }
                else
                {
                    // The first craft is priced in the matching essence type; later presses become
                    // gold rerolls.
                    if (this.isInitial)
                    {
                        switch (this.Type)
                        {
                            case EssenceType.Fire:
                                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.EssenceFire, requiredEssenceForAction, true);
                                break;

                            case EssenceType.Earth:
                                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.EssenceEarth, requiredEssenceForAction, true);
                                break;

                            case EssenceType.Water:
                                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.EssenceWater, requiredEssenceForAction, true);
                                break;

                            case EssenceType.Air:
                                this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.EssenceAir, requiredEssenceForAction, true);
                                break;
                        }
                    }
                    else
                    {
                        this.isReroll = true;
                        this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Gold, this.rerollCost, true);
                        this.buttonBar[0].ButtonLabel.Text = Localization.Get("button_craft_reroll", this.rerollCost.ToString());
                        this.buttonBar[0].Enable = this.rootScene.AccountData.Gold >= this.rerollCost;
                    }
                }
            }

            if (this.Type == EssenceType.Light)
            {
                // Refreshes the Light preview card's counter, for example "12 / 30", in gold when
                // essence is short.
                string content = this.rootScene.Player.Essences[(int)this.Type - 1] + " / " + this.requiredEssenceUpgrade;

                if (this.LeftCard is ItemTile)
                {
                    Color fontColor = this.costToFill > 0 ? Color.Gold : Color.White;
                    
                    ((this.LeftCard as ItemTile)).SetupTileWithEssence(EssenceType.Light, content, fontColor);
                    ((this.LeftCard as ItemTile)).Refresh();
                }
            }

            // Captured here so UpdateControl can re-enable the button after each animation; an
            // unaffordable button gets a red label.
            this.rerollEnabled = this.buttonBar[0].Enable;
            if (this.rerollEnabled)
            {
                this.buttonBar[0].ButtonLabel.FontColor = Color.White;
            }
            else
            {
                this.buttonBar[0].ButtonLabel.FontColor = Color.Red;
            }

            this.buttonBar[0].SoundName = "sell_item";

            // Close popup
            if (this.buttonBar[3] != null && !this.isInitial)
            {
                switch (this.Type)
                {
                    case EssenceType.Fire:
                        this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.EssenceFire, 0, false);
                        break;

                    case EssenceType.Earth:
                        this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.EssenceEarth, 0, false);
                        break;

                    case EssenceType.Water:
                        this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.EssenceWater, 0, false);
                        break;

                    case EssenceType.Air:
                        this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.EssenceAir, 0, false);
                        break;

                    case EssenceType.Light:
                        this.rootScene.SetupButton(this.buttonBar[3], ActionButtonState.EssenceLight, 0, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Lays out the four buff rows and resets the animation state; for Light it also rebuilds
        /// the upgraded preview from Item.
        /// </summary>
        private void SetSlotDesign()
        {
            if(this.Type == EssenceType.Light)
            {
                this.previewItem = this.Item.Clone() as Item;
                this.previewItem.Upgrade(1);

                // For Light the counting arrays are resized to the preview's buff count, so
                // UpdateControl's finish check covers exactly those rows.
                this.buffCountingValue = new float[this.previewItem.BuffList.Count];
                this.buffCountingFinished = new bool[this.previewItem.BuffList.Count];

                for (int i = 0; i < this.previewItem.BuffList.Count; i++)
                {
                    this.buffCountingValue[i] = 0.0f;
                    this.buffCountingFinished[i] = false;
                }

                this.currentSlotIndex = this.previewItem.BuffList.Count - 1;
                
            }
            else
            {
                // The next buff goes into the first empty row: an item with two buffs uses row
                // index 2.
                this.currentSlotIndex = this.Item.BuffList.Count;
                this.currentCountingValue = 0.0f;
            }

            // Rows holding an existing buff show its current value on the right in white and hide
            // the left value.
            for (int i = 0; i < this.rightBuffValueLabels.Length; i++)
            {
                if (i < this.Item.BuffList.Count)
                {
                    this.buffNameLabels[i].Text = Localization.Get(this.Item.BuffList[i].Name + "_short");
                    this.buffNameLabels[i].Visible = true;
                    this.buffNameLabels[i].FontColor = Color.White;

                    this.rightBuffValueLabels[i].Text = this.Item.BuffList[i].GetDisplayValue();
                    this.rightBuffValueLabels[i].FontColor = Color.White;
                    this.rightBuffValueLabels[i].Visible = true;
                    this.leftBuffValueLabels[i].Visible = false;
                }
                else
                {
                    // For other essences the first empty row shows a placeholder that reads
                    // differently before and after the first craft.
                    if (Type != EssenceType.Light && this.currentSlotIndex == i)
                    {
                        this.buffNameLabels[i].Visible = true;
                        this.buffNameLabels[i].Text = this.isInitial ? Localization.Get("popuptext_crafting_init") : Localization.Get("popuptext_crafting_busy");

                        // Row colours mirror the header colours: row index 1 blue, 2 purple, 3
                        // gold, the same as an item with two, three or four buffs.
                        switch (this.currentSlotIndex)
                        {
                            case 1:
                                this.buffNameLabels[i].FontColor = UITile.TileColor_Blue;
                                this.rightBuffValueLabels[i].FontColor = UITile.TileColor_Blue;
                                break;

                            case 2:
                                this.buffNameLabels[i].FontColor = UITile.TileColor_Purple;
                                this.rightBuffValueLabels[i].FontColor = UITile.TileColor_Purple;
                                break;

                            case 3:
                                this.buffNameLabels[i].FontColor = UITile.TileColor_Gold;
                                this.rightBuffValueLabels[i].FontColor = UITile.TileColor_Gold;
                                break;
                        }

                        this.rightBuffValueLabels[i].Visible = true;

                        // Before the first craft the value cell stays blank; later it keeps the
                        // text written by the previous animation.
                        if (this.isInitial)
                        {
                            this.rightBuffValueLabels[i].Text = "";
                        }
                    }
                    else
                    {
                        this.buffNameLabels[i].Visible = false;
                        this.rightBuffValueLabels[i].Visible = false;
                    }

                    this.leftBuffValueLabels[i].Visible = false;
                }
            }

            // Light shows the upgraded values on the left in green next to the current values on
            // the right.
            if(this.Type == EssenceType.Light)
            {
                var list = this.previewItem.BuffList;
                for (int i = 0; i < this.leftBuffValueLabels.Length; i++)
                {
                    if(i < list.Count)
                    {
                        this.leftBuffValueLabels[i].Text = list[i].GetDisplayValue();
                        this.leftBuffValueLabels[i].Visible = true;

                        if(Type == EssenceType.Light)
                        {
                            this.leftBuffValueLabels[i].FontColor = Color.Green;
                        }
                        else
                        {
                            this.leftBuffValueLabels[i].FontColor = this.currentSlotIndex == i ? this.buffNameLabels[i].FontColor : Color.White;
                        }
                    }
                    else
                    {
                        this.leftBuffValueLabels[i].Visible = false;
                    }
                }
            }

            // Always starts the animation; Open clears isBusy again outside the tutorial.
            this.isBusy = true;
            this.playWheelSound = true;
            this.currentCountingTime = 0.0f;
        }

        protected override void OnDoubleClicked()
        {
        }

        public override void OnBack(BaseControl sender)
        {
            // A press of the Back-state button returns to the parent popup without committing
            // anything.
            if (sender != null && (sender as ActionButton).ActionState == ActionButtonState.Back)
            {
                this.rootScene.ClosePopupScene();
                this.rootScene.OpenPopupScene(this.ParentPopup);
                return;
            }

            // Otherwise the rolled buff is added to Item. Light upgrades were already applied in
            // OnReroll.
            if (this.Type != EssenceType.Light && this.BuffToAdd != null)
            {
                this.Item.AddBuff(this.BuffToAdd);
            }

            //Achievements
            AchievementManager.CheckItemUpdatedAchievements();
            AchievementManager.CheckItemCraftAchievements();

            this.rootScene.SaveAccountData = true;
            // Hands the possibly changed item back to the parent before reopening it.
            this.ParentPopup.CraftingItem = this.Item;
            this.rootScene.ClosePopupScene();
            this.rootScene.OpenPopupScene(this.ParentPopup);
        }

        /// <summary>
        /// Sets costToFill to the gold cost of the missing essence and returns whether any gold is
        /// needed.
        /// </summary>
        private bool SetCostToFill()
        {
            this.costToFill = 0;

            if (this.Type == EssenceType.Light)
            {
                // For example with 30 required and 12 held the gap is 18, so costToFill is 18 *
                // ItemHelper.EssenceCost; holding 30 or more gives zero or less and returns false.
                this.costToFill = (this.requiredEssenceUpgrade - this.rootScene.Player.Essences[(int)this.Type - 1]) * ItemHelper.EssenceCost;
            }
            else
            {
                if (this.isInitial)
                {
                    SecureLong requiredEssenceForAction = this.requiredEssenceAddBuff < 0 ? 0 : this.requiredEssenceAddBuff;

                    this.costToFill = (requiredEssenceForAction - this.rootScene.Player.Essences[(int)this.Type - 1]) * ItemHelper.EssenceCost;
                }
                else
                {
                    // After the first craft other essences never buy essence with gold; rerolls
                    // are priced by rerollCost instead.
                    this.costToFill = 0;
                }
            }

            return this.costToFill > 0;
        }

        /// <summary>
        /// Recomputes the essence prices from the current item's buff count, item level and player
        /// level.
        /// </summary>
        private void RefreshCraftingItem()
        {
            int buffs = this.item.BuffList.Count;
            // Quality is one below the buff count, so an item with two buffs is priced as quality
            // value 1.
            ItemQuality quality = (ItemQuality)(buffs - 1);
            this.requiredEssenceUpgrade = ItemHelper.GetCraftingBuffPrice(quality, this.item.Level, this.Player.Level);

            if (buffs < 4)
            {
                this.requiredEssenceAddBuff = ItemHelper.GetCraftingBuffPrice(quality, this.item.Level, this.Player.Level);
            }
            else
            {
                // A full item has no slot left, marked by -1.
                this.requiredEssenceAddBuff = -1;
            }
        }
    }
}
