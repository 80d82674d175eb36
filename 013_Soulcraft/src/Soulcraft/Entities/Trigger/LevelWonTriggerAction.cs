/*
 * Sets the level's LevelWon flag once the base trigger action's Execute check passes; Execute
 * returns true whether or not that check succeeds.
 */
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class LevelWonTriggerAction : TriggerAction
    {
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            {
                level.LevelWon = true;
            }
            return true;
        }
        
        /// <summary>
        /// Empty standard constructor (for serialization).
        /// </summary>
        public LevelWonTriggerAction() : base()
        {
        }
    }
}
