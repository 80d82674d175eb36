using System;

namespace Soulcraft.AttributeModifiers.AttributeBuffs
{
    public enum AttributeBuffType
    {
        Skill, // for effect skills etc
        Attribute,
        /// <summary>
        /// Default is 128, well clear of Skill at 0 and Attribute at 1.
        /// </summary>
        Default = 128
    }
}
