/*
 * Boots equipment: each constructor sets the slot type and a 0.8 gold multiplier, overriding
 * BaseItem's 0.6, and the level-taking constructors then call Setup. Buff setup always starts with
 * a move speed buff, and pricing starts from a higher base than BaseItem.
 */
using System;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Delta.Utilities.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Equipment
{
	public class BootsItem : Item
	{
		// Constructors

		public BootsItem() : this(true) { }

		public BootsItem(bool setUsePriceRandomizer)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.Boots;
			slotGoldMultiplier = 0.8f;
		}

		public BootsItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.Boots;
			PlayerType = playerType;
			slotGoldMultiplier = 0.8f;

			// Setup is called last, after Type, PlayerType and the multiplier are set.
			Setup(itemLevel);
		}

		public BootsItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType, float qualityModifier)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.Boots;
			PlayerType = playerType;
			slotGoldMultiplier = 0.8f;

			Setup(itemLevel, qualityModifier);
		}

		// Private and public methods

		// Base buffs

		public override void SetupBuffs(int buffCount)
		{
			// This buff is counted as one of buffCount, so the base method is handed one fewer.
			BaseBuff buff = new MoveSpeedIncreaseBuff();
			buff.SetLevel(Level);
			BuffList.Add(buff);

			// Recursively call base method

			base.SetupBuffs(buffCount - 1);
		}

		protected override long GetItemBasePrice(bool addRandomizer)
		{
			// The base is 18 instead of BaseItem's 10, with the same optional random bonus.
			long result = 18;
			if (addRandomizer)
			{
				int randomRange = 2;
				result += RandomHelper.RandomInt(0, randomRange + 1);
			}
			return result;
		}
	}
}
