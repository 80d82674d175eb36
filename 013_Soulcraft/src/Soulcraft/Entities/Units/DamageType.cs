using Delta.Utilities;
using global::Android.Runtime;

namespace Soulcraft.Entities.Units
{
    /// <summary>
    /// Represents damage types of attacks and skills.
    /// </summary>
    [Preserve (AllMembers=true)]
    public enum DamageType
    {
        /// <summary>
        /// A physical damage type for rifle like attacks.
        /// </summary>
        Physical,
        /// <summary>
        /// A magical damage type for magical attacks.
        /// </summary>
        Magical,
        /// <summary>
        /// A direct damage that negotiates armor and magic resistance.
        /// </summary>
        Direct
    }
}
