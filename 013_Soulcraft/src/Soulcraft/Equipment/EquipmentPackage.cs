/*
 * Builds a suggested bundle of potions and items for a player at one of three tiers, totals its
 * gold price and applies the purchase. The constructor runs CreatePackage at once, so ItemList,
 * PotionAmount and PackagePrice are final after construction. BuyForGold consumes that state,
 * equips each item and, for the Advanced and Premium tiers, removes it from the shop list it came
 * from.
 */
using Soulcraft.UI;
using System.Collections.Generic;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers;

namespace Soulcraft.Equipment
{
	public class EquipmentPackage
	{
		// Properties and fields

		public SecureLong PackagePrice { get; private set; }

		public List<Item> ItemList { get; set; }

		public int PotionAmount { get; private set; }

		public SuggestionType Type { get; private set; }

		// Constructors

		public EquipmentPackage(BasePlayer player, SuggestionType type)
		{
			// Setup base data to package

			Type = type;
			ItemList = new List<Item>();
			PotionAmount = 0;
			PackagePrice = 0;

			// Generate items and package contents

			CreatePackage(player, Type);
		}

		// Private and public methods

		private void CreatePackage(BasePlayer player, SuggestionType type)
		{
			switch (Type)
			{
				case SuggestionType.Basic:

					// Generate potion count

					int potionsRemaining = BasePlayer.MaxPotionCount - player.Potions;
					// Caps the potions at 3: 5 missing gives 3, 2 gives 2, and zero or a negative
					// number gives 0.
					PotionAmount = potionsRemaining > 0 ? (potionsRemaining > 3 ? 3 : potionsRemaining) : 0;

					// Create item offers

					EquipmentType overrideitemtype = EquipmentType.Invalid;
					if (player.SarielsItemOffer != null)
					{
						ItemList.Add(player.SarielsItemOffer);

						// Update override type

						overrideitemtype = player.SarielsItemOffer.Type;
					}

					// It starts at 7 so the loop runs at least once; it keeps drawing until the
					// type is 5 or lower and differs from the type of the SarielsItemOffer item.
					int randomType = 7;
					while (randomType > 5 || randomType == (int)overrideitemtype)
					{
						// Randomize until it finds a valid item for package

						randomType = RandomHelper.RandomInt(6);
					}

					var randomItem = ItemHelper.CreateItem(
						RandomHelper.RandomInt(player.Level, player.Level + 2),
						player.Level,
						player.Race,
						(EquipmentType)randomType
					);

					ItemList.Add(randomItem);
					break;

				case SuggestionType.Advanced:

					// Generate potion count

					PotionAmount = BasePlayer.MaxPotionCount - player.Potions;

					// Add items that are missing from the list

					for (int i = 0; i < player.Items.Length; i++)
					{
						// Slots 6 and 7 are never filled by these tiers.
						if (i != 7 && i != 6)
						{
							if (player.Items[i] == null || player.Items[i].Level < player.Level)
							{
								int slotType = i;
								int maxLevel = 0;
								int selectedItem = -1;
								foreach (Item item in player.ShopItems)
								{
									if ((int)item.Type == slotType)
									{
										// Because && binds tighter than ||, an empty slot takes
										// every matching shop item, so the last match wins;
										// otherwise only items above the player's level are taken,
										// keeping the highest.
										if (player.Items[slotType] == null || item.Level > player.Level && item.Level > maxLevel)
										{
											selectedItem = player.ShopItems.IndexOf(item);
											maxLevel = item.Level;
										}
									}
								}
								if (selectedItem < 0)
								{
									// If no shop item fits, a new item one level above the player
									// is created for the slot.
									ItemList.Add(ItemHelper.CreateItem(player.Level + 1, player.Level, player.Race, (EquipmentType)i, false));
								}
								else
								{
									ItemList.Add(player.ShopItems[selectedItem]);
								}
							}
						}
					}
					break;

				case SuggestionType.Premium:

					// Generate potion count

					PotionAmount = BasePlayer.MaxPotionCount - player.Potions;

					// Add items that are missing from the list

					for (int i = 0; i < player.Items.Length; i++)
					{
						if (i != 7 && i != 6)
						{
							if (player.Items[i] == null || player.Items[i].Level < player.Level)
							{
								// Only the first mythical item of the slot's type is taken; if
								// none matches, the slot gets nothing.
								foreach (Item item in player.MythicalShopItems)
								{
									if ((int)item.Type == i)
									{
										ItemList.Add(item);
										break;
									}
								}
							}
						}
					}
					break;
			}

			// Increase gold price

			int rerollAmountForFree = PotionAmount;
			int potionCountForFree = 3;

			// With C as the reroll cost, 5 potions cost (C + 2) once plus 2 * (C + 1) for the
			// other two, 3C + 4 in all; 2 potions cost 2 * (C + 1).
			if (PotionAmount > potionCountForFree)
			{
				PackagePrice += Program.RootScene.GetRerollCost(player.Level) + 2;
				rerollAmountForFree -= potionCountForFree;
			}

			for (int i = 0; i < rerollAmountForFree; i++)
			{
				PackagePrice += Program.RootScene.GetRerollCost(player.Level) + 1;
			}

			foreach (Item item in ItemList)
			{
				// The GoldPrice property is used, so items on an active or expired offer add their
				// discounted price.
				PackagePrice += item.GoldPrice;
			}
		}

		public void BuyForGold(BasePlayer player)
		{
			player.Potions += PotionAmount;

			foreach (Item item in ItemList)
			{
				if (player.Items[(int)item.Type] != null)
				{
					// The item already in the target slot goes to the inventory before the new one
					// replaces it.
					player.Inventory.AddItem(player.Items[(int)item.Type]);
				}

				player.AddItem(item);

				// Basic-tier items are not removed from any shop list.
				switch (Type)
				{
					case SuggestionType.Advanced:
						player.ShopItems.Remove(item);
						break;

					case SuggestionType.Premium:
						player.MythicalShopItems.Remove(item);
						break;
				}
			}
		}
	}
}
