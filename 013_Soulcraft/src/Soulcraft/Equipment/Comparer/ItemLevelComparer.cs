/*
 * Sorts items from highest to lowest level, because y's level is compared against x's; equal
 * levels compare as zero.
 */
using System;
using System.Collections.Generic;

namespace Soulcraft.Equipment.Comparer
{
    public class ItemLevelComparer : IComparer<BaseItem>
    {
        public int Compare(BaseItem x, BaseItem y)
        {
            return y.Level.CompareTo(x.Level);
        }
    }
}
