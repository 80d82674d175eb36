/*
 * Runs a shop screen with three tabs that share one area: a sale list of random offers, an item
 * shop split into equipment categories plus a potion offer, and a booster catalog, with the
 * player's backpack shown beside them. Open copies the player's stored RandomShopItems, ShopItems
 * and Inventory into collection widgets, and generates new stock when a stored list is empty.
 * Clicking an item opens a buy or sell detail widget. Its Buy or Sell event then moves gold,
 * souls, items and potions between the account, the player and the widgets, and saves the account
 * data. Tab switches, closes and finished purchases all end in HandleTab, which sets every
 * control's visibility. The itemShopEquipmentState field decides whether the item tab shows its
 * category picker or one category's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Datatypes;
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Helpers;
using Delta.Rendering.Enums;
using Delta.Scenes.Enums;
using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;

namespace Soulcraft.Scenes
{
    /// <summary>
    /// Scene registered as Scenes.ShopScene. Its layout children come from Load("ShopScene") in the
    /// constructor, and the remaining controls are created in code and added next to them.
    /// </summary>
    public class ShopScene : SoulcraftScene
    {
        /// <summary>
        /// Gives outside code the gold-priced refresh button. Its Value is the gold charged per
        /// refresh: 0 while a free refresh is pending, otherwise 4.
        /// </summary>
        public Soulcraft.UI.Buttons.Button RefreshButton
        {
            get
            {
                return refreshButton;
            }
        }

        #region Constructor

        /// <summary>
        /// Wiring order matters. The full-screen control is added first, then the layout is loaded,
        /// then the named children are fetched and hooked to handlers, and the code-built widgets
        /// are added last.
        /// </summary>
        public ShopScene()
            : base(Scenes.ShopScene)
        {
            // Invisible button covering Screen.Area, with no background or click sound. A click
            // that reaches it re-applies the active tab, which hides any open detail widget.
            this.screenControl = new Soulcraft.UI.Buttons.Button()
            {
                Design = new Delta.Scenes.BaseUI.UIElementDesign()
                {
                    Background = null,
                    Hover = null,
                    DisabledBackground = null
                },
                LocalArea = BralaVan.Screen.Area,
                ClickSoundName = ""
            };
            this.screenControl.Clicked += this.ScreenControlClicked;
            this.Add(this.screenControl);

            // Must run before the GetChild lookups below, because they find controls by name in
            // the loaded layout. Each result is used on the next line, so a missing child, or one
            // of another type, turns the cast into null and the event subscription throws.
            Load("ShopScene");

            this.inventory = this.GetChild("Backpack") as Soulcraft.UI.Widgets.ItemCollectionWidget;
            this.inventory.ItemClicked += this.InventoryItemClicked;
            this.saleShop = this.GetChild("ShopOffers") as Soulcraft.UI.Widgets.ItemCollectionWidget;
            this.saleShop.EmptyBorderName = "EmptySoldout";
            this.saleShop.ItemClicked += this.ShopItemClicked;
            // The item shop is built in code with the sale list's position and size, so the two
            // lists cover the same area and HandleTab shows only one of them. The starting
            // capacity of 36 is replaced whenever UpdateItemShopItems filters a category.
            this.itemShop = new UI.Widgets.ItemCollectionWidget()
            {
                Position = this.saleShop.Position,
                Size = this.saleShop.Size,
                Capacity = 36
            };
            this.itemShop.ItemClicked += this.ShopItemClicked;
            this.Add(this.itemShop);
            // Invalid means no category is chosen. In that state the item tab shows the category
            // buttons and the potion offer instead of a list.
            this.itemShopEquipmentState = Soulcraft.Equipment.EquipmentType.Invalid;
            // Same placement as the sale list. It holds the six boosters that Open adds the first
            // time the catalog is empty.
            this.boosterShop = new UI.Widgets.ItemCollectionWidget()
            {
                Position = this.saleShop.Position,
                Size = this.saleShop.Size,
                Capacity = 6
            };
            // Booster slots get their own handler because they open the booster detail widget
            // rather than the item one.
            this.boosterShop.ItemClicked += this.ShopBoosterClicked;
            this.Add(this.boosterShop);
            this.refreshButton = this.GetChild("Button1") as Soulcraft.UI.Buttons.GoldButton;
            this.refreshButton.Clicked += this.RefreshButton_Clicked;
            this.inventoryButton = this.GetChild("Button") as Soulcraft.UI.Buttons.Button;
            this.inventoryButton.Clicked += this.InventoryButton_Clicked;
            this.itemShopTab = this.GetChild("itemShopTab") as Soulcraft.UI.Buttons.TabButton;
            this.itemShopTab.Clicked += this.ItemShopTab_Clicked;
            this.saleShopTab = this.GetChild("saleShopTab") as Soulcraft.UI.Buttons.TabButton;
            this.saleShopTab.Clicked += this.SaleShopTab_Clicked;
            this.boosterShopTab = this.GetChild("boosterShopTap") as Soulcraft.UI.Buttons.TabButton;
            this.boosterShopTab.Clicked += this.BoosterShopTab_Clicked;
            this.weaponTypeButton = this.GetChild("weaponEquipmentButton") as Soulcraft.UI.Buttons.EquipmentButton;
            this.weaponTypeButton.Clicked += this.EquipmentButton_Clicked;
            this.amuletTypeButton = this.GetChild("amuletEquipmentButton") as Soulcraft.UI.Buttons.EquipmentButton;
            this.amuletTypeButton.Clicked += this.EquipmentButton_Clicked;
            this.armorTypeButton = this.GetChild("armorEquipmentButton") as Soulcraft.UI.Buttons.EquipmentButton;
            this.armorTypeButton.Clicked += this.EquipmentButton_Clicked;
            this.bootsTypeButton = this.GetChild("bootsEquipmentButton") as Soulcraft.UI.Buttons.EquipmentButton;
            this.bootsTypeButton.Clicked += this.EquipmentButton_Clicked;
            this.gemsTypeButton = this.GetChild("gemsEquipmentButton") as Soulcraft.UI.Buttons.EquipmentButton;
            this.gemsTypeButton.Clicked += this.EquipmentButton_Clicked;
            this.potionItemWidget = this.GetChild("potionItemWidget") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
            // The single potion offer goes through the same buy flow as list items.
            // ShopItemClicked detects this sender and resets the category state.
            this.potionItemWidget.Clicked += this.ShopItemClicked;
            this.shopInfoLabel = this.GetChild("Label10") as Soulcraft.UI.Labels.Label;
            this.inventoryInfoLabel = this.GetChild("Label11") as Soulcraft.UI.Labels.Label;
            this.activeBoosterWidget = this.GetChild("activeBosterWidget") as Soulcraft.UI.Widgets.ShopItemWidgets.BoosterWidget;
            this.activeBoosterNameLabel = this.GetChild("activeBoosterNameLabel") as Soulcraft.UI.Labels.Label;
            this.activeBoosterDescLabel = this.GetChild("activeBoosterDescLabel") as Soulcraft.UI.Labels.Label;
            this.activeBoosterDescLabel.FontSize = 20;
            this.activeBoosterProgress = this.GetChild("activeBoosterProgress") as UI.Widgets.LoadingWidget;
            // Progress is the share of the active booster already used up. It starts at 0 and is
            // set from elapsed value over duration in Update and HandleTab.
            this.activeBoosterProgress.Progress = 0;
            this.activeBoosterProgress.FontSize = 22;
            this.activeBoosterRemainingLabel = this.GetChild("activeBoosterRemainingLabel") as UI.Labels.Label;
            // The three detail widgets start invisible on the front layer. The item and booster
            // buy widgets share one position, and the sell widget has its own.
            this.buyItemWidget = new Soulcraft.UI.Widgets.ItemDetailWidgets.BuyItemDetailWidget()
            {
                Position = new Delta.Utilities.Datatypes.Point(0.515625f, 0.3203125f),
                Layer = RenderLayer.Front,
                State = ControlState.Invisible
            };
            // Closing and buying are routed back to this scene, so it can update the lists, charge
            // the account and save before the widget is hidden.
            this.buyItemWidget.CloseClicked += this.WidgetClosed;
            this.buyItemWidget.Buy += this.ItemBought;
            this.Add(this.buyItemWidget);
            this.sellItemWidget = new Soulcraft.UI.Widgets.ItemDetailWidgets.SellItemDetailWidget()
            {
                Position = new Delta.Utilities.Datatypes.Point(0.0234375f, 0.3203125f),
                Layer = RenderLayer.Front,
                State = ControlState.Invisible
            };
            this.sellItemWidget.CloseClicked += this.WidgetClosed;
            this.sellItemWidget.Sell += this.ItemSold;
            this.Add(this.sellItemWidget);
            this.buyBoosterWidget = new Soulcraft.UI.Widgets.ItemDetailWidgets.BuyBoosterDetailWidget()
            {
                Position = new Delta.Utilities.Datatypes.Point(0.515625f, 0.3203125f),
                Layer = RenderLayer.Front,
                State = ControlState.Invisible
            };
            this.buyBoosterWidget.CloseClicked += this.WidgetClosed;
            this.buyBoosterWidget.Buy += this.BoosterBought;
            this.Add(this.buyBoosterWidget);

            // Sound name that ItemSold plays after a sale.
            this.sellSoundName = "menu_change";
        }

        /// <summary>
        /// Passes the preload on to the two item detail widgets after the base scene has preloaded.
        /// The null checks cover a call made before the constructor has created them.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            if (this.buyItemWidget != null)
                this.buyItemWidget.Preload();
            if (this.sellItemWidget != null)
                this.sellItemWidget.Preload();
        }

        #endregion

        #region Methods

        #region Input

        /// <summary>
        /// Rebuilds every list from the current player each time the scene opens. Without a player,
        /// only the booster progress and detail widgets are reset before the sale tab is shown.
        /// </summary>
        public override void Open()
        {
            base.Open();

            if (this.MasterScene.Player != null)
            {
                Entities.Units.Player.BasePlayer p = this.MasterScene.Player;

                // The backpack widget is cleared and refilled from the player's inventory, so
                // items gained elsewhere since the last visit show up.
                this.inventory.Clear();
                this.inventory.Add(p.Inventory.ItemList);
                this.inventory.Sort();

                // Read before any generation below, because both generators set GenerateShopItems
                // to false. The captured value decides whether the next refresh costs gold.
                bool generateRandomShopItems = p.GenerateShopItems;
                // Adds offers for skills unlocked since LevelStartLevel before the stored item
                // list is copied into the widget.
                this.UpdateUnlockedItems();

                // Sale stock is stored on the player and kept between visits. It is generated only
                // when the stored list is empty.
                if (p.RandomShopItems.Count == 0)
                {
                    this.GenerateRandomShopItems();
                }
                this.saleShop.Clear();
                this.saleShop.Add(p.RandomShopItems);
                this.saleShop.Sort();

                // The state is forced to Invalid so GenerateShopItems rebuilds every category
                // instead of only the last one opened.
                if (p.ShopItems.Count == 0)
                {
                    this.itemShopEquipmentState = Equipment.EquipmentType.Invalid;
                    this.GenerateShopItems();
                }
                this.itemShop.Clear();
                this.itemShop.Add(p.ShopItems);
                this.itemShop.Sort();

                // The booster catalog lives only in this scene's widget, which keeps its items
                // across Open calls. It is therefore filled once per scene instance with six fixed
                // boosters, three of each kind.
                if (this.boosterShop.Count == 0)
                {
                    this.boosterShop.Add(new Booster.TimeBooster(86400000, 150));
                    this.boosterShop.Add(new Booster.TimeBooster(259200000, 400));
                    this.boosterShop.Add(new Booster.TimeBooster(604800000, 800));
                    this.boosterShop.Add(new Booster.WinBooster(20, 150));
                    this.boosterShop.Add(new Booster.WinBooster(60, 400));
                    this.boosterShop.Add(new Booster.WinBooster(140, 800));
                    this.boosterShop.Sort();
                }

                // A pending GenerateShopItems flag makes the next refresh free (Value 0).
                // Otherwise a refresh costs 4 gold.
                if (generateRandomShopItems)
                {
                    this.refreshButton.Value = 0;
                }
                else
                {
                    this.refreshButton.Value = 4;
                }

                // Potions in the stored sale stock are re-priced from the player's current level
                // and potion count, which can differ from the values used when the stock was made.
                for (int i = 0; i < p.RandomShopItems.Count; i++)
                {
                    if (p.RandomShopItems[i] != null && p.RandomShopItems[i].Type == Equipment.EquipmentType.Potion)
                    {
                        Equipment.Item.SetPotionItemPrice(p.RandomShopItems[i], p.Level, p.Potions);
                    }
                }
                // The potion offer is recreated on every open, so its price follows the current
                // level and potion count.
                this.potionItemWidget.Item = Equipment.Item.CreatePotionItem(p.Level, p.Potions);
            }

            this.activeBoosterProgress.Reset();
            this.buyItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.sellItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

            // Each opening starts on the sale tab, with the item shop reset to its category
            // picker.
            this.itemShopEquipmentState = Equipment.EquipmentType.Invalid;

            this.HandleTab(this.saleShopTab);
        }

        /// <summary>
        /// Runs on language changes: after the base refresh, the refresh button text is reloaded
        /// from the "menu_refresh" key.
        /// </summary>
        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();

            this.refreshButton.Text = I18n.Language.Get("menu_refresh");
        }

        /// <summary>
        /// Copies the chosen category's items from the player's full ShopItems into the item shop
        /// widget and resizes the widget to whole pages.
        /// </summary>
        private void UpdateItemShopItems()
        {
            // Invalid (the category picker) and Potion have no list to filter, so the widget is
            // left unchanged.
            if (this.itemShopEquipmentState == Equipment.EquipmentType.Potion || this.itemShopEquipmentState == Equipment.EquipmentType.Invalid)
                return;
            if (this.MasterScene.Player == null)
                return;

            this.itemShop.Clear();

            // An item matches on its exact type. If the chosen category is Glove, Helmet,
            // SecondaryGem or Shinguards, any item from that four-type group also matches, so the
            // one gems button lists all four types together.
            foreach (Equipment.Item item in this.MasterScene.Player.ShopItems)
            {
                if (this.itemShopEquipmentState == item.Type)
                    this.itemShop.Add(item);
                else if (this.itemShopEquipmentState == Equipment.EquipmentType.Glove ||
                    this.itemShopEquipmentState == Equipment.EquipmentType.Helmet ||
                    this.itemShopEquipmentState == Equipment.EquipmentType.SecondaryGem ||
                    this.itemShopEquipmentState == Equipment.EquipmentType.Shinguards)
                {
                    if (item.Type == Equipment.EquipmentType.Glove ||
                        item.Type == Equipment.EquipmentType.Helmet ||
                        item.Type == Equipment.EquipmentType.SecondaryGem ||
                        item.Type == Equipment.EquipmentType.Shinguards)
                    {
                        this.itemShop.Add(item);
                    }
                }
            }

            // Rounds the item count up to a whole number of pages. For example, with a page size
            // of 9, 10 items give ceil(10 / 9) × 9 = 18 slots, and 0 items give 0.
            this.itemShop.Capacity = (int)Math.Ceiling((double)this.itemShop.Count / (double)UI.Widgets.ItemCollectionWidget.DefaultItemCountPerPage) * UI.Widgets.ItemCollectionWidget.DefaultItemCountPerPage;
        }

        /// <summary>
        /// Keeps the active booster panel live while the booster tab is open, at most once per
        /// Time.CheckEvery(1) interval.
        /// </summary>
        protected override void Update()
        {
            base.Update();

            // Every link from MasterScene to ActiveBooster is null-checked. An inactive booster is
            // skipped, which leaves the panel as HandleTab last drew it.
            if (this.boosterShopTab.IsActive && this.MasterScene != null && this.MasterScene.AccountData != null && this.MasterScene.AccountData.ActiveBooster != null && this.MasterScene.AccountData.ActiveBooster.IsActive)
            {
                if (Time.CheckEvery(1))
                {
                    Booster.BaseBooster booster = this.MasterScene.AccountData.ActiveBooster;

                    if (booster is Booster.TimeBooster)
                    {
                        // booster.Update runs first, so the GetValue calls below read the current
                        // value.
                        booster.Update();

                        long time = booster.Duration.GetValue() - booster.GetValue();
                        // The remaining milliseconds are multiplied by 10000 because a TimeSpan
                        // tick is 100 ns. For example, 90061000 ms formats as 01:01:01:01.
                        TimeSpan t = new TimeSpan(time * 10000);
                        this.activeBoosterRemainingLabel.Text = t.Days.ToString("00") + ":" + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
                        this.activeBoosterProgress.Text = activeBoosterRemainingLabel.Text;
                        // The countdown text is shown through the progress widget, so the separate
                        // label stays hidden.
                        this.activeBoosterRemainingLabel.Visible = false;
                    }

                    // Elapsed share of the booster for both kinds. A value of 43200000 against a
                    // duration of 86400000 gives 0.5, and 5 against 20 gives 0.25.
                    this.activeBoosterProgress.Progress = (float)((double)booster.GetValue() / (double)booster.Duration.GetValue());

                    // When the booster runs out, HandleTab redraws the booster tab, which switches
                    // the panel to its "no active booster" text.
                    if (!booster.IsActive)
                        this.HandleTab(this.boosterShopTab);
                }
            }
        }

        protected override void Draw()
        {
            base.Draw();
        }

        /// <summary>
        /// Only a notification aimed at InventoryScene is shown here, on the inventory button.
        /// Notifications for any other scene are ignored.
        /// </summary>
        public override void SetButtonNotifications(Scenes endSceneId, bool notify)
        {
            if (endSceneId == Scenes.InventoryScene)
            {
                this.inventoryButton.SetNotification(notify);
            }
        }

        /// <summary>
        /// Marks the input as handled and re-applies the current tab, closing whatever detail
        /// widget is open.
        /// </summary>
        private void ScreenControlClicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;
            this.HandleTab(this.GetActiveTab());
        }
        /// <summary>
        /// Replaces the player's stored sale stock with newly created random items, clears the
        /// free-refresh flag and saves the account.
        /// </summary>
        private void GenerateRandomShopItems()
        {
            if (this.MasterScene.Player != null)
            {
                int itemCount = RandomHelper.RandomInt(2, Entities.Units.Player.BasePlayer.MaxSaleShopItemCount);
                // The list is filled with MaxSaleShopItemCount attempts. An attempt where
                // CreateItem returns null is skipped, so the stock can end up shorter than that.
                itemCount = Entities.Units.Player.BasePlayer.MaxSaleShopItemCount;
                Entities.Units.Player.BasePlayer p = this.MasterScene.Player;
                p.RandomShopItems.Clear();

                for (int i = 0; i < itemCount; i++)
                {
                    // Each offer gets a level from RandomizeLevel based on the player's level, and
                    // is created for the player's race with no fixed equipment type.
                    Equipment.Item item = Equipment.Item.CreateItem(Equipment.Item.RandomizeLevel(p.Level), p.Level, p.Race);

                    if (item != null)
                        p.RandomShopItems.Add(item);
                }

                if (itemCount < Entities.Units.Player.BasePlayer.MaxSaleShopItemCount)
                {
                    if (RandomHelper.RandomInt(0, 2) == 0)
                    {
                        Equipment.Item item = Equipment.Item.CreatePotionItem(p.Level, RandomHelper.RandomInt(0, Entities.Units.Player.BasePlayer.MaxPotionCount));

                        if (item != null)
                            p.RandomShopItems.Add(item);
                    }
                }

                // With the flag cleared, the next refresh costs gold. The save writes the new
                // stock and the flag to the account data.
                p.GenerateShopItems = false;

                if (this.MasterScene.AccountData != null)
                    this.MasterScene.AccountData.Save();
            }
        }
        /// <summary>
        /// Rebuilds the item shop stock for all categories when itemShopEquipmentState is Invalid,
        /// or only for the chosen category otherwise. Generated items are marked up by
        /// PriceIncreaseValue.
        /// </summary>
        private void GenerateShopItems()
        {
            if (this.MasterScene.Player != null)
            {
                Entities.Units.Player.BasePlayer p = this.MasterScene.Player;

                // With no category chosen, every shop item is discarded. Otherwise only the chosen
                // type, or the whole Glove/Helmet/SecondaryGem/Shinguards group, is removed, and
                // other categories keep their stock.
                if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid)
                    p.ShopItems.Clear();
                else
                {
                    // Removals are collected first and applied after the loop, because changing a
                    // standard collection inside its own foreach makes the enumerator throw.
                    List<Soulcraft.Equipment.Item> itemToRemove = new List<Equipment.Item>();

                    foreach (Equipment.Item item in p.ShopItems)
                    {
                        if (this.itemShopEquipmentState == item.Type)
                            itemToRemove.Add(item);
                        else if (this.itemShopEquipmentState == Equipment.EquipmentType.Glove ||
                                this.itemShopEquipmentState == Equipment.EquipmentType.Helmet ||
                                this.itemShopEquipmentState == Equipment.EquipmentType.SecondaryGem ||
                                this.itemShopEquipmentState == Equipment.EquipmentType.Shinguards)
                        {
                            if (item.Type == Equipment.EquipmentType.Glove ||
                                item.Type == Equipment.EquipmentType.Helmet ||
                                item.Type == Equipment.EquipmentType.SecondaryGem ||
                                item.Type == Equipment.EquipmentType.Shinguards)
                            {
                                itemToRemove.Add(item);
                            }
                        }
                    }

                    foreach (Equipment.Item item in itemToRemove)
                        p.ShopItems.Remove(item);
                }

                // Skill-bound categories: one item is created for every skill class that
                // GetSkillTypes lists for the player's race under that equipment type.
                if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid || this.itemShopEquipmentState == Equipment.EquipmentType.Weapon || this.itemShopEquipmentState == Equipment.EquipmentType.Amulet || this.itemShopEquipmentState == Equipment.EquipmentType.Armor || this.itemShopEquipmentState == Equipment.EquipmentType.Boots)
                {
                    Type[][] skillTypes = Equipment.Item.GetSkillTypes(p.Race);

                    // With no category chosen, the first four EquipmentType values (0 to 3) are
                    // generated in turn. With a category, the single pass uses that category
                    // instead.
                    int count = 1;
                    if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid)
                    {
                        count = 4;
                    }
                    for (int i = 0; i < count; i++)
                    {
                        Equipment.EquipmentType equipmentType = (Equipment.EquipmentType)i;
                        if (count == 1)
                        {
                            equipmentType = this.itemShopEquipmentState;
                        }

                        if (skillTypes[i] != null)
                        {
                            for (int j = 0; j < skillTypes[(int)equipmentType].Length; j++)
                            {
                                if (skillTypes[(int)equipmentType][j] != null)
                                {
                                    // Each skill item's level is drawn by RandomHelper between the
                                    // player's level and level + 2. The player's level is passed
                                    // separately to CreateItem.
                                    int level = RandomHelper.RandomInt(p.Level, p.Level + 2);
                                    string skillName = skillTypes[(int)equipmentType][j].Name;
                                    Equipment.Item item = Equipment.Item.CreateItem(level, p.Level, p.Race, equipmentType, skillName, false);

                                    if (item != null)
                                    {
                                        // 30% markup. For example, SoulPrice 100 becomes 130, and
                                        // GoldPrice 7 becomes 9 because 9.1 is truncated by the
                                        // cast to long.
                                        item.SoulPrice = (long)((double)item.SoulPrice * PriceIncreaseValue);
                                        item.GoldPrice = (long)((long)item.GoldPrice * PriceIncreaseValue);
                                        p.ShopItems.Add(item);
                                    }
                                }
                            }
                        }
                    }

                    // Tops each of the four types up to MaxSaleShopItemCount with random items.
                    // GetItemShopCount makes every call add only what its type lacks, so a type
                    // already at the limit gains nothing.
                    this.FillItemShopWithRandomItems(Equipment.EquipmentType.Weapon);
                    this.FillItemShopWithRandomItems(Equipment.EquipmentType.Amulet);
                    this.FillItemShopWithRandomItems(Equipment.EquipmentType.Boots);
                    this.FillItemShopWithRandomItems(Equipment.EquipmentType.Armor);
                }
                // The four-type group gets one fixed item each of Helmet, SecondaryGem, Shinguards
                // and Glove. Random items from unlocked slots then fill the rest.
                if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid || this.itemShopEquipmentState == Equipment.EquipmentType.Glove || this.itemShopEquipmentState == Equipment.EquipmentType.Helmet || this.itemShopEquipmentState == Equipment.EquipmentType.SecondaryGem || this.itemShopEquipmentState == Equipment.EquipmentType.Shinguards)
                {
                    int level = RandomHelper.RandomInt(p.Level, p.Level + 2);
                    Equipment.Item itemGloveH = Equipment.Item.CreateItem(level, p.Level, p.Race, Equipment.EquipmentType.Helmet);

                    if (itemGloveH != null)
                    {
                        itemGloveH.SoulPrice = (long)((double)itemGloveH.SoulPrice * PriceIncreaseValue);
                        itemGloveH.GoldPrice = (long)((long)itemGloveH.GoldPrice * PriceIncreaseValue);
                        p.ShopItems.Add(itemGloveH);
                    }
                    level = RandomHelper.RandomInt(p.Level, p.Level + 2);
                    Equipment.Item itemGloveG = Equipment.Item.CreateItem(level, p.Level, p.Race, Equipment.EquipmentType.SecondaryGem);

                    if (itemGloveG != null)
                    {
                        itemGloveG.SoulPrice = (long)((double)itemGloveG.SoulPrice * PriceIncreaseValue);
                        itemGloveG.GoldPrice = (long)((long)itemGloveG.GoldPrice * PriceIncreaseValue);
                        p.ShopItems.Add(itemGloveG);
                    }
                    level = RandomHelper.RandomInt(p.Level, p.Level + 2);
                    Equipment.Item itemGloveS = Equipment.Item.CreateItem(level, p.Level, p.Race, Equipment.EquipmentType.Shinguards);

                    if (itemGloveS != null)
                    {
                        itemGloveS.SoulPrice = (long)((double)itemGloveS.SoulPrice * PriceIncreaseValue);
                        itemGloveS.GoldPrice = (long)((long)itemGloveS.GoldPrice * PriceIncreaseValue);
                        p.ShopItems.Add(itemGloveS);
                    }
                    level = RandomHelper.RandomInt(p.Level, p.Level + 2);
                    Equipment.Item itemGloveD = Equipment.Item.CreateItem(level, p.Level, p.Race, Equipment.EquipmentType.Glove);

                    if (itemGloveD != null)
                    {
                        itemGloveD.SoulPrice = (long)((double)itemGloveD.SoulPrice * PriceIncreaseValue);
                        itemGloveD.GoldPrice = (long)((long)itemGloveD.GoldPrice * PriceIncreaseValue);
                        p.ShopItems.Add(itemGloveD);
                    }

                    // Glove stands for the whole group here, because GetItemShopCount and
                    // FillItemShopWithRandomItems treat all four types as one pool.
                    this.FillItemShopWithRandomItems(Equipment.EquipmentType.Glove);
                }

                // Generation consumes the free-refresh flag, and the save stores the new stock.
                p.GenerateShopItems = false;

                if (this.MasterScene.AccountData != null)
                    this.MasterScene.AccountData.Save();
            }
        }
        /// <summary>
        /// Adds offers for equipment skills and group slots that the shop lacks after the player
        /// has levelled up. Candidates are made at LevelStartLevel and are only added when no
        /// matching offer exists.
        /// </summary>
        private void UpdateUnlockedItems()
        {
            Entities.Units.Player.BasePlayer p = this.MasterScene.Player;

            // Runs only when LevelStartLevel is positive and below the current level. For example,
            // 3 against level 5 proceeds, while 5 against 5, or 0, returns at once.
            if (p == null || p == null || p.LevelStartLevel >= p.Level || p.LevelStartLevel <= 0)
                return;

            // Candidates get the same 30% markup as newly generated stock.
            double constPersentage = PriceIncreaseValue;
            List<Equipment.Item> itemsToAdd = new List<Equipment.Item>();
            if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid || this.itemShopEquipmentState == Equipment.EquipmentType.Weapon || this.itemShopEquipmentState == Equipment.EquipmentType.Amulet || this.itemShopEquipmentState == Equipment.EquipmentType.Armor || this.itemShopEquipmentState == Equipment.EquipmentType.Boots)
            {
                Type[][] skillTypes = Equipment.Item.GetSkillTypes(p.Race);

                int count = 1;
                if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid)
                {
                    count = 4;
                }
                for (int i = 0; i < count; i++)
                {
                    Equipment.EquipmentType equipmentType = (Equipment.EquipmentType)i;
                    if (count == 1)
                    {
                        equipmentType = this.itemShopEquipmentState;
                    }

                    if (skillTypes[i] != null)
                    {
                        for (int j = 0; j < skillTypes[(int)equipmentType].Length; j++)
                        {
                            if (skillTypes[(int)equipmentType][j] != null)
                            {
                                string skillName = skillTypes[(int)equipmentType][j].Name;
                                // Candidates use LevelStartLevel as the item level rather than a
                                // random level, together with the player's current level and race.
                                Equipment.Item item = Equipment.Item.CreateItem(p.LevelStartLevel, p.Level, p.Race, equipmentType, skillName, false);

                                if (item != null)
                                {
                                    item.SoulPrice = (long)((double)item.SoulPrice * constPersentage);
                                    item.GoldPrice = (long)((long)item.GoldPrice * constPersentage);
                                    itemsToAdd.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid || this.itemShopEquipmentState == Equipment.EquipmentType.Glove || this.itemShopEquipmentState == Equipment.EquipmentType.Helmet || this.itemShopEquipmentState == Equipment.EquipmentType.SecondaryGem || this.itemShopEquipmentState == Equipment.EquipmentType.Shinguards)
            {
                // The four group slots each get one candidate when a group or no category is
                // selected. Any that CreateItem returns as null are skipped.
                Equipment.Item itemGloveH = Equipment.Item.CreateItem(p.LevelStartLevel, p.Level, p.Race, Equipment.EquipmentType.Helmet);

                if (itemGloveH != null)
                {
                    itemGloveH.SoulPrice = (long)((double)itemGloveH.SoulPrice * constPersentage);
                    itemGloveH.GoldPrice = (long)((long)itemGloveH.GoldPrice * constPersentage);
                    itemsToAdd.Add(itemGloveH);
                }

                Equipment.Item itemGloveG = Equipment.Item.CreateItem(p.LevelStartLevel, p.Level, p.Race, Equipment.EquipmentType.SecondaryGem);

                if (itemGloveG != null)
                {
                    itemGloveG.SoulPrice = (long)((double)itemGloveG.SoulPrice * constPersentage);
                    itemGloveG.GoldPrice = (long)((long)itemGloveG.GoldPrice * constPersentage);
                    itemsToAdd.Add(itemGloveG);
                }

                Equipment.Item itemGloveS = Equipment.Item.CreateItem(p.LevelStartLevel, p.Level, p.Race, Equipment.EquipmentType.Shinguards);

                if (itemGloveS != null)
                {
                    itemGloveS.SoulPrice = (long)((double)itemGloveS.SoulPrice * constPersentage);
                    itemGloveS.GoldPrice = (long)((long)itemGloveS.GoldPrice * constPersentage);
                    itemsToAdd.Add(itemGloveS);
                }

                Equipment.Item itemGloveD = Equipment.Item.CreateItem(p.LevelStartLevel, p.Level, p.Race, Equipment.EquipmentType.Glove);

                if (itemGloveD != null)
                {
                    itemGloveD.SoulPrice = (long)((double)itemGloveD.SoulPrice * constPersentage);
                    itemGloveD.GoldPrice = (long)((long)itemGloveD.GoldPrice * constPersentage);
                    itemsToAdd.Add(itemGloveD);
                }
            }

            // Filters the candidates against the current stock, so that calling this on every Open
            // does not pile up duplicates.
            List<Equipment.Item> itemsToReallyAdd = new List<Equipment.Item>();

            foreach (Equipment.Item addItem in itemsToAdd)
            {
                bool found = false;

                foreach (Equipment.Item shopItem in p.ShopItems)
                {
                    // For Weapon, Amulet, Armor and Boots, a match also needs the same associated
                    // skill class name. For the other types, any item of the same type counts.
                    if (addItem.Type == shopItem.Type)
                    {
                        if (addItem.Type == Soulcraft.Equipment.EquipmentType.Weapon || addItem.Type == Soulcraft.Equipment.EquipmentType.Amulet || addItem.Type == Soulcraft.Equipment.EquipmentType.Armor || addItem.Type == Soulcraft.Equipment.EquipmentType.Boots)
                        {
                            // A same-type offer with a different skill class is not a match, so
                            // the search continues through the remaining offers.
                            if (!addItem.AssociatedSkill.GetType().Name.Equals(shopItem.AssociatedSkill.GetType().Name))
                                continue;
                            else
                                found = true;
                        }
                        else
                            found = true;

                        // Stops at the first matching offer. Once found is set, the candidate is
                        // dropped.
                        break;
                    }
                }

                if (!found)
                    itemsToReallyAdd.Add(addItem);
            }

            // Added after both loops, so the matching above never sees its own candidates in the
            // shop list.
            foreach (Equipment.Item item in itemsToReallyAdd)
                p.ShopItems.Add(item);
        }
        /// <summary>
        /// Counts the player's shop offers that belong to the given category. The &amp;&amp; binds
        /// before ||, so an item counts on an exact type match, or when both the type and the item
        /// are in the Glove/Helmet/SecondaryGem/Shinguards group.
        /// </summary>
        private int GetItemShopCount(Soulcraft.Equipment.EquipmentType type)
        {
            int count = 0;
            foreach (Equipment.Item item in this.MasterScene.Player.ShopItems)
            {
                if (item.Type == type ||
                   (type == Soulcraft.Equipment.EquipmentType.Glove ||
                    type == Soulcraft.Equipment.EquipmentType.Helmet ||
                    type == Soulcraft.Equipment.EquipmentType.SecondaryGem ||
                    type == Soulcraft.Equipment.EquipmentType.Shinguards) &&
                   (item.Type == Soulcraft.Equipment.EquipmentType.Glove ||
                    item.Type == Soulcraft.Equipment.EquipmentType.Helmet ||
                    item.Type == Soulcraft.Equipment.EquipmentType.SecondaryGem ||
                    item.Type == Soulcraft.Equipment.EquipmentType.Shinguards))
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// Adds random items of one category until its count reaches MaxSaleShopItemCount. For
        /// example, with a maximum of 6 and 4 present, two are added.
        /// </summary>
        private void FillItemShopWithRandomItems(Soulcraft.Equipment.EquipmentType type)
        {
            int itemCount = this.GetItemShopCount(type);
            for (int i = itemCount; i < Soulcraft.Entities.Units.Player.BasePlayer.MaxSaleShopItemCount; i++)
            {
                Soulcraft.Equipment.EquipmentType equipmentType = type;

                if (type == Soulcraft.Equipment.EquipmentType.Glove ||
                    type == Soulcraft.Equipment.EquipmentType.Helmet ||
                    type == Soulcraft.Equipment.EquipmentType.SecondaryGem ||
                    type == Soulcraft.Equipment.EquipmentType.Shinguards)
                {
                    // For the group, each new item picks at random among the slots unlocked at the
                    // player's current level, so locked slot types never appear.
                    List<Soulcraft.Equipment.EquipmentType> eqList = new List<Equipment.EquipmentType>();
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Gloves Slot", this.MasterScene.Player.Level))
                        eqList.Add(Equipment.EquipmentType.Glove);
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Gem Slot", this.MasterScene.Player.Level))
                        eqList.Add(Equipment.EquipmentType.SecondaryGem);
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Shins Slot", this.MasterScene.Player.Level))
                        eqList.Add(Equipment.EquipmentType.Shinguards);
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Helmet Slot", this.MasterScene.Player.Level))
                        eqList.Add(Equipment.EquipmentType.Helmet);

                    int gloveRand = RandomHelper.RandomInt(0, eqList.Count);
                    // With no group slot unlocked, the iteration adds nothing, and the category
                    // stays below the maximum.
                    if (eqList.Count <= 0)
                        continue;
                    equipmentType = eqList[gloveRand];
                }

                int itemLevel = RandomHelper.RandomInt(this.MasterScene.Player.Level, this.MasterScene.Player.Level + 2);
                // The random item is created with the chosen type, the player's race and a level
                // drawn from level to level + 2, then marked up like the rest of the stock.
                Equipment.Item itemItem = Equipment.Item.CreateItem(itemLevel, this.MasterScene.Player.Level, this.MasterScene.Player.Race, equipmentType);

                if (itemItem != null)
                {
                    itemItem.SoulPrice = (long)((double)itemItem.SoulPrice * PriceIncreaseValue);
                    itemItem.GoldPrice = (long)((long)itemItem.GoldPrice * PriceIncreaseValue);
                    this.MasterScene.Player.ShopItems.Add(itemItem);
                }
            }
        }

        /// <summary>
        /// Pays for and performs a refresh of the list on the active tab, then saves and reports
        /// the purchase to HoneyTracks.
        /// </summary>
        private void RefreshButton_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            if (this.MasterScene.Player != null && this.MasterScene.AccountData != null)
            {
                // An open buy widget may show an item that the regeneration removes, so it is
                // closed and the tab re-applied first.
                if (this.buyItemWidget.Visible == true)
                {
                    this.buyItemWidget.Visible = false;
                    this.HandleTab(this.GetActiveTab());
                }

                // Not enough gold leads to the gold scene. Nothing is regenerated or charged. A
                // Value of 0 always passes this check.
                if ((long)this.MasterScene.AccountData.Gold < this.refreshButton.Value)
                {
                    this.MasterScene.Next(Scenes.GoldScene);
                    return;
                }

                // The sale tab regenerates its whole stock and reloads the widget from the
                // player's new RandomShopItems.
                if (this.saleShopTab.IsActive)
                {
                    this.GenerateRandomShopItems();
                    this.saleShop.Clear();
                    this.saleShop.Add(this.MasterScene.Player.RandomShopItems);
                    this.saleShop.Sort();
                }
                else if (this.itemShopTab.IsActive)
                {
                    // GenerateShopItems reads itemShopEquipmentState to choose what to regenerate,
                    // and UpdateItemShopItems then refilters the widget to that category.
                    this.GenerateShopItems();
                    this.UpdateItemShopItems();
                }

                // The gold is taken after regeneration, so a free refresh (Value 0) charges
                // nothing. The save then stores the new balance.
                this.MasterScene.AccountData.Gold -= this.refreshButton.Value;
                this.MasterScene.AccountData.Save();
                this.UpdatePlayerStats();

                // Both generators clear the flag, so from here on each refresh costs 4 gold.
                if (!this.MasterScene.Player.GenerateShopItems)
                {
                    this.refreshButton.Value = 4;
                }

                // Reports the refresh to the tracking service with the button's current value. The
                // last argument is true when that value is 0.
                var tracking = HoneyTracks.Tracking.GetInstance();
                tracking.TrackVirtualGoodsFeaturePurchase("Refresh", "Shop", this.refreshButton.Value, 1, this.refreshButton.Value > 0 ? false : true);
            }
        }

        /// <summary>
        /// Charges the player for a bought item and moves it into the backpack, or into the potion
        /// counter. Purchases from the sale list or an open category are replaced in the stock, and
        /// the account is then saved.
        /// </summary>
        private void ItemBought(Soulcraft.Equipment.Item boughtItem, bool forSoul)
        {
            if (this.MasterScene.AccountData != null && this.MasterScene.Player != null)
            {
                // The backpack holds 24 non-potion items. When it is full, the buy widget closes
                // and a message box is shown. Potions go to a counter instead of the inventory, so
                // this limit does not apply to them.
                if (boughtItem.Type != Soulcraft.Equipment.EquipmentType.Potion && this.MasterScene.Player.Inventory.Count == 24)
                {
                    this.buyItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
                    this.HandleTab(this.GetActiveTab());
                    UI.Widgets.MessageBox.Show(I18n.Language.Get("menu_inventory"), "Your invetory is full. Please make room for the new item.", UI.Widgets.MessageButton.OK);
                    return;
                }

                // Gold purchases check the account balance and send the player to the gold scene
                // when it is short. Soul purchases subtract from the player's Souls.
                if (!forSoul)
                {
                    if ((long)this.MasterScene.AccountData.Gold >= (long)boughtItem.GoldPrice)
                    {
                        this.MasterScene.AccountData.Gold -= (long)boughtItem.GoldPrice;
                    }
                    else
                    {
                        this.MasterScene.Next(Scenes.GoldScene);
                        return;
                    }
                }
                else
                {
                    this.MasterScene.Player.Souls -= boughtItem.SoulPrice;
                }

                if (this.itemShopTab.IsActive && boughtItem.Type == Soulcraft.Equipment.EquipmentType.Potion)
                {
                    this.potionItemWidget.Item = Equipment.Item.CreatePotionItem(this.MasterScene.Player.Level, this.MasterScene.Player.Potions);
                }

                // A sale-list purchase is swapped for a new random item, so the stock keeps its
                // size. The same change is made on the stored list and on the widget.
                if (this.saleShopTab.IsActive)
                {
                    this.saleShop.Remove(boughtItem);
                    this.MasterScene.Player.RandomShopItems.Remove(boughtItem);
                    Equipment.Item item = Equipment.Item.CreateItem(Equipment.Item.RandomizeLevel(this.MasterScene.Player.Level), this.MasterScene.Player.Level, this.MasterScene.Player.Race);

                    if (item != null)
                    {
                        this.MasterScene.Player.RandomShopItems.Add(item);
                        this.saleShop.Add(item);
                    }
                }
                else if (this.itemShopTab.IsActive && this.itemShopEquipmentState != Equipment.EquipmentType.Invalid)
                {
                    // Inside a category, the bought item is replaced by a new item of the same
                    // type, at a level from the player's level to level + 2.
                    this.itemShop.Remove(boughtItem);
                    this.MasterScene.Player.ShopItems.Remove(boughtItem);

                    int itemLevel = RandomHelper.RandomInt(this.MasterScene.Player.Level, this.MasterScene.Player.Level + 2);
                    Equipment.Item itemItem = Equipment.Item.CreateItem(itemLevel, this.MasterScene.Player.Level, this.MasterScene.Player.Race, boughtItem.Type);

                    if (itemItem != null)
                    {
                        this.MasterScene.Player.ShopItems.Add(itemItem);
                        this.itemShop.Add(itemItem);
                    }
                }

                // Potions only raise the potion count, while equipment is added to the inventory
                // and shown in the sorted backpack.
                if (boughtItem.Type == Soulcraft.Equipment.EquipmentType.Potion)
                {
                    this.MasterScene.Player.Potions += 1;
                }
                else
                {
                    this.MasterScene.Player.Inventory.AddItem(boughtItem);
                    this.inventory.Add(boughtItem);
                    this.inventory.Sort();
                }
                this.UpdatePlayerStats();

                // Buying a potion raises the next potion's price. The new offer's SoulPrice is
                // copied onto boughtItem, so a reopened widget shows the new price.
                if (boughtItem.Type == Soulcraft.Equipment.EquipmentType.Potion)
                {
                    this.potionItemWidget.Item = Equipment.Item.CreatePotionItem(this.MasterScene.Player.Level, this.MasterScene.Player.Potions);

                    Equipment.Item item = this.potionItemWidget.Item as Equipment.Item;

                    if (item != null)
                    {
                        boughtItem.SoulPrice = item.SoulPrice;
                    }
                }

                this.MasterScene.AccountData.Save();

                // Potions bought on the item tab keep the buy widget open with the updated price,
                // which allows repeated purchases. Every other purchase closes it and re-applies
                // the tab.
                if (this.itemShopTab.IsActive && boughtItem.Type == Soulcraft.Equipment.EquipmentType.Potion)
                {
                    this.buyItemWidget.SetItem(boughtItem, null, this.MasterScene.Player);
                }
                else
                {
                    this.buyItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;
                    this.HandleTab(this.GetActiveTab());
                }
            }
        }

        /// <summary>
        /// Buys a booster with gold and makes it the account's only active booster.
        /// </summary>
        private void BoosterBought(Booster.BaseBooster boughtBooster)
        {
            if (this.MasterScene.AccountData != null && this.MasterScene.Player != null)
            {
                if ((long)this.MasterScene.AccountData.Gold >= (long)boughtBooster.GoldPrice)
                {
                    this.MasterScene.AccountData.Gold -= (long)boughtBooster.GoldPrice;
                }
                else
                {
                    this.MasterScene.Next(Scenes.GoldScene);
                    return;
                }

                // A clone is activated, so the catalog entry in the booster widget stays
                // unchanged. Assigning ActiveBooster replaces any booster that was active before.
                this.MasterScene.AccountData.ActiveBooster = boughtBooster.Clone();
                this.MasterScene.AccountData.ActiveBooster.Activate();

                this.MasterScene.AccountData.Save();
                this.UpdatePlayerStats();
                // Re-applying the tab redraws the booster panel with the new active booster.
                this.HandleTab(this.GetActiveTab());
            }
        }

        /// <summary>
        /// Removes the sold item from the inventory and pays souls for it. For example, with a
        /// SellPersentage of 0.5, a SoulPrice of 200 pays 100, since the product is truncated to
        /// long.
        /// </summary>
        private void ItemSold(Soulcraft.Equipment.Item soldItem)
        {
            if (this.MasterScene.Player != null && this.MasterScene.AccountData != null)
            {
                this.MasterScene.Player.Inventory.RemoveItem(soldItem);
                this.MasterScene.Player.TakeSouls((long)(soldItem.SoulPrice * Soulcraft.Equipment.Item.SellPersentage));
                // The backpack widget is rebuilt from the inventory instead of removing one entry,
                // so it matches the inventory after RemoveItem.
                this.inventory.Clear();
                this.inventory.Add(this.MasterScene.Player.Inventory.ItemList);
                this.inventory.Sort();
                Soulcraft.Engine.Sound.Play(this.sellSoundName);
                this.UpdatePlayerStats();
                this.MasterScene.AccountData.Save();
                this.sellItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

                this.HandleTab(this.GetActiveTab());
            }
        }
        /// <summary>
        /// Closes detail widgets first. If the shop was reached from MainScene, it steps back;
        /// otherwise it moves forward to MainScene.
        /// </summary>
        protected override void BackExecute()
        {
            this.HandleTab(this.GetActiveTab());

            if (this.MasterScene.PreviousScene == Scenes.MainScene)
            {
                this.MasterScene.Previous();
                return;
            }

            this.MasterScene.Next(Scenes.MainScene);
        }
        /// <summary>
        /// Returns to the inventory when the shop was opened from it. Otherwise it opens the
        /// inventory if unlocked, or MainScene if not.
        /// </summary>
        protected void InventoryButton_Clicked(BaseUIElement sender, Command inputData)
        {
            if (this.MasterScene.PreviousScene == Scenes.InventoryScene)
            {
                this.MasterScene.Previous();
            }
            else
            {
                if (this.MasterScene.Unlocked(Scenes.InventoryScene))
                {
                    this.MasterScene.Next(Scenes.InventoryScene);
                }
                else
                {
                    this.MasterScene.Next(Scenes.MainScene);
                }
            }

            inputData.IsHandled = true;
        }


        /// <summary>
        /// Toggles the sell widget for a backpack item. Clicking another item switches the widget
        /// to it, and clicking the shown item again closes it.
        /// </summary>
        private void InventoryItemClicked(BaseUIElement sender, Command e)
        {
            e.IsHandled = true;

            // A click that is not on an item widget, or is on an empty slot, closes the sell
            // widget and re-applies the tab.
            if (!(sender is Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget) || (sender is Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget) && ((Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget)sender).Item == null)
            {
                this.sellItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

                this.HandleTab(this.GetActiveTab());
                return;
            }

            Equipment.Item equippedItem = null;
            Equipment.Item clickedItem = ((Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget)sender).Item as Equipment.Item;

            // The equipped item of the same type is looked up in Player.Items by the type's index
            // and passed to the widget for comparison. Potion and Invalid have no equipment slot.
            if (this.MasterScene.Player != null && clickedItem != null && clickedItem.Type != Equipment.EquipmentType.Potion && clickedItem.Type != Equipment.EquipmentType.Invalid)
                equippedItem = this.MasterScene.Player.Items[(int)clickedItem.Type];

            if (this.sellItemWidget.State == Delta.Scenes.Enums.ControlState.Invisible || (this.sellItemWidget.State == Delta.Scenes.Enums.ControlState.Enabled && clickedItem != this.sellItemWidget.Equipment))
            {
                this.sellItemWidget.SetItem(clickedItem, equippedItem, this.MasterScene.Player);
                this.sellItemWidget.State = Delta.Scenes.Enums.ControlState.Enabled;

                // Opening the sell widget hides the sale and item lists, except on the booster
                // tab.
                if (!this.boosterShopTab.IsActive)
                {
                    this.saleShop.Visible = false;
                    this.itemShop.Visible = false;
                }
            }
            else
            {
                this.sellItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

                // On closing, the list for the active tab is shown again. The item list is shown
                // only when a category is open, which ShowBackButton marks.
                if (this.saleShopTab.IsActive)
                {
                    this.saleShop.Visible = true;
                }
                else if (this.itemShopTab.IsActive)
                {
                    if (this.itemShopTab.ShowBackButton)
                        this.itemShop.Visible = true;
                }
            }
        }

        /// <summary>
        /// Opens the item shop list for the clicked button's category. A null sender, as from
        /// SetTab's default case, changes nothing apart from marking the input handled.
        /// </summary>
        protected void EquipmentButton_Clicked(BaseUIElement sender, Command inputData)
        {
            Soulcraft.UI.Buttons.EquipmentButton eb = sender as Soulcraft.UI.Buttons.EquipmentButton;

            if (eb != null)
            {
                this.itemShopEquipmentState = eb.EquipmentType;

                this.UpdateItemShopItems();
                this.HandleTab(this.itemShopTab);
            }
            // inputData is null when SetTab calls this directly.
            if (inputData != null)
            {
                inputData.IsHandled = true;
            }
        }

        /// <summary>
        /// Toggles the buy widget for a shop list item or the potion offer, in the same way as the
        /// sell widget for the backpack.
        /// </summary>
        private void ShopItemClicked(BaseUIElement sender, Command e)
        {
            e.IsHandled = true;

            if (!(sender is Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget) || (sender is Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget) && ((Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget)sender).Item == null)
            {
                this.buyItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

                this.HandleTab(this.GetActiveTab());
                return;
            }

            // Clicking the potion offer resets the state to Invalid. ItemBought then skips the
            // category replacement, and HandleTab keeps the category picker.
            if (sender == this.potionItemWidget)
                this.itemShopEquipmentState = Equipment.EquipmentType.Invalid;

            Equipment.Item equippedItem = null;
            Equipment.Item clickedItem = ((Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget)sender).Item as Equipment.Item;

            if (this.MasterScene.Player != null && clickedItem != null && clickedItem.Type != Equipment.EquipmentType.Potion && clickedItem.Type != Equipment.EquipmentType.Invalid)
                equippedItem = this.MasterScene.Player.Items[(int)clickedItem.Type];

            // The widget opens for a new item and stays open when another item is clicked. A
            // second click on the shown item closes it.
            if (this.buyItemWidget.State == Delta.Scenes.Enums.ControlState.Invisible || (this.buyItemWidget.State == Delta.Scenes.Enums.ControlState.Enabled && clickedItem != this.buyItemWidget.Equipment))
            {
                this.buyItemWidget.SetItem(clickedItem, equippedItem, this.MasterScene.Player);

                this.buyItemWidget.State = Delta.Scenes.Enums.ControlState.Enabled;

                // The backpack is hidden while the buy widget is open, and shown again on close
                // except on the booster tab.
                this.inventory.Visible = false;
            }
            else
            {
                this.buyItemWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

                if (!this.boosterShopTab.IsActive)
                    this.inventory.Visible = true;
            }
        }
        /// <summary>
        /// Opens the booster detail widget for a clicked catalog entry. An empty slot, or another
        /// click on the booster already shown, closes it instead.
        /// </summary>
        private void ShopBoosterClicked(BaseUIElement sender, Command e)
        {
            e.IsHandled = true;

            if (!(sender is Soulcraft.UI.Widgets.ShopItemWidgets.BoosterWidget) || (sender is Soulcraft.UI.Widgets.ShopItemWidgets.BoosterWidget) && ((Soulcraft.UI.Widgets.ShopItemWidgets.BoosterWidget)sender).Item == null)
            {
                this.buyBoosterWidget.State = Delta.Scenes.Enums.ControlState.Invisible;

                this.HandleTab(this.GetActiveTab());
                return;
            }

            Booster.BaseBooster b = ((Soulcraft.UI.Widgets.ShopItemWidgets.BoosterWidget)sender).Item as Booster.BaseBooster;

            if (b != null)
            {
                if (b == this.buyBoosterWidget.Booster && this.buyBoosterWidget.State == Delta.Scenes.Enums.ControlState.Enabled)
                {
                    this.HandleTab(this.GetActiveTab());
                    return;
                }
                this.buyBoosterWidget.SetItem(b);
                this.buyBoosterWidget.State = Delta.Scenes.Enums.ControlState.Enabled;
            }
        }

        /// <summary>
        /// Shared close handler for all three detail widgets. Re-applying the tab hides them.
        /// </summary>
        private void WidgetClosed(BaseUIElement sender, Command e)
        {
            e.IsHandled = true;

            this.HandleTab(this.GetActiveTab());
        }

        /// <summary>
        /// Always handled, even when the tab is already active. This makes it the way back from a
        /// category list to the category picker.
        /// </summary>
        private void ItemShopTab_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;
            Soulcraft.UI.Buttons.TabButton tb = sender as Soulcraft.UI.Buttons.TabButton;
            if (tb != null)
            {
                this.itemShopEquipmentState = Equipment.EquipmentType.Invalid;
                this.HandleTab(tb);
            }
        }

        /// <summary>
        /// Ignored while the sale tab is already active, so open widgets are not reset.
        /// </summary>
        private void SaleShopTab_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            Soulcraft.UI.Buttons.TabButton tb = sender as Soulcraft.UI.Buttons.TabButton;
            if (tb != null && !tb.IsActive)
            {
                this.HandleTab(tb);
            }
        }
        /// <summary>
        /// Ignored while the booster tab is already active, so open widgets are not reset.
        /// </summary>
        private void BoosterShopTab_Clicked(BaseUIElement sender, Command inputData)
        {
            inputData.IsHandled = true;

            Soulcraft.UI.Buttons.TabButton tb = sender as Soulcraft.UI.Buttons.TabButton;
            if (tb != null && !tb.IsActive)
            {
                this.HandleTab(tb);
            }
        }

        /// <summary>
        /// Public entry point that opens the item tab on a given equipment category. The four group
        /// types all map to the gems button.
        /// </summary>
        public void SetTab(Equipment.EquipmentType equipmentType)
        {
            // Shows the item tab with the current state first. The button handler below then sets
            // the category and shows the tab again.
            this.HandleTab(itemShopTab);

            Soulcraft.UI.Buttons.Button button = null;
            switch (equipmentType)
            {
                case Soulcraft.Equipment.EquipmentType.Weapon:
                    button = this.weaponTypeButton;
                    break;
                case Soulcraft.Equipment.EquipmentType.Amulet:
                    button = this.amuletTypeButton;
                    break;
                case Soulcraft.Equipment.EquipmentType.Armor:
                    button = this.armorTypeButton;
                    break;
                case Soulcraft.Equipment.EquipmentType.Boots:
                    button = this.bootsTypeButton;
                    break;
                case Soulcraft.Equipment.EquipmentType.Glove:
                case Soulcraft.Equipment.EquipmentType.SecondaryGem:
                case Soulcraft.Equipment.EquipmentType.Shinguards:
                case Soulcraft.Equipment.EquipmentType.Helmet:
                    button = this.gemsTypeButton;
                    break;
                // Potion, Invalid and any other type leave the button null. The item tab then
                // stays as it was first shown.
                default:
                    break;
            }

            this.EquipmentButton_Clicked(button, null);
        }

        /// <summary>
        /// Central visibility switch. Every control is first reset to hidden or inactive, and then
        /// the parts for the given tab are enabled. A null tab leaves everything unchanged.
        /// </summary>
        private void HandleTab(Soulcraft.UI.Buttons.TabButton activeTab)
        {
            if ((object)activeTab == null)
            {
                return;
            }

            this.buyItemWidget.Visible = false;
            this.sellItemWidget.Visible = false;
            this.buyBoosterWidget.Visible = false;
            this.saleShopTab.IsActive = false;
            this.saleShop.Visible = false;
            this.itemShopTab.IsActive = false;
            this.itemShop.Visible = false;
            this.boosterShopTab.IsActive = false;
            this.boosterShop.Visible = false;
            this.inventory.Visible = false;
            this.weaponTypeButton.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.amuletTypeButton.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.armorTypeButton.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.bootsTypeButton.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.gemsTypeButton.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.refreshButton.State = Delta.Scenes.Enums.ControlState.Invisible;
            this.potionItemWidget.Visible = false;
            this.inventoryButton.Visible = false;
            // The header defaults to "menu_offers". Only the item tab's category view overrides
            // it.
            this.shopInfoLabel.I18nIdentifier = "menu_offers";
            this.inventoryInfoLabel.Visible = false;
            this.activeBoosterWidget.Visible = false;
            this.activeBoosterNameLabel.Visible = false;
            this.activeBoosterDescLabel.Visible = false;
            this.activeBoosterProgress.Visible = false;
            this.activeBoosterProgress.Visible = false;
            this.activeBoosterRemainingLabel.Visible = false;

            // Sale tab: the offer list, the refresh button, the inventory button and the backpack
            // with its label.
            if ((object)activeTab == (object)this.saleShopTab)
            {
                this.BackgroundName = "BackgroundShop";

                this.saleShopTab.IsActive = true;
                this.saleShop.Visible = true;

                this.refreshButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                this.inventoryButton.Visible = true;
                this.inventory.Visible = true;
                this.inventoryInfoLabel.Visible = true;
                this.inventoryInfoLabel.I18nIdentifier = "menu_backpack";

            }
            else if ((object)activeTab == (object)this.itemShopTab)
            {
                // Item tab: the backpack is shown here too, and ShowBackButton starts false until
                // a category is open.
                this.BackgroundName = "BackgroundShopItems";

                this.itemShopTab.IsActive = true;
                this.itemShopTab.ShowBackButton = false;
                this.inventoryButton.Visible = true;
                this.inventory.Visible = true;
                this.inventoryInfoLabel.Visible = true;
                this.inventoryInfoLabel.I18nIdentifier = "menu_backpack";

                // Category picker. Each button is enabled or disabled by its slot unlock at the
                // player's level, which assumes a player exists.
                if (this.itemShopEquipmentState == Equipment.EquipmentType.Invalid)
                {
                    int level = this.MasterScene.Player.Level;

                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Weapon Slot", level))
                        this.weaponTypeButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    else
                        this.weaponTypeButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Amulet Slot", level))
                        this.amuletTypeButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    else
                        this.amuletTypeButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Boots Slot", level))
                        this.bootsTypeButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    else
                        this.bootsTypeButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Armor Slot", level))
                        this.armorTypeButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    else
                        this.armorTypeButton.State = Delta.Scenes.Enums.ControlState.Disabled;

                    // The gems button covers four slots, so it is enabled when any one of them is
                    // unlocked.
                    bool gemEqSlot = false;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Gloves Slot", level))
                        gemEqSlot = true;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Gem Slot", level))
                        gemEqSlot = true;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Shins Slot", level))
                        gemEqSlot = true;
                    if (Soulcraft.Progress.ProgressManager.Instance.Unlocked("Helmet Slot", level))
                        gemEqSlot = true;

                    if (gemEqSlot)
                        this.gemsTypeButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    else
                        this.gemsTypeButton.State = Delta.Scenes.Enums.ControlState.Disabled;

                    this.potionItemWidget.Visible = true;
                }
                else
                {
                    // Category view: the filtered list, the refresh button and the back button,
                    // which is the flag InventoryItemClicked checks.
                    this.itemShop.Visible = true;
                    this.refreshButton.Visible = true;
                    this.itemShopTab.ShowBackButton = true;
                    // The header names the category. All four group types share the "skill_buff"
                    // key.
                    switch (this.itemShopEquipmentState)
                    {
                        case Equipment.EquipmentType.Weapon:
                            this.shopInfoLabel.I18nIdentifier = "menu_slot_weapon";
                            break;
                        case Equipment.EquipmentType.Amulet:
                            this.shopInfoLabel.I18nIdentifier = "menu_slot_amulet";
                            break;
                        case Equipment.EquipmentType.Armor:
                            this.shopInfoLabel.I18nIdentifier = "menu_slot_armor";
                            break;
                        case Equipment.EquipmentType.Boots:
                            this.shopInfoLabel.I18nIdentifier = "menu_slot_boots";
                            break;
                        case Equipment.EquipmentType.Glove:
                        case Equipment.EquipmentType.SecondaryGem:
                        case Equipment.EquipmentType.Shinguards:
                        case Equipment.EquipmentType.Helmet:
                            this.shopInfoLabel.I18nIdentifier = "skill_buff";
                            break;
                        default:
                            break;
                    }
                }
            }
            else if ((object)activeTab == (object)this.boosterShopTab)
            {
                // Booster tab: the catalog and the name label are shown. The backpack stays
                // hidden, so detail widgets here do not toggle it.
                this.BackgroundName = "BackgroundShopItems";

                this.boosterShopTab.IsActive = true;
                this.boosterShop.Visible = true;
                this.activeBoosterNameLabel.Visible = true;
                this.activeBoosterNameLabel.TextAlignment = TextAlignmentType.Left;

                if (this.MasterScene != null && this.MasterScene.AccountData != null && this.MasterScene.AccountData.ActiveBooster != null)
                {
                    Booster.BaseBooster activeBooster = this.MasterScene.AccountData.ActiveBooster;

                    if (activeBooster.IsActive)
                    {
                        this.inventoryInfoLabel.Visible = true;
                        this.inventoryInfoLabel.I18nIdentifier = "menu_active_booster";
                        this.activeBoosterWidget.Visible = true;
                        this.activeBoosterDescLabel.Visible = true;
                        this.activeBoosterProgress.Visible = true;
                        this.activeBoosterProgress.Visible = true;
                        this.activeBoosterRemainingLabel.Visible = true;
                        this.activeBoosterWidget.Item = activeBooster;

                        // Remaining amount, meaning duration minus the value used so far.
                        long time = activeBooster.Duration.GetValue() - activeBooster.GetValue();
                        if (activeBooster is Booster.TimeBooster)
                        {
                            activeBooster.Update();
                            // Time boosters show their duration in whole days. For example,
                            // 259200000 ms divided by 86400000 gives 3, and the countdown uses the
                            // same tick conversion as Update.
                            this.activeBoosterNameLabel.Text = (activeBooster.Duration.GetValue() / 86400000) + " " + I18n.Language.Get(activeBooster.Name);
                            TimeSpan t = new TimeSpan(time * 10000);
                            this.activeBoosterRemainingLabel.Text = t.Days.ToString("00") + ":" + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
                        }
                        else
                        {
                            // Win boosters show their raw duration count, and the raw remaining
                            // count as the countdown text.
                            this.activeBoosterNameLabel.Text = activeBooster.Duration.GetValue() + " " + I18n.Language.Get(activeBooster.Name);
                            this.activeBoosterRemainingLabel.Text = time.ToString();
                        }
                        this.activeBoosterDescLabel.I18nIdentifier = activeBooster.Description;

                        this.activeBoosterProgress.Progress = (float)((double)activeBooster.GetValue() / (double)activeBooster.Duration.GetValue());
                        this.activeBoosterProgress.Text = activeBoosterRemainingLabel.Text;
                    }
                    else
                    {
                        // An expired booster clears the panel label and shows the centred
                        // "menu_no_active_booster" message.
                        this.inventoryInfoLabel.I18nIdentifier = "";
                        this.activeBoosterNameLabel.TextAlignment = TextAlignmentType.Center;
                        this.activeBoosterNameLabel.I18nIdentifier = "menu_no_active_booster";
                    }
                }

                this.inventoryButton.Visible = true;
                // The countdown label stays hidden, because its text is copied into the progress
                // widget instead.
                this.activeBoosterRemainingLabel.Visible = false;
            }
        }

        /// <summary>
        /// Returns the tab whose IsActive flag is set, checking the item, sale and booster tabs in
        /// that order, or null if none is set. HandleTab keeps at most one flag set.
        /// </summary>
        public Soulcraft.UI.Buttons.TabButton GetActiveTab()
        {
            if (this.itemShopTab.IsActive)
                return this.itemShopTab;
            if (this.saleShopTab.IsActive)
                return this.saleShopTab;
            if (this.boosterShopTab.IsActive)
                return this.boosterShopTab;

            return null;
        }
        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Full-screen click catcher that closes open detail widgets.
        /// </summary>
        private Soulcraft.UI.Buttons.Button screenControl;
        /// <summary>
        /// Backpack widget, reloaded from the player's inventory on open and after each sale.
        /// </summary>
        private Soulcraft.UI.Widgets.ItemCollectionWidget inventory;
        /// <summary>
        /// Sale list, a view of Player.RandomShopItems.
        /// </summary>
        private Soulcraft.UI.Widgets.ItemCollectionWidget saleShop;
        /// <summary>
        /// Item shop list, holding one category filtered from Player.ShopItems.
        /// </summary>
        private Soulcraft.UI.Widgets.ItemCollectionWidget itemShop;
        /// <summary>
        /// Booster catalog, filled once per scene instance.
        /// </summary>
        private Soulcraft.UI.Widgets.ItemCollectionWidget boosterShop;
        private Soulcraft.UI.Buttons.EquipmentButton weaponTypeButton;
        private Soulcraft.UI.Buttons.EquipmentButton amuletTypeButton;
        private Soulcraft.UI.Buttons.EquipmentButton armorTypeButton;
        private Soulcraft.UI.Buttons.EquipmentButton bootsTypeButton;
        /// <summary>
        /// Single button for the Glove, Helmet, SecondaryGem and Shinguards group.
        /// </summary>
        private Soulcraft.UI.Buttons.EquipmentButton gemsTypeButton;
        /// <summary>
        /// Potion offer shown on the item tab's category picker and re-priced after each potion
        /// purchase.
        /// </summary>
        private Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget potionItemWidget;
        private Soulcraft.UI.Widgets.ItemDetailWidgets.BuyItemDetailWidget buyItemWidget;
        private Soulcraft.UI.Widgets.ItemDetailWidgets.SellItemDetailWidget sellItemWidget;
        private Soulcraft.UI.Widgets.ItemDetailWidgets.BuyBoosterDetailWidget buyBoosterWidget;
        private Soulcraft.UI.Buttons.GoldButton refreshButton;
        private Soulcraft.UI.Buttons.TabButton itemShopTab;
        private Soulcraft.UI.Buttons.TabButton saleShopTab;
        private Soulcraft.UI.Buttons.TabButton boosterShopTab;
        private Soulcraft.UI.Buttons.Button inventoryButton;
        private string sellSoundName;
        /// <summary>
        /// Chosen item shop category. Invalid means the category picker is shown, and it also makes
        /// GenerateShopItems rebuild every category.
        /// </summary>
        private Equipment.EquipmentType itemShopEquipmentState;
        private UI.Labels.Label shopInfoLabel;
        private UI.Labels.Label inventoryInfoLabel;
        private UI.Widgets.ShopItemWidgets.BoosterWidget activeBoosterWidget;
        private UI.Labels.Label activeBoosterNameLabel;
        private UI.Labels.Label activeBoosterDescLabel;
        private UI.Widgets.LoadingWidget activeBoosterProgress;
        private UI.Labels.Label activeBoosterRemainingLabel;

        /// <summary>
        /// Same amount as the refresh cost of 4 gold set in Open and after a refresh.
        /// </summary>
        private const int DefaultRefreshValue = 4;
        /// <summary>
        /// Markup factor applied to the soul and gold prices of generated item shop stock. For
        /// example, 100 becomes 130.
        /// </summary>
        private const double PriceIncreaseValue = 1.3;
        #endregion

    }
}
