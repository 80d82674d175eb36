using System;

namespace Soulcraft.Network
{
    /// <summary>
    /// Specifies the different login modes for authentication.
    /// </summary>
    [Flags]
    public enum AuthenticationLoginMode : byte
    {
        /// <summary>
        /// LoginOnly is zero, meaning no flag set; CreateAndLogin and LoginCreateFilter share value
        /// one.
        /// </summary>
        LoginOnly = 0,
        CreateAndLogin = 1,
        LoginCreateFilter = 1,
        Soulcraft = 2,
        Google = 4,
        /// <summary>
        /// Filter value fourteen covers bits two, four and eight; AND with it to get the login
        /// type.
        /// </summary>
        LoginTypeFilter = 14,
        /// <summary>
        /// Twelve equals Google four plus the bit eight.
        /// </summary>
        GoogleSendHashPasswordUnencrypted = 12
    }
}
