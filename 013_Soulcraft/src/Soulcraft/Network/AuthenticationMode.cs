/*
 * Packs a create-or-login bit and a login provider into one flags byte.
 */
using System;

namespace Soulcraft.Network
{
    [Flags]
    public enum AuthenticationMode:byte
    {
        LoginOnly = 0,
        CreateAndLogin = 0x01,

        LoginCreateFilter = CreateAndLogin,

        Soulcraft = 0x02,
        Google = 0x04, Facebook = 0x08,
        
        /// <summary>
        /// 0x02|0x04|0x08 keeps only the provider bits.
        /// </summary>
        LoginTypeFilter= 0x0E,
    }
}
