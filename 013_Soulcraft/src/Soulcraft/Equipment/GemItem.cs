/*
 * Gem equipment for the SecondaryGem slot: constructors set the type and, when given a level, the
 * player race before calling Setup. Each SetupBuffs call adds one randomly chosen energy or
 * cooldown buff and passes the remaining count to the base class.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;
using Delta.Utilities.Helpers;

namespace Soulcraft.Equipment
{
	public class GemItem : Item
	{
		// Constructors

		public GemItem() : this(true) { }

		public GemItem(bool setUsePriceRandomizer)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.SecondaryGem;
		}

		public GemItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.SecondaryGem;
			PlayerType = playerType;

			Setup(itemLevel);
		}

		public GemItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType, float qualityModifier)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.SecondaryGem;
			PlayerType = playerType;

			Setup(itemLevel, qualityModifier);
		}

		// Private and public methods

		// Base buffs

		public override void SetupBuffs(int buffCount)
		{
			// The draw picks one of the three cases below, each with its own buff type.
			int randomType = RandomHelper.RandomInt(3);

			BaseBuff buff = null;
			switch (randomType)
			{
				case 0:		// Energy increase buff

					buff = new EnergyIncreaseBuff();
					break;

				case 1:		// Energy regeneration buff

					buff = new EnergyRegenerationBuff();
					break;

				case 2:		// Cooldown reduction buff

					buff = new CooldownReductionBuff();
					break;
			}

			// Finish buff

			buff.SetLevel(Level);
			// Exactly one buff is added per call, levelled to the item's Level, before buffCount -
			// 1 goes to the base method.
			BuffList.Add(buff);

			// Recursively call base method

			base.SetupBuffs(buffCount - 1);
		}
	}
}
