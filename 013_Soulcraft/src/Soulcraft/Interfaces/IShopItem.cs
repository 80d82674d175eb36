using System;
using Delta.Utilities.Xml;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Interfaces
{
    /// <summary>
    /// Provides a default interface for all items that can be offered in a shop.
    /// </summary>
    public interface IShopItem : IXmlSavable, IComparable
    {
        /// <summary>
        /// Full type name of the widget that shows this item, given as a string.
        /// </summary>
        string WidgetFullTypeName { get; }
        string Name { get; }
        string Description { get; }
        string MaterialName { get; }
        /// <summary>
        /// The gold price is held in SecureLong rather than a plain long.
        /// </summary>
        SecureLong GoldPrice { get; }
    }
}
