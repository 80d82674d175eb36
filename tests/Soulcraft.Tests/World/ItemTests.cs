using System;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class ItemTests
	{
		[Fact]
		public void AnArmourItemGetsADefensiveBuffAndPricesFromItsLevel()
		{
			new HostSteps();
			Item armour = ItemHelper.CreateItem(10, 10, UnitRace.Human, EquipmentType.Armor, false, false);
			Assert.Equal(10, armour.Level);
			Assert.InRange(armour.BuffList.Count, 1, 4);
			BaseBuff first = armour.BuffList[0];
			Assert.True(first is HealthIncreaseBuff || first is ArmorIncreaseBuff || first is MagicResistanceIncreaseBuff);
			Assert.All(armour.BuffList, buff => Assert.True(buff.Modifier > 0));
			// Without the randomizer an armour's base soul price is 10; the next level costs 10 × 12^1.5 souls.
			Assert.Equal((long)(10 * Math.Pow(12, 1.5)), armour.GetUpgradePrice());
		}

		[Fact]
		public void AnUpgradeRaisesTheBuffsAndTheGoldPriceFallsWithThePlayersLeadOverTheItem()
		{
			new HostSteps();
			Item amulet = ItemHelper.CreateItem(40, 40, UnitRace.Human, EquipmentType.Amulet, false, false);
			amulet.BuffList.Clear();
			ArmorIncreaseBuff armour = new ArmorIncreaseBuff { BaseRandom = 0.5f };
			amulet.AddBuff(armour);
			amulet.Upgrade(1);
			float before = armour.Modifier;
			amulet.Upgrade(1);
			Assert.Equal(42, amulet.Level);
			Assert.True(armour.Modifier > before);
			float min = UnitHelper.GetValueForLevel(1f, 42), max = UnitHelper.GetValueForLevel(20f, 42);
			Assert.Equal((min + max) / 2, armour.Modifier, 3);
			BuffProperties stats = new BuffProperties();
			armour.ApplyValues(stats);
			Assert.Equal(armour.Modifier, stats.Armor);

			// An amulet of level 42 with one buff costs 1 × (2 + 42 / 2) = 23 gold.
			Assert.Equal(23L, (long)amulet.GoldPrice);
			Assert.Equal(23L, amulet.GetUpgradePrice(42));
			Assert.Equal(23L, amulet.GetUpgradePrice(30));
			Assert.Equal(23L / 7, amulet.GetUpgradePrice(47));
			Assert.Equal(1L, amulet.GetUpgradePrice(70));
		}

		[Fact]
		public void AnOldSavesHealthBuffKeepsItsPlaceInTheRange()
		{
			new HostSteps();
			Item armour = ItemHelper.CreateItem(10, 10, UnitRace.Human, EquipmentType.Armor, false, false);
			armour.BuffList.Clear();
			armour.AddBuff(new HealthIncreaseBuff { BaseRandom = 0.06f });

			// Before version 76 a health factor lay between 0.02 and 0.1.
			XmlNode root = new XmlNode("Account", false);
			XmlInfo info = new XmlInfo(root, 75, LoadSaveMode.InstanceMode);
			XmlNode node = armour.SaveToXml(root, info);
			info.LoadSaveFinished();
			Item loaded = new XmlInfo(root).LoadFromXml<Item>(node);

			Assert.Equal(0.5f, loaded.BuffList[0].BaseRandom, 3);
		}
	}
}
