/*
 * Defines the Platform enumeration of build targets, each given an explicit number starting at
 * zero, and an IAdFree interface exposing a read-only ad-free flag.
 */
using IxbeRio;

namespace SoulcraftVersionInfo
{
    #region enums

    public enum Platform
    {
        /// <summary>
        /// Zero is the value an uninitialized Platform field holds.
        /// </summary>
        Undefined = 0,
        Windows = 1,
        Android = 2,
        AndroidTHD = 3,
        iOSPaid = 4,
        Metro = 5,
        AndroidS3 = 6,
        AndroidWT = 7,
        MetroHP = 8,
        AndroidSony = 9,
        WP8Paid = 10,
        AndroidLava = 11,
        AndroidPaid = 12,
        AndroidTHDPaid = 13,
        iOS = 14,
        MetroPaid = 15,
        WP8 = 16,
        Amazon = 17,
        AndroidWTA = 18,
        /// <summary>
        /// Last is one above the highest platform value, 18.
        /// </summary>
        Last = 19
    }
    #endregion

    #region interfaces

    public interface IAdFree
    {
        bool IsAdFree { get; }
    }
    #endregion
}
