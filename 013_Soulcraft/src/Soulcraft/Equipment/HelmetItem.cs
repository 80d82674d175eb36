/*
 * Helmet equipment: constructors set the Helmet slot and, when given a level, the player race
 * before calling Setup. Each SetupBuffs call adds one buff chosen at random from six damage,
 * critical, block, stun and slow types, then passes the remaining count to the base class.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;
using Delta.Utilities.Helpers;

namespace Soulcraft.Equipment
{
	public class HelmetItem : Item
	{
		// Constructors

		public HelmetItem() : this(true) { }

		public HelmetItem(bool setUsePriceRandomizer)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.Helmet;
		}

		public HelmetItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.Helmet;
			PlayerType = playerType;

			// Setup runs after Type and PlayerType are set.
			Setup(itemLevel);
		}

		public HelmetItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType, float qualityModifier)
			: base(setUsePriceRandomizer)
		{
			Type = EquipmentType.Helmet;
			PlayerType = playerType;

			Setup(itemLevel, qualityModifier);
		}

		// Private and public methods

		// Base buffs

		public override void SetupBuffs(int buffCount)
		{
			// The draw picks one of the six buff cases below.
			int randomType = RandomHelper.RandomInt(6);

			BaseBuff buff = null;
			switch (randomType)
			{
				case 0:		// Damage increase buff

					buff = new ExtraDamageBuff();
					break;

				case 1:		// Crit chance buff

					buff = new CriticalChanceIncreaseBuff();
					break;

				case 2:		// Crit damage buff

					buff = new CriticalDamageIncreaseBuff();
					break;

				case 3:		// Block chance buff

					buff = new BlockChanceIncreaseBuff();
					break;

				case 4:		// Stun chance buff

					buff = new StunChanceIncreaseBuff();
					break;

				case 5:		// Slow chance buff

					buff = new SlowChanceIncreaseBuff();
					break;
			}

			// Finish buff

			buff.SetLevel(Level);
			// This buff counts toward buffCount, so the base method receives one fewer to create.
			BuffList.Add(buff);

			// Recursively call base method

			base.SetupBuffs(buffCount - 1);
		}
	}
}
