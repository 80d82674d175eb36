/*
 * Holds one stat package's type, a total fixed at creation, and a current amount that can be
 * changed afterwards.
 */
using System;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class PlayerStatPackage
    {
        public PlayerStatPackageType Type { get; set; }
        public long Current { get; set; }
        public long Total { get; set; }

        public PlayerStatPackage(PlayerStatPackageType type, long total)
        {           
            Type = type;           
            Total = total;
        }
    }
}
