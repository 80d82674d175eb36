/*
 * Defines amulet equipment. Every constructor marks the item as an Amulet and sets the slot gold
 * multiplier to 1.0, and the level-taking constructors then run Setup. Buff setup always adds one
 * magic damage buff before the base class fills the rest. The base price is 20, plus an optional
 * random bonus.
 */
using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units;

namespace Soulcraft.Equipment
{
    public class AmuletItem : Item
    {
        /// <summary>
        /// Defaults to using the price randomizer.
        /// </summary>
        public AmuletItem()
            : this(true)
        {
        }

        public AmuletItem(bool setUsePriceRandomizer)
            : base(setUsePriceRandomizer)
        {
            Type = EquipmentType.Amulet;

            slotGoldMultiplier = 1.0f;
        }

        public AmuletItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType)
            : base(setUsePriceRandomizer)
        {
            Type = EquipmentType.Amulet;
            PlayerType = playerType;

            slotGoldMultiplier = 1.0f;
            // Type, PlayerType and the multiplier are assigned before Setup is called; this form
            // passes a quality modifier of 1.0.
            Setup(itemLevel, 1.0f);
        }

        public AmuletItem(bool setUsePriceRandomizer, int itemLevel, UnitRace playerType, float qualityModifier)
            : base(setUsePriceRandomizer)
        {
            Type = EquipmentType.Amulet;
            PlayerType = playerType;

            slotGoldMultiplier = 1.0f;
            Setup(itemLevel, qualityModifier);
        }

        public override void SetupBuffs(int buffCount)
        {
            BaseBuff buff = new MagicDamageBuff();
            buff.SetLevel(Level);
            BuffList.Add(buff);                        

            // The fixed magic damage buff uses up one of the requested slots, so for a request of
            // 3 the base is called with 2.
            base.SetupBuffs(buffCount - 1);
        }

        protected override long GetItemBasePrice(bool addRandomizer)
        {
            long price = 20;
               
            if (addRandomizer)
            {
                //Add random value to price
                int randomizer = 2;
                // With randomizer 2 the call is RandomInt(0, 3); without the randomizer the price
                // stays exactly 20.
                price += RandomHelper.RandomInt(0, randomizer + 1);
            }

            return price;
        }        
    }
}
