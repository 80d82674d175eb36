/*
 * Adds a generic cloning interface to the System namespace and declares UI tile and health state
 * enums, whose values are implicit or explicitly spaced.
 */
namespace System
{
    #region syntactic sugar

    public interface ICloneable<T>
    {
        /// <summary>
        /// Returns a T directly, unlike the non-generic ICloneable, whose Clone returns object.
        /// </summary>
        T Clone();
    }
    #endregion
}

namespace Soulcraft.UI.Tiles
{
    public enum SarielTileState
    {
        Normal,
        Happy,
        Sad
    }
    public enum ProgressTileState
    {
        Idle,
        Running,
        Failed,
        Success
    }
    /// <summary>
    /// Values rise with severity in steps of ten, so Wounded (20) compares greater than
    /// SlightlyInjured (10).
    /// </summary>
    public enum HealthState
    {
        FullyHealed = 0,
        SlightlyInjured = 10,
        Wounded = 20,
        HeavilyWounded = 30,
        Dead = 40
    }
}
