using System;

namespace Soulcraft.AttributeModifiers
{
    [Flags]
    public enum TargetType
    {
        /// <summary>
        /// Right now this cannot be set only useded in code
        /// </summary>
        SpellOnly = 0,

        /// <summary>
        /// The single bits 1, 2 and 4 combine, so Angel | Demon is 5, while SpellOnly sets no bits.
        /// </summary>
        Angel = 1,

        Human = 2,

        Demon = 4
    }
}
