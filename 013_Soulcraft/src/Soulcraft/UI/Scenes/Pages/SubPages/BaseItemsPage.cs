/*
 * Drives a sub-page that lists item cards of one EquipmentType (ItemType) in a scrolling card
 * panel and maps the selected card onto the page's action buttons. SetPlayerShopItems rebuilds the
 * panel from the player's equipped item, shop, mythical shop and inventory lists, reusing tile
 * objects through a TileCache. It ends in RefreshAllTiles, which recomputes per-tile flags and
 * reruns ActiveTileChanged to configure buttonBar[0] to [2]. Button clicks buy, sell, equip,
 * upgrade or preview the active card, and buttonBar[2] rerolls the shop through RefreshShopItems.
 * While refreshInProgress is set, UpdateControl animates the reroll each frame until the
 * completion delegate clears the flag.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.I18n;
using System;
using System.Collections.Generic;
using System.Linq;
using Delta.UserInterface.Base;
using BralaVan;
using Soulcraft.Equipment;
using Soulcraft.Equipment.SpecialItems;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Tiles;
using Soulcraft.UI.Scenes.Pages;
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Tutorial;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    public abstract class BaseItemsPage : BaseSubPage
    {
        #region Constants

        private const float CardVelocity = 3F;

        #endregion

        #region Variables

        /// <summary>
        /// Localization keys for the hint tile's short text, popup header and popup long text;
        /// SetPlayerShopItems passes each through Localization.Get when it fills the HintTile.
        /// </summary>
        protected string sarielsHintTextLoca;
        protected string sarielsPopupHeaderTextLoca;
        protected string sarielsPopupLongTextLoca;
        /// <summary>
        /// Filters every item list read on this page and indexes player.Items by its int value; the
        /// constructor leaves it at EquipmentType.Invalid.
        /// </summary>
        protected EquipmentType ItemType;

        /// <summary>
        /// Overview tile of the equipped items, taken from the tile cache and added only while the
        /// menu tutorial is unfinished; it highlights ItemType.
        /// </summary>
        private EquippedItemsTile equippedItemTile;
        /// <summary>
        /// Tiles whose items the reroll deletes, collected in the first reroll delegate; the list
        /// is created anew on each reroll.
        /// </summary>
        private List<ItemTile> cardsToRemove;
        /// <summary>
        /// Set while a reroll runs. It suppresses automatic selection in SetPlayerShopItems and
        /// RefreshAllTiles, blocks further reroll clicks and drives the icon spin in UpdateControl;
        /// Close and the reroll's completion delegate clear it.
        /// </summary>
        private bool refreshInProgress;
        /// <summary>
        /// While set together with refreshInProgress, UpdateControl scrolls the panel toward zero
        /// each frame.
        /// </summary>
        private bool scrollToZero;
        private int refreshCardIndex;
        private float newShopCardsOrignalMargin;
        /// <summary>
        /// Tiles added by the last SetPlayerShopItems whose EquippedVisible is false; recreated on
        /// every call.
        /// </summary>
        private List<BaseTile> newShopCards;
        /// <summary>
        /// True only around the first SetPlayerShopItems call in Open; RefreshShopItems reads it to
        /// choose between the animated path, which consumes a free refresh, and a plain rebuild.
        /// </summary>
        private bool skipRefreshAnimation;
        /// <summary>
        /// First ItemTile appended by SetPlayerShopItems; it is selected after a rebuild and again
        /// by the reroll's completion delegate.
        /// </summary>
        private BaseTile firstTileToBeSelected;
        private Color originalTileColor;

        #endregion

        #region Constructors

        public BaseItemsPage() : this(false) { }

        /// <summary>
        /// Sets ItemType to Invalid and the three localization keys to empty strings; the equipped
        /// tile and the first selection start null and are filled by SetPlayerShopItems.
        /// </summary>
        public BaseItemsPage(bool constructFromContent) : base(constructFromContent)
        {
            ItemType = EquipmentType.Invalid;
            sarielsHintTextLoca = "";
            sarielsPopupHeaderTextLoca = "";
            sarielsPopupLongTextLoca = "";

            this.equippedItemTile = null;

            this.firstTileToBeSelected = null;
        }

        #endregion

        #region Open / Close

        /// <summary>
        /// Builds the panel once with skipRefreshAnimation set. If CheckShopItems finds no shop
        /// items of this type and calls RefreshShopItems, its fill delegate takes the non-animated
        /// branch as long as it runs while the flag is still set. UpdatePageContent then runs, and
        /// because the panel now holds tiles it only refreshes them.
        /// </summary>
        public override void Open()
        {
            base.Open();
            skipRefreshAnimation = true;

            SetPlayerShopItems();
            skipRefreshAnimation = false;
            this.cardPanel.UseOverscrolling = false;
            originalTileColor = buttonBar[2].DefaultMaterial.BlendColor;            

            UpdatePageContent();
        }

        /// <summary>
        /// Clears refreshInProgress so the refresh icon stops spinning in UpdateControl. While the
        /// tutorial is unfinished, it also removes buttonBar[0] and buttonBar[2] from
        /// BaseElement.NotifiedElements, where ActiveTileChanged and SetPlayerShopItems add them.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if (refreshInProgress)
            {
                refreshInProgress = false;
            }

            if (rootScene.Player.TutorialState != MenuTutorialState.Finished) {
                BaseElement.NotifiedElements.Remove(this.buttonBar[0]);
                BaseElement.NotifiedElements.Remove(this.buttonBar[2]);
            }
        }

        #endregion

        /// <summary>
        /// Turns off overscrolling and automatic selection of newly added elements, so selection is
        /// driven by firstTileToBeSelected and SetActiveTile; cardPanel may still be null here,
        /// hence the check.
        /// </summary>
        public override void AssignReferences()
        {
            
            base.AssignReferences();
            
            if (cardPanel != null)
            {
                cardPanel.UseOverscrolling = false;
                cardPanel.AutoSelectNewElement = false;
            }
        }

        /// <summary>
        /// Chooses between a light and a full update: with tiles already in the panel it only
        /// recomputes their flags and buttons via RefreshAllTiles, and with an empty panel it
        /// rebuilds everything through SetPlayerShopItems, which itself ends in RefreshAllTiles.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();
            if (cardPanel.GetContent<BaseTile>().Count > 0)
            {
                RefreshAllTiles();
            }
            else
            {
                this.SetPlayerShopItems();
            }
        }

        /// <summary>
        /// Maps the newly active card onto the three action buttons. buttonBar[2] is always reset
        /// to the Refresh state with the reroll cost for the player's level. An ItemTile falls into
        /// one of three cases, tested in order: the item equipped in its slot, an owned inventory
        /// item, or anything else (shop and mythical offers). A non-item card hides the first two
        /// buttons.
        /// </summary>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);
            // entferne alle gewünschten Controls aus der Notify-Liste und überschreibe entsprechend die Informationen
            BaseElement.NotifiedElements.Remove(this.buttonBar[0]);

            this.rootScene.SetupButton(buttonBar[2], ActionButtonState.Refresh, this.rootScene.GetRerollCost(rootScene.Player.Level), true);

            ItemTile tile = active as ItemTile;
            if (tile != null)
            {
                BasePlayer player = rootScene.Player;
                EtherealWeapon weapon = tile.Item as EtherealWeapon;

                // An item counts as equipped when it is the object stored at its type's index in
                // player.Items; this case wins over inventory membership because it is tested
                // first.
                bool isEquippedItem = player.Items[(int)tile.Item.Type] == tile.Item;
                bool isShopItem = player.Inventory.ItemList.Contains(tile.Item);
                bool isEtherealItem = tile.Item is EtherealItem || tile.Item is EtherealWeapon;

                if (isEquippedItem)
                {
                    // Equipped ethereal items have no upgrade: the primary button is hidden and
                    // only a SwordOfSouls gets a Preview button.
                    if (isEtherealItem)
                    {
                        buttonBar[0].Visible = false;
                        if (weapon is SwordOfSouls)
                        {
                            this.rootScene.SetupButton(buttonBar[1], ActionButtonState.Preview, 0L, false);
                        }
                    }
                    else
                    // upgrade
                    {
                        this.rootScene.SetupButton(buttonBar[0], ActionButtonState.Upgrade, 0L, false);
                        // During the tutorial, the Upgrade button is flagged for notification only
                        // when the player's essences cover a crafting step; the Contains check
                        // keeps it from being added twice.
                        if (rootScene.Player.TutorialState != MenuTutorialState.Finished) {
                            if (this.IsCraftingPossible(player.Items[(int)tile.Item.Type]) && !BaseElement.NotifiedElements.Contains(this.buttonBar[0])) {
                                BaseElement.NotifiedElements.Add(this.buttonBar[0]);
                            }
                        }
                        buttonBar[1].Visible = false;
                    }
                }
                else if (isShopItem)
                {
                    // Owned, unequipped items offer Equip, with a cloth-drop sound on the button.
                    this.rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, 0L, true);

                    this.buttonBar[0].SoundName = "general_drop_cloth";

                    // Non-premium accounts cannot equip an item still marked PendingPurchase: the
                    // primary button becomes the Goldmember offer, and for non-ethereal items the
                    // sell button is hidden below.
                    if (!this.rootScene.AccountData.Premium && tile.Item.PendingPurchase)
                    {
                        this.rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, 0L, true);
                    }

                    if (isEtherealItem)
                    {
                        this.rootScene.SetupButton(buttonBar[1], ActionButtonState.Preview, 0L, false);
                        buttonBar[1].Visible = tile.Item is SwordOfSouls;
                    }
                    else
                    {
                        // Offers to sell the item for its SoulPriceSell.
                        this.rootScene.SetupButton(buttonBar[1], ActionButtonState.Souls, tile.Item.SoulPriceSell, false);

                        if(!this.rootScene.AccountData.Premium && tile.Item.PendingPurchase)
                        {
                            buttonBar[1].Visible = false;
                        }
                    }
                }
                else
                {
                    // Only mythical weapons get a Preview button; every other offer hides the
                    // second button.
                    if (tile.IsMythical)
                    {
                        if (tile.Item.Type == EquipmentType.Weapon)
                        {
                            this.rootScene.SetupButton(buttonBar[1], ActionButtonState.Preview, 0L, false);
                        }
                        else
                        {
                            buttonBar[1].Visible = false;
                        }
                    }
                    else
                    {
                        buttonBar[1].Visible = false;
                    }
                    if (tile.BrandBoostPromotion)
                    {
                        this.rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0L, false);
                        // The primary button is usable once the tutorial state is at least
                        // Menu1_PressRefresh, or is Finished; the second button is disabled either
                        // way.
                        this.buttonBar[0].Enable = player.TutorialState >= MenuTutorialState.Menu1_PressRefresh || player.TutorialState == MenuTutorialState.Finished;
                        this.buttonBar[1].Enable = false;
                    }
                    else if (tile.GoldMemberOnly && !this.rootScene.AccountData.Premium)
                    {
                        this.rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, 0L, false);
                        this.buttonBar[0].Enable = player.TutorialState >= MenuTutorialState.Menu1_PressRefresh || player.TutorialState == MenuTutorialState.Finished;
                        this.buttonBar[1].Enable = false;
                    }
                    else
                    {
                        // Any other offer opens its detail view.
                        this.rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail, 0L, true);
                    }
                }

            }
            else
            {
                buttonBar[0].Visible = false;
                buttonBar[1].Visible = false;
                // The refresh button stays visible for every non-hint card.
                buttonBar[2].Visible = !(active is HintTile);
            }
        }

        /// <summary>
        /// Rebuilds the card panel from scratch. The current tiles are moved into a TileCache and
        /// handed out again through Get, so repeated rebuilds reuse tile objects. Cards are
        /// appended in a fixed order: equipped-items tile (tutorial only), hint tile, the item
        /// equipped in ItemType's slot, pending-purchase inventory items (non-premium only), shop
        /// items, mythical shop items (tutorial only), then the remaining inventory items.
        /// </summary>
        internal virtual void SetPlayerShopItems()
        {
            // While the tutorial runs, the refresh button is flagged for notification as long as
            // free refreshes remain and unflagged once they reach zero; a negative count leaves
            // the flag unchanged.
            if (rootScene.Player.TutorialState != MenuTutorialState.Finished) {
                if (rootScene.Player.FreeRefreshCount > 0) {
                    if (!BaseElement.NotifiedElements.Contains(this.buttonBar[2])) {
                        BaseElement.NotifiedElements.Add(this.buttonBar[2]);
                    }
                } else if (rootScene.Player.FreeRefreshCount == 0) {
                    BaseElement.NotifiedElements.Remove(this.buttonBar[2]);
                }
            }

            firstTileToBeSelected = null;
            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            cache.MoveFromScrollablePanel(cardPanel);

            if (rootScene.Player.TutorialState != MenuTutorialState.Finished) {
                this.equippedItemTile = cache.Get<EquippedItemsTile>();
                this.equippedItemTile.HightlightedEquipmentType = ItemType;
                this.equippedItemTile.Refresh();
                cardPanel.AddContent(this.equippedItemTile);
            }

            // The hint tile is always added, so after this call the panel holds at least one tile
            // and UpdatePageContent takes the light path.
            HintTile sarielsMessageTile = cache.Get<HintTile>();
            sarielsMessageTile.SarielsHintText = Localization.Get(this.sarielsHintTextLoca);
            sarielsMessageTile.SarielsPopupHeaderText = Localization.Get(this.sarielsPopupHeaderTextLoca);
            sarielsMessageTile.SarielsPopupLongText = Localization.Get(this.sarielsPopupLongTextLoca);
            cardPanel.AddContent(sarielsMessageTile);

            BasePlayer player = Program.RootScene.Player;

            ItemTile currentItemInfoTile = cache.Get<ItemTile>();
            // Null when nothing is equipped in this slot, in which case no current-item card is
            // shown.
            Item currentItem = player.Items[(int)ItemType];

            if (currentItem != null)
            {
                currentItemInfoTile.Item = currentItem;
                cardPanel.AddContent(currentItemInfoTile);

                if (firstTileToBeSelected == null)
                {
                    firstTileToBeSelected = currentItemInfoTile;
                }
            }

            List<BaseItem> playerShopItems = new List<BaseItem>();
            List<BaseItem> playerInventoryItems = new List<BaseItem>();
            foreach (Item item in player.ShopItems)
            {
                if (item.Type == ItemType)
                {
                    playerShopItems.Add(item);
                }
            }

            // Both lists are ordered by ascending Level; for example, shop items of levels 6, 3
            // and 5 are shown as 3, 5, 6.
            playerShopItems.Sort((BaseItem first, BaseItem second) => { return first.Level.CompareTo(second.Level); });

            foreach (Item item in player.Inventory.ItemList)
            {
                if (item.Type == ItemType)
                {
                    playerInventoryItems.Add(item);
                }
            }

            playerInventoryItems.Sort((BaseItem first, BaseItem second) => { return first.Level.CompareTo(second.Level); });

            this.newShopCards = new List<BaseTile>();
            // For non-premium accounts, pending-purchase inventory items go ahead of the shop, and
            // the final loop skips them, so each inventory item is shown exactly once; premium
            // accounts skip this loop and get every inventory item at the end.
            if (!rootScene.AccountData.Premium)
            {
                foreach (Item item in playerInventoryItems)
                {
                    if ((item as Item).PendingPurchase)
                    {
                        ItemTile tile = cache.Get<ItemTile>();

                        tile.Item = item as Item;
                        cardPanel.AddContent(tile);

                        if (firstTileToBeSelected == null)
                        {
                            firstTileToBeSelected = tile;
                        }

                        // Cards not showing the equipped marker are collected into newShopCards.
                        if (!tile.EquippedVisible)
                        {
                            this.newShopCards.Add(tile);
                        }
                    }
                }
            }

            foreach (Item item in playerShopItems)
            {
                ItemTile shopItemInfoTile = cache.Get<ItemTile>();
                shopItemInfoTile.Item = item as Item;
                cardPanel.AddContent(shopItemInfoTile);

                if (firstTileToBeSelected == null)
                {
                    firstTileToBeSelected = shopItemInfoTile;
                }

                if (!shopItemInfoTile.EquippedVisible)
                {
                    this.newShopCards.Add(shopItemInfoTile);
                }
            }

            // Mythical offers are listed only while the tutorial is unfinished.
            if (rootScene.Player.TutorialState != MenuTutorialState.Finished) {
                foreach (Item item in player.MythicalShopItems)
                {
                    if (item.Type == this.ItemType)
                    {
                        ItemTile mythicItemInfoTile = cache.Get<ItemTile>();
                        mythicItemInfoTile.IsMythical = true;
                        mythicItemInfoTile.Item = item;
                        cardPanel.AddContent(mythicItemInfoTile);

                        if (firstTileToBeSelected == null)
                        {
                            firstTileToBeSelected = mythicItemInfoTile;
                        }

                        if (!mythicItemInfoTile.EquippedVisible)
                        {
                            this.newShopCards.Add(mythicItemInfoTile);
                        }
                    }
                }
            }

            foreach (Item item in playerInventoryItems)
            {
                if (rootScene.AccountData.Premium || !(item as Item).PendingPurchase)
                {
                    ItemTile soldItemInfoTile = cache.Get<ItemTile>();
                    soldItemInfoTile.Item = item as Item;
                    cardPanel.AddContent(soldItemInfoTile);

                    if (firstTileToBeSelected == null)
                    {
                        firstTileToBeSelected = soldItemInfoTile;
                    }

                    if (!soldItemInfoTile.EquippedVisible)
                    {
                        this.newShopCards.Add(soldItemInfoTile);
                    }
                }
            }

            // Automatic selection is skipped while a reroll is in progress; the completion
            // delegate of RefreshShopItems selects firstTileToBeSelected instead.
            if (firstTileToBeSelected != null && !refreshInProgress)
            {
                SetActiveTile(firstTileToBeSelected);
            }

            // CheckShopItems can start a reroll when no shop items of this type remain;
            // RefreshAllTiles then recomputes per-tile flags and reruns ActiveTileChanged for the
            // active tile.
            this.CheckShopItems();
            this.RefreshAllTiles();
        }

        /// <summary>
        /// Walks the panel and calls SetActiveTile on an ItemTile showing the equipped marker; the
        /// callback returns true on every path, including after a match.
        /// </summary>
        private void SelectEquippedItem()
        {
            cardPanel.ForEachContentElement((BaseElement element) =>
            {
                ItemTile itemTile = element as ItemTile;
                if (itemTile != null)
                {
                    if (itemTile.EquippedVisible)
                    {
                        SetActiveTile(itemTile);
                        return true;
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Selects the first ItemTile in panel order that shows a gold price, returning false from
        /// the callback right after the match. With ignoreGoldMemberState false, gold-member-only
        /// tiles are passed over: for cards of levels 4 and 5 in that order, the level 4 card is
        /// gold-member-only (see RefreshAllTiles), so the level 5 card is chosen.
        /// </summary>
        public void SelectFirstShopItem(bool ignoreGoldMemberState)
        {
            cardPanel.ForEachContentElement((BaseElement element) =>
            {
                ItemTile itemTile = element as ItemTile;

                if (ignoreGoldMemberState)
                {
                    if (itemTile != null)
                    {
                        if (itemTile.GoldPriceVisible)
                        {
                            SetActiveTile(itemTile);
                            return false;
                        }
                    }
                }
                else
                {
                    if (itemTile != null)
                    {
                        if (itemTile.GoldPriceVisible && !itemTile.GoldMemberOnly)
                        {
                            SetActiveTile(itemTile);
                            return false;
                        }
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Counts shop items of ItemType and starts a full reroll when there are none, so an empty
        /// shop for this slot is restocked.
        /// </summary>
        private void CheckShopItems()
        {
            int shopItemCount = 0;
            foreach (Item item in rootScene.Player.ShopItems)
            {
                if (item.Type == ItemType)
                {
                    ++shopItemCount;
                }
            }

            if (shopItemCount == 0)
            {
                this.RefreshShopItems();
            }
        }

        /// <summary>
        /// Replaces a bought or claimed offer with a fresh one of the same type: a mythical item
        /// generated for the player's level, or a normal item at the old item's level. The new item
        /// goes into the matching player shop list and onto a tile that is appended to the panel
        /// and passed to MorphTile with null as the previous tile.
        /// </summary>
        public void RefreshItem(Item oldItem, bool isMythical)
        {
            BasePlayer player = rootScene.Player;
            Item item = null;
            if (isMythical)
            {
                item = ItemHelper.CreateMythicalItem(player.Level, player.Race, oldItem.Type);
                player.MythicalShopItems.Add(item);
            }
            else
            {
                item = ItemHelper.CreateItem(oldItem.Level, player.Level, player.Race, oldItem.Type);
                player.ShopItems.Add(item);
            }

            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            ItemTile tile = cache.Get<ItemTile>();
            tile.IsMythical = isMythical;
            tile.Item = item;
            cardPanel.AddContent(tile);
            this.MorphTile(null, tile);
        }

        /// <summary>
        /// Rerolls this slot's shop through SwitchTiles with two delegates. The first deletes every
        /// shop and mythical item of ItemType, records their tiles in cardsToRemove, generates four
        /// normal offers and one mythical offer, requests an account save and rebuilds the panel.
        /// The second clears refreshInProgress, unlocks scrolling, resets the refresh icon's
        /// rotation and reselects firstTileToBeSelected.
        /// </summary>
        private void RefreshShopItems()
        {
            // Any running card animation is stopped before the switch starts.
            this.cardPanel.StopCardAnimation();
            this.cardPanel.UseOverscrolling = false;

            this.SwitchTiles(new FillCardsDelegate(() =>
            {
                BasePlayer player = Program.RootScene.Player;

                List<Item> itemsToDelete = new List<Item>();
                foreach (Item item in Program.RootScene.Player.ShopItems)
                {
                    if (item.Type == this.ItemType)
                    {
                        itemsToDelete.Add(item);
                    }
                }

                foreach (Item item in Program.RootScene.Player.MythicalShopItems)
                {
                    if (item.Type == this.ItemType)
                    {
                        itemsToDelete.Add(item);
                    }
                }

                this.cardsToRemove = new List<ItemTile>();
                this.cardPanel.ForEachContentElement((BaseElement element) =>
                {
                    ItemTile cardTile = element as ItemTile;
                    if (cardTile != null)
                    {
                        if (itemsToDelete.Contains(cardTile.Item))
                        {
                            this.cardsToRemove.Add(cardTile);
                        }
                    }
                    return true;
                });

                // Removing from both lists does no harm for an item that is in only one of them;
                // List.Remove returns false for the other.
                foreach (Item item in itemsToDelete)
                {
                    player.ShopItems.Remove(item);
                    player.MythicalShopItems.Remove(item);
                }

                // With a count of one, the loop runs once and the type is overridden with
                // ItemType, so only this page's slot is restocked.
                int currentNumberOfItems = 1;

                for (int itemIndex = 0; itemIndex < currentNumberOfItems; itemIndex++)
                {
                    EquipmentType type = (EquipmentType)itemIndex;

                    if (currentNumberOfItems == 1)
                    {
                        type = this.ItemType;
                    }

                    for (int shopItemCounter = 0; shopItemCounter < 4; shopItemCounter++)
                    {
                        // Offers span the player's level minus 2 to plus 1, with a floor of 1:
                        // level 5 gives 3, 4, 5, 6, and level 1 gives 1, 1, 1, 2.
                        int itemLevel = Delta.Utilities.Helpers.MathHelper.Max(1, shopItemCounter + player.Level - 2);
                        Item item = ItemHelper.CreateItem(itemLevel, player.Level, player.Race, type);
                        // CreateItem can return null, in which case fewer than four offers are
                        // added.
                        if (item != null)
                        {
                            player.ShopItems.Add(item);
                        }
                    }

                    Item mythicItem = ItemHelper.CreateMythicalItem(player.Level, player.Race, type);
                    player.MythicalShopItems.Add(mythicItem);
                }

                // On the animated path, the reroll consumes one free refresh and sets the flags
                // UpdateControl reads; while Open builds the panel, it is rebuilt directly
                // instead.
                if (!skipRefreshAnimation)
                {
                    this.refreshInProgress = true;
                    this.scrollToZero = true;
                    player.FreeRefreshCount--;
                }
                else
                {
                    SetPlayerShopItems();
                }

                // Requests an account save and relabels the refresh button as refreshing before
                // the panel is rebuilt.
                Program.RootScene.SaveAccountData = true;
                this.buttonBar[2].ButtonLabel.Text = Localization.Get("button_refreshing");
                this.buttonBar[2].ActionState = ActionButtonState.Refresh;
                SetPlayerShopItems();
                this.scrollToZero = false;
            }),
            new FillCardsDelegate(() =>
            {
                this.refreshInProgress = false;
                this.cardPanel.LockScrolling = false;
                this.cardPanel.UseOverscrolling = false;
                this.buttonBar[2].IconMaterial.Rotation = 0;
                SetActiveTile(firstTileToBeSelected);
            }));
        }

        /// <summary>
        /// Animates a running reroll each frame. While scrollToZero holds, the panel scrolls back
        /// at 7 units per second scaled by Time.Delta, so from 1.4 it reaches zero in 0.2 s. At
        /// zero the position is clamped, the move-out card animation starts and scrolling is
        /// locked. The refresh icon turns by 200 units per second for as long as refreshInProgress
        /// is set.
        /// </summary>
        protected override void UpdateControl()
        {
            base.UpdateControl();

            if (refreshInProgress)
            {
                if (scrollToZero)
                {
                    this.cardPanel.ScrollPosition -= 7F * Time.Delta;
                    if (this.cardPanel.ScrollPosition <= 0F)
                    {
                        this.cardPanel.ScrollPosition = 0F;
                        scrollToZero = false;
                        this.cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
                        this.cardPanel.LockScrolling = true;
                        this.cardPanel.UseOverscrolling = false;
                    }
                    this.cardPanel.ForcePanelUpdate();
                    this.cardPanel.Update();
                }

                buttonBar[2].IconMaterial.Rotation += 200F * Time.Delta;
            }
        }

        /// <summary>
        /// Recomputes each ItemTile's flags from current player data before the base refresh. An
        /// item is gold-member-only when its level is even and the tile is not mythical: level 4
        /// yes, level 5 no. Only the tile holding the equipped item can be marked weak, judged by
        /// ItemHelper.IsItemWeak against the shop items.
        /// </summary>
        public override void RefreshAllTiles()
        {
            if (this.cardPanel != null)
            {
                BasePlayer player = Program.RootScene.Player;
                Item playerItem = player.Items[(int)ItemType];
                bool isPlayerItemWeak = ItemHelper.IsItemWeak(playerItem, player.ShopItems);
                bool isBrandBoostCampaingAvailable = false;

                bool isFirstMemberItemSelected = false;
                this.cardPanel.ForEachContentElement((BaseElement element) =>
                {
                    ItemTile itemTile = element as ItemTile;
                    if (itemTile != null)
                    {
                        itemTile.GoldMemberOnly = itemTile.Item.Level%2==0 && !itemTile.IsMythical;

                        if (isBrandBoostCampaingAvailable)
                        {
                            if (!isFirstMemberItemSelected && itemTile.GoldMemberOnly)
                            {
                                itemTile.BrandBoostPromotion = true;
                                isFirstMemberItemSelected = true;
                            }
                        }
                        else
                        {
                            if (itemTile.BrandBoostPromotion)
                            {
                                itemTile.BrandBoostPromotion = false;
                            }
                        }
                        if (itemTile.Item == playerItem)
                        {
                            itemTile.IsWeak = isPlayerItemWeak;
                        }
                        else
                        {
                            itemTile.IsWeak = false;
                        }
                        // IsMythical is reset from MythicalShopItems only after GoldMemberOnly is
                        // computed, so GoldMemberOnly above uses the tile's previous IsMythical
                        // value.
                        itemTile.IsMythical = player.MythicalShopItems.Contains(itemTile.Item);
                    }
                    return true;
                });
            }

            base.RefreshAllTiles();

            // Buttons are re-derived for the active tile except during a reroll, when the
            // completion delegate selects a tile instead.
            if (activeTile != null && !refreshInProgress)
            {
                ActiveTileChanged(activeTile, null, false);
            }

            cardPanel.Update();
        }

        /// <summary>
        /// Removes the card whose item Equals cardItem, if there is one, then selects the first
        /// non-gold-member shop card and scrolls to it; the selection and scroll happen even when
        /// no card matched.
        /// </summary>
        public void RemoveItemCard(Item cardItem)
        {
            ItemTile tileToRemove = null;
            this.cardPanel.ForEachContentElement((BaseElement element) =>
            {
                ItemTile itemTile = element as ItemTile;
                if (itemTile != null )
                {
                    if(itemTile.Item.Equals(cardItem))
                    {
                        tileToRemove = itemTile;
                        return true;
                    }
                }
                return true;
            });

            if(tileToRemove != null)
            {
                this.cardPanel.RemoveContent(tileToRemove);
            }
            
            this.SelectFirstShopItem(false);
            ScrollToActiveTile();
        }

        /// <summary>
        /// Runs the action currently shown on the primary button for the active ItemTile. Equip and
        /// Detail both open the tile's details popup, and Upgrade opens the upgrade popup. Gold
        /// buys the item and, on success, replaces the offer via RefreshItem. Goldmember opens the
        /// gold member popup with a cloned GoldMemberTile as its left card.
        /// </summary>
        protected override void Button1Clicked(BaseControl sender)
        {
            base.Button1Clicked(sender);

            ItemTile tile = activeTile as ItemTile;
            if (tile != null)
            {
                switch (buttonBar[0].ActionState)
                {
                    case ActionButtonState.Euro:
                        break;
                    case ActionButtonState.Equip:
                        tile.ForceDetailsPopup(this);
                        tile.Refresh();
                        break;
                    case ActionButtonState.Gold:
                        bool isMythical = tile.IsMythical;
                        int appendIndex = isMythical ? 15 : 0;

                        if (tile.BuyForGold(isMythical, appendIndex, (int)tile.Item.Type))
                        {
                            this.RefreshItem(tile.Item, isMythical);
                            this.RefreshAllTiles();
                        }
                        break;
                    case ActionButtonState.Upgrade:
                        ItemTile tileToBeUpgraded = activeTile as ItemTile;
                        tileToBeUpgraded.OpenUpgradeDetailsPopup(this);
                        tile.Refresh();
                        break;
                    case ActionButtonState.Goldmember:
                        GoldMemberInfoPopup popup = this.rootScene.GetUIInstance<GoldMemberInfoPopup>();
                        // GetUIInstance can return null, in which case no popup opens.
                        if (popup != null)
                        {
                            popup.StartPlayingWhenClosed = false;
                            var buyButtonTile = Program.RootScene.GetClonedTile<GoldMemberTile>();
                            buyButtonTile.Refresh();
                            buyButtonTile.Active = false;
                            popup.LeftCard = buyButtonTile;
                            rootScene.OpenPopupScene(popup);
                        }
                        break;
                    case ActionButtonState.Free:
                        bool brandBoost = tile.BrandBoostPromotion;                        
                        break;
                    case ActionButtonState.Detail:
                        tile.ForceDetailsPopup(this);
                        tile.Refresh();
                        break;
                }
            }
        }

        /// <summary>
        /// Chooses the second button's action from the button states rather than from the tile. A
        /// Preview state shows the preview. An Equip or Unequip primary button means the item is
        /// owned, so it is sold, its card is removed and the equipped item is reselected. Otherwise
        /// the item is bought for souls and its offer is replaced with a new one.
        /// </summary>
        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked(sender);

            ItemTile tile = activeTile as ItemTile;
            if (tile != null)
            {
                if (buttonBar[1].ActionState == ActionButtonState.Preview)
                {
                    tile.ShowPreview();
                }
                else if (buttonBar[0].ActionState == ActionButtonState.Equip || buttonBar[0].ActionState == ActionButtonState.Unequip)
                {
                    tile.Sell();
                    this.cardPanel.RemoveContent(tile);
                    this.SelectEquippedItem();
                    RefreshAllTiles();
                    ScrollToActiveTile();
                }
                else
                {
                    tile.BuyForSoul();
                    this.RefreshItem(tile.Item, tile.IsMythical);
                    this.RefreshAllTiles();
                }
            }
        }

        /// <summary>
        /// Starts a reroll when the refresh button is in the Refresh or Gold state and no reroll is
        /// already running. The || short-circuits, so rootScene.BuyForGold with the level's reroll
        /// cost is called only when FreeRefreshCount is zero or less. Scrolling is locked until the
        /// completion delegate unlocks it.
        /// </summary>
        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                if (button.ActionState == ActionButtonState.Refresh || button.ActionState == ActionButtonState.Gold)
                {
                    if (refreshInProgress)
                    {
                        return;
                    }

                    BasePlayer player = Program.RootScene.Player;
                    if (player.FreeRefreshCount > 0 || rootScene.BuyForGold(rootScene.GetRerollCost(player.Level), 4, (int)ItemType))
                    {
                        cardPanel.LockScrolling = true;
                        this.RefreshShopItems();
                    }
                }
            }
        }

        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);
        }

        /// <summary>
        /// Reports whether the player's essences cover a crafting step for the item. The
        /// maxed-upgrade price uses the quality one below the buff count and is compared only with
        /// Essences[0]. The next-step price uses the quality equal to the buff count and is
        /// compared with Essences[1] to [4]. Because &amp;&amp; binds tighter than ||, each of
        /// those four tests also needs that price to be non-negative.
        /// </summary>
        protected bool IsCraftingPossible(Item itemToCraft)
        {
            bool result = false;
            ItemQuality buffItemQuality = (ItemQuality)(itemToCraft.BuffList.Count-1);
            SecureLong priceForMaxedUpgrade = new SecureLong(ItemHelper.GetCraftingBuffPrice(buffItemQuality, itemToCraft.Level, rootScene.Player.Level));
            // -1 stands for no further upgrade and fails every >= 0 guard below. With four buffs,
            // only Essences[0] against the quality-3 price counts; with two buffs, Essences[0] is
            // checked at quality 1 and the others at quality 2.
            SecureLong priceForNextUpgrade = new SecureLong(-1);
            if (itemToCraft.BuffList.Count < 4) // if item can be upgradet further
            {
                priceForNextUpgrade = new SecureLong(ItemHelper.GetCraftingBuffPrice((ItemQuality)itemToCraft.BuffList.Count, itemToCraft.Level, rootScene.Player.Level));
            }

            if (rootScene.Player.Essences[0] >= priceForMaxedUpgrade || rootScene.Player.Essences[1] >= priceForNextUpgrade && priceForNextUpgrade >= 0 || rootScene.Player.Essences[2] >= priceForNextUpgrade && priceForNextUpgrade >= 0 || rootScene.Player.Essences[3] >= priceForNextUpgrade && priceForNextUpgrade >= 0 || rootScene.Player.Essences[4] >= priceForNextUpgrade && priceForNextUpgrade >= 0)
            {
                result = true;
            }
            return result;
        }

        private void OnBrandBoostItemReady()
        {
            Log.Info("Get a free BrandBoost item.");
            ItemTile tile = activeTile as ItemTile;
            if (tile != null)
            {
                if (tile.GetForFree())
                {
                    this.RefreshItem(tile.Item, tile.IsMythical);
                    this.RefreshAllTiles();
                }
            }
        }
    }
}
