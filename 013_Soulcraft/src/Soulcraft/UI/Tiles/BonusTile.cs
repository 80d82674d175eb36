/*
 * Drives a treasure chest tile: it shows whether the chest is free, gold-member only or priced in
 * gold. When opened, it rolls one weighted reward, grants it to the player or account at once, and
 * returns a freshly cloned tile that displays what was won. AssignReferences looks up the child
 * panels and label and then calls Refresh, so Refresh, SetPicture and the reward code rely on
 * those lookups having run first. OpenChest picks the reward kind and hands it to CreateBonusCard.
 * The details handler opens one of three popups, depending on whether the chest is a Sariel chest
 * and whether the account is premium.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Equipment;
using Soulcraft.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Delta.Utilities;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Tiles
{
    [HideFromEditor]
    [UICache]
    public class BonusTile : BaseTile
    {
        /// <summary>
        /// Relative weights for OpenChest, indexed by the integer value of RewardType. The entry at
        /// index 3 is 0, and OpenChest also remaps a returned 3 to 1, so that reward kind is never
        /// produced from here.
        /// </summary>
        private readonly static float[] RandomValues = new float[] { 30, 25, 10, 0, 10, 25};
        /// <summary>
        /// Gold cost shown on a Sariel chest; a value of 0 makes Refresh show the free icon and
        /// label instead of a number.
        /// </summary>
        public SecureLong TileGoldPrice;
        private Panel currencyPicturePanel;
        private Label priceLabel;
        private int numberOfTimesPicked;
        private Panel chestPicture;
        /// <summary>
        /// Switches Refresh between the priced Sariel layout and the tutorial-gated free or
        /// gold-member layout.
        /// </summary>
        public bool IsSarielChest { get; set; }



        public BonusTile() : this(false) { }

        public BonusTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "ChestTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            currencyPicturePanel = this.GetChild<Panel>("FreeIcon", true);

            priceLabel = this.GetChild<Label>("FreeLabel", true);
            chestPicture = this.GetChild<Panel>("ChestPicture", true);

            // The gold tint is applied before Refresh; for a Sariel chest, Refresh then replaces
            // the tile tint with brown.
            DefaultMaterial.BlendColor = TileColor_Gold;
            if (priceLabel != null)
            {
                priceLabel.FontColor = TileColor_Gold;
            }


            // Refresh writes to the three children looked up above, so it runs only after they are
            // assigned.
            Refresh();
        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            // Starts the pick counter at zero whenever the custom elements are initialized.
            numberOfTimesPicked = 0;
        }

        public bool isBonusAvailable()
        {
            return true;
        }

        /// <summary>
        /// Until the menu tutorial is finished, a regular chest keeps whatever picture and labels
        /// it already has; afterwards premium accounts see it as free and others see the
        /// gold-member label. A Sariel chest ignores the tutorial state and shows its gold price,
        /// or the free label when the price is 0.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();

            if (IsSarielChest == false)
            {
                if (rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished)
                {
                    chestPicture.DefaultMaterial.Name = "ResultGoldChest";

                    priceLabel.FontColor = TileColor_Gold;
                    if(rootScene.AccountData.Premium)
                    {
                        currencyPicturePanel.DefaultMaterial.Name = "MiniFree";
                        priceLabel.Text = Localization.Get("tilestate_free");
                    }
                    else
                    {
                        currencyPicturePanel.DefaultMaterial.Name = "MiniGoldmember";
                        priceLabel.Text = Localization.Get("button_goldmember");
                    }
                }
            }
            else
            {
                if (TileGoldPrice == 0)
                {
                    currencyPicturePanel.DefaultMaterial.Name = "MiniFree";
                    priceLabel.Text = Localization.Get("tilestate_free");
                }
                else
                {
                    currencyPicturePanel.DefaultMaterial.Name = "MiniGold";
                    priceLabel.Text = TileGoldPrice.ToString();
                }

                DefaultMaterial.BlendColor = TileColor_Brown;
                chestPicture.DefaultMaterial.Name = "ResultGoldChest";
            }
        }

        /// <summary>
        /// Unlike Refresh, this always writes the price as a number, so a price of 0 displays as
        /// the digit 0 rather than the free label.
        /// </summary>
        public void SetPicture(string pictureName)
        {
            currencyPicturePanel.DefaultMaterial.Name = pictureName;
            priceLabel.Text = TileGoldPrice.ToString();
        }

        /// <summary>
        /// Opening a chest clears the whole free chest count, not just one, and flags the account
        /// for saving. The weighted index is then cast to RewardType; a result of -1 yields null
        /// instead of a card, so callers must handle a missing reward tile.
        /// </summary>
        public BaseTile OpenChest()
        {
            if (rootScene.Player.FreeChestCount > 0)
            {
                rootScene.Player.FreeChestCount = 0;
                rootScene.SaveAccountData = true;
            }

            Sound.Play("status_loot_treasure_menu");

            var index = RandomHelper.GetProbabilityIndex(RandomValues);

            if (index == 3)
            {
                index = 1;
            }

            if (index > -1)
            {
                return CreateBonusCard((RewardType)index);
            }

            return null;
        }

        /// <summary>
        /// Grants the reward at the moment the card is built, so calling this twice pays out twice;
        /// the returned tile only displays the result. Items and essences use dedicated tile types.
        /// Every other reward kind shares BonusRewardTile, with a per-kind title, value, picture
        /// and tint.
        /// </summary>
        private BaseTile CreateBonusCard(RewardType rewardType)
        {
            BaseTile card = null;

            if (rewardType == RewardType.Item)
            {
                card = rootScene.GetClonedTile<ItemTile>();

                // The item is generated for the player's current level and race.
                var item = ItemHelper.CreateItem(rootScene.Player.Level, rootScene.Player.Level, rootScene.Player.Race, true);

                // Raises low items to at least level 2: a level 1 item gets Upgrade(1), and a
                // level 0 item gets Upgrade(2).
                if (item.Level < 2)
                {
                    item.Upgrade(2 - item.Level);
                }

                (card as ItemTile).Item = item;

                if (rootScene.Player != null)
                {
                    rootScene.Player.TryAddItem(item);
                }

                card.Refresh();

                // Shown as inactive, but with its details button available.
                card.Active = false;
                card.ShowDetailsButton = true;
            }
            else if (rewardType == RewardType.Essences)
            {
                card = rootScene.GetClonedTile<EssenceEarnTile>();

                // Weights for the five essence kinds; the pick at position i becomes EssenceType
                // i+1 and is counted in earnedEssences slot i.
                List<int> list = new List<int>();
                list.Add(80);
                list.Add(250);
                list.Add(220);
                list.Add(250);
                list.Add(200);

                // One counter per essence kind, at slot EssenceType value minus 1, filled one
                // essence at a time below.
                SecureLong[] earnedEssences = new SecureLong[5];

                // Scales the amount to between half and all of the common crafting buff price.
                // Draws of 0.99 or more are snapped to exactly 1, so the top of the range gives
                // the full price.
                float rndK = RandomHelper.RandomFloat(0.5f, 1f);
                if(rndK >= 0.99f)
                {
                    rndK = 1;
                }

                // Example: a buff price of 120 with rndK 0.75 gives 90 essences; the int cast
                // truncates any fraction.
                int essenceCount = (int)(ItemHelper.GetCraftingBuffPrice(ItemQuality.Common, rootScene.Player.Level, rootScene.Player.Level) * rndK);
                for (int i = 0; i < essenceCount; i++)
                {
                    // Each essence is rolled and granted to the player individually, so the count
                    // per kind follows the weights above.
                    var rndIndex = (EssenceType) (RandomHelper.GetRandomValueWithFactors(list) + 1);
                    earnedEssences[(int)rndIndex - 1] = earnedEssences[(int)rndIndex - 1] + 1;
                    rootScene.Player.TakeEssence(rndIndex, 1);
                }

                (card as EssenceEarnTile).EarnedEssences = earnedEssences;
                card.Refresh();
            }
            else
            {
                card = rootScene.GetClonedTile<BonusRewardTile>();
                var rewardTile = card as BonusRewardTile;

                // Shared setup for the simple reward kinds, before the switch fills in title,
                // value, picture and tint.
                rewardTile.BonusLabel = Localization.Get("tilecontent_bonus");
                rewardTile.Active = false;
                rewardTile.Selectable = true;

                switch (rewardType)
                {
                    case RewardType.Gold:
                        rewardTile.Title = Localization.Get("tilehead_gold");

                        var minValue = 4;
                        var maxValue = 8;
                        // Gold amount from RandomHelper.RandomInt with bounds 4 and 8; whether 8
                        // itself can occur depends on that helper.
                        var gl = RandomHelper.RandomInt(minValue, maxValue);

                        rewardTile.BonusValue = gl;
                        rewardTile.BonusPictureMaterialName = "ResultGold";
                        rewardTile.DefaultMaterial.BlendColor = TileColor_Gold;

                        if (rootScene.AccountData != null)
                        {
                            rootScene.AccountData.Gold += rewardTile.BonusValue;
                        }

                        break;

                    case RewardType.Potion:
                        rewardTile.Title = Localization.Get("item_potion");
                        rewardTile.BonusValue = 1;
                        rewardTile.BonusPictureMaterialName = "PotionOne";
                        rewardTile.DefaultMaterial.BlendColor = TileColor_Brown;

                        if (rootScene.Player != null)
                        {
                            rootScene.Player.Potions += 1;
                        }

                        break;

                    case RewardType.Soul:
                        rewardTile.Title = Localization.Get("tilehead_souls");

                        // The soul reward is the soul price ItemHelper computes for a random
                        // multiplier between 3 and 7 at the player's level.
                        var soulMultiplier = RandomHelper.RandomInt(3, 7);

                        rewardTile.BonusValue = ItemHelper.GetItemSoulPrice(soulMultiplier, rootScene.Player.Level);
                        rewardTile.BonusPictureMaterialName = "ResultSouls";
                        rewardTile.DefaultMaterial.BlendColor = TileColor_GreenBlue;

                        if (rootScene.Player != null)
                        {
                            rootScene.Player.Souls += rewardTile.BonusValue;
                        }
                        break;

                    case RewardType.Xp:
                        rewardTile.Title = Localization.Get("tilehead_experience");

                        // The XP bonus is a 9 to 15 percent share of the experience between the
                        // previous level's threshold and the current one. For example, thresholds
                        // 600 and 1000 with rnd 0.1 give (long)(0.1 * 400) = 40.
                        float rnd = RandomHelper.RandomFloat(0.09f, 0.15f); 
                        rewardTile.BonusValue = (long) (rnd * (UnitHelper.GetExperienceFromLevel(rootScene.Player.Level) - UnitHelper.GetExperienceFromLevel(rootScene.Player.Level -1)));
                        rewardTile.BonusPictureMaterialName = "ResultXP";
                        rewardTile.DefaultMaterial.BlendColor = TileColor_Purple;

                        if (rootScene.Player != null)
                        {
                            rootScene.Player.TakeExperience(rewardTile.BonusValue);
                        }

                        break;
                }

                // Initializes the reward tile's custom elements only after its title, value,
                // picture and tint have been assigned.
                card.InitializeCustomElements();

                // Gold, potions, souls or XP were changed above, so the account is flagged for
                // saving; the item and essence branches do not set this flag here.
                rootScene.SaveAccountData = true;
            }

            return card;
        }

        /// <summary>
        /// Sariel chests get the hint popup with a cloned chest tile and a gold buy button priced
        /// at TileGoldPrice. Premium accounts get the same popup as a reward notice, with its first
        /// button hidden. Everyone else is sent to the gold-member info popup showing a gold-member
        /// tile, and nothing opens if that popup instance is unavailable.
        /// </summary>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            base.OnOpenDetailsPopup(sender);
            var detail = Program.RootScene.GetUIInstance<SarielsHintPopup>();

            var tile = Program.RootScene.GetClonedTile<BonusTile>();
            detail.LeftCard = tile;

            if (IsSarielChest == true)
            {
                tile.IsSarielChest = IsSarielChest;
                tile.Title = Localization.Get("tilehead_chest");
                tile.TileGoldPrice = TileGoldPrice;
                tile.SetPicture("Minigold");
                detail.HeaderText = Localization.Get("popuphead_chest");
                detail.DetailText = Localization.Get("popuptext_chest");

                if (detail.buttonBar[0] != null)
                {
                    rootScene.SetupButton(detail.buttonBar[0], ActionButtonState.Gold, TileGoldPrice, true);
                }

                Program.RootScene.OpenPopupScene(detail);
            }
            else if (rootScene.AccountData.Premium)
            {
                detail.HeaderText = Localization.Get("popuphead_reward");
                detail.DetailText = Localization.Get("popuptext_reward");
                if (detail.buttonBar[0] != null)
                {
                    detail.buttonBar[0].Visible = false;
                }


                Program.RootScene.OpenPopupScene(detail);
            }
            else
            {
                var currentInfoPopup = rootScene.GetUIInstance<GoldMemberInfoPopup>();

                if (currentInfoPopup != null)
                {
                    currentInfoPopup.StartPlayingWhenClosed = false;
                    var goldMemberTile = Program.RootScene.GetClonedTile<GoldMemberTile>();
                    tile.Refresh();
                    tile.Active = false;
                    currentInfoPopup.LeftCard = goldMemberTile;

                    rootScene.OpenPopupScene(currentInfoPopup);
                }

            }
        }

        /// <summary>
        /// Does nothing without account data, and sets and saves the claimed flag only the first
        /// time, so repeated calls do not trigger extra saves.
        /// </summary>
        public void Claim()
        {
            if(rootScene.AccountData == null)
            {
                return;
            }

            if(!rootScene.AccountData.IsFreeDailyChestClaimed)
            {
                rootScene.AccountData.IsFreeDailyChestClaimed = true;
                rootScene.SaveAccountData = true;
            }

        }
    }
}
