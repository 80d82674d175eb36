/*
 * Saves an account with gold, tutorial and reward progress, owned shapes, skins, boosters and two
 * characters, then loads it into a new AccountData and compares every value. The second test shows
 * how Load reports a missing file and a file with the wrong content in the base data directory.
 * Both tests reset FileHelper's SD card check before any file is touched.
 */
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Player;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Notifications.Tutorial;
using Xunit;

namespace Soulcraft.Tests.Game
{
	[Collection("Engine")]
	public class AccountDataTests
	{
		[Fact]
		public void TheSavedAccountLoadsBackWithItsGoldSoulsItemsAndCharacters()
		{
			FileHelper.ResetSdCardCheck();
			var account = new AccountData { Username = "angel@example.org", Gold = 1234, VaultGold = 56, Premium = true };
			account.SetTutorialState(DynamicTutorialId.Social, 4);
			account.SetUnlockedRewardLevel(RewardCategory.Loyalty, 2);
			account.SetClaimedRewardLevel(RewardCategory.Loyalty, 1);
			account.OwnedShapeSet.Add("Viking");
			account.OwnedSkinSet.Add(typeof(Human));
			account.PermanentBoosters[2] = true;

			var human = new Human();
			human.TakeSouls(777);
			human.Inventory.AddItem(new ArmorItem(false, 5, UnitRace.Human));
			account.CharacterList.Add(human);
			account.CharacterList.Add(new Demon());
			// Index 1 refers to the Demon, the second character added.
			account.LastPlayedCharakterId = 1;
			account.Save();

			var loaded = new AccountData();
			// Load returns true, and IOState Idle shows that the read ended without failure.
			Assert.True(loaded.Load());
			Assert.Equal(IOState.Idle, loaded.IOState);
			Assert.True(loaded.IsLoaded);
			Assert.Equal("angel@example.org", loaded.Username);
			// The anti-hack values decode to what was saved.
			Assert.Equal(1234L, loaded.Gold.GetValue());
			Assert.Equal(56L, loaded.VaultGold.GetValue());
			Assert.True(loaded.Premium);
			Assert.Equal(4, loaded.GetTutorialState(DynamicTutorialId.Social));
			Assert.Equal(2, loaded.GetUnlockedRewardLevel(RewardCategory.Loyalty));
			Assert.Equal(1, loaded.GetClaimedRewardLevel(RewardCategory.Loyalty));
			Assert.Contains("Viking", loaded.OwnedShapeSet);
			Assert.Contains(typeof(Human), loaded.OwnedSkinSet);
			Assert.True(loaded.PermanentBoosters[2]);

			Assert.Equal(2, loaded.CharacterList.Count);
			Assert.Equal(1, loaded.LastPlayedCharakterId);
			// Characters come back in the order they were added, each as its saved type.
			BasePlayer loadedHuman = loaded.CharacterList[0];
			Assert.IsType<Human>(loadedHuman);
			Assert.IsType<Demon>(loaded.CharacterList[1]);
			// Souls taken before the save are read back through the same GetValue decoding as the
			// gold.
			Assert.Equal(777L, loadedHuman.Souls.GetValue());
			// Exactly one item must come back, with the armor type and level 5.
			Item item = Assert.Single(loadedHuman.Inventory.ItemList);
			Assert.Equal(EquipmentType.Armor, item.Type);
			Assert.Equal(5, item.Level);
		}

		[Fact]
		public void WithoutAFileThereIsNothingToLoadAndABrokenFileFails()
		{
			FileHelper.ResetSdCardCheck();
			string file = System.IO.Path.Combine(DirectoryHelper.GetBaseDataDirectory(), AccountData.DefaultFilePath);
			FileHelper.SafeDelete(file);
			// With the file deleted there is nothing to read, so Load returns false.
			Assert.False(new AccountData().Load());

			System.IO.File.WriteAllText(file, "<AccountDataFile Version=\"162\"><NoAccount /></AccountDataFile>");
			var broken = new AccountData();
			// A file that exists but holds no account makes Load return true yet end in IOState
			// Failed with IsLoaded false, so callers must check those as well as the return value.
			Assert.True(broken.Load());
			Assert.Equal(IOState.Failed, broken.IOState);
			Assert.False(broken.IsLoaded);
		}
	}
}
