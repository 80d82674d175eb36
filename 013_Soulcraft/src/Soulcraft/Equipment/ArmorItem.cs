/*
 * Defines armor equipment. Each constructor marks the item as Armor, and the level-taking ones set
 * PlayerType before running Setup. Buff setup first adds one buff chosen at random among health,
 * armor and magic resistance increases at the item's level, then leaves the remaining slots to the
 * base class.
 */
using System;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;

namespace Soulcraft.Equipment
{
    public class ArmorItem : Item
    {
        /// <summary>
        /// Defaults to using the price randomizer.
        /// </summary>
        public ArmorItem()
            : this(true)
        {            
        }

        public ArmorItem(bool setUsePriceRandomizer) : base(setUsePriceRandomizer)
        {
            Type = EquipmentType.Armor;
        }

        public ArmorItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType)
            : base(setUsePriceRandomizer)
        {
            Type = EquipmentType.Armor;
            PlayerType = playerType;

            // Quality modifier 1.0 is the neutral value used by the three-argument form.
            Setup(itemLevel, 1.0f);
        }

        public ArmorItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType, float qualityModifier)
            : base(setUsePriceRandomizer)
        {
            Type = EquipmentType.Armor;
            PlayerType = playerType;

            Setup(itemLevel, qualityModifier);
        }
        
        public override void SetupBuffs(int buffCount)
        {
            // The switch handles the selections 0, 1 and 2, one per defensive buff kind.
            int selection = RandomHelper.RandomInt(3);
            BaseBuff buff = null;
            switch (selection)
            {
                case 0: buff = new HealthIncreaseBuff(); break;
                case 1: buff = new ArmorIncreaseBuff(); break;
                case 2: buff = new MagicResistanceIncreaseBuff(); break;
            }            

            buff.SetLevel(Level);
            BuffList.Add(buff);

            // The randomly chosen buff counts toward buffCount, so the base is asked for one
            // fewer.
            base.SetupBuffs(buffCount - 1);
        }
    }
}
