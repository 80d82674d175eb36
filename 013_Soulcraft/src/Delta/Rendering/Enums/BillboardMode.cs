using System;

namespace Delta.Rendering.Enums
{
    /// <summary>
    /// Each base member is a single bit, so modes combine with OR. The combined members below are
    /// such unions; for example, UpAxisOnlyCollective is 8 | 64 = 72. No member is zero, so an
    /// unset value matches no name and tests false for every flag.
    /// </summary>
    [Flags]
    public enum BillboardMode
    {
        /// <summary>
        /// The texture is shown through left aligned quad to face orthogonal to Camera viewport
        /// </summary>
        AllAxes = 1,
        /// <summary>
        /// The texture is locked to facing along the right axis
        /// </summary>
        RightAxisOnly = 2,
        /// <summary>
        /// The texture is locked to facing along the front axis (i.e., normal to) the camera
        /// </summary>
        FrontAxisOnly = 4,
        /// <summary>
        /// The texture is locked to facing along the up axis
        /// </summary>
        UpAxisOnly = 8,
        /// <summary>
        /// The texture is shown through left aligned quad but does not rotate to face camera viewport
        /// </summary>
        NoAxis = 16,
        /// <summary>
        /// The texture is created in the XY plane, facing in +Z
        /// </summary>
        CreateInXYPlane = 32,
        /// <summary>
        /// The texture is shown through left aligned quad to face orthogonal to Camera viewport
        /// But has a common orientation for the entire emitter Particle
        /// </summary>
        Collective = 64,
        /// <summary>
        /// Combines AllAxes with Collective bcause it has no real Meaning
        /// </summary>
        AllAxesCollective = AllAxes | Collective,
        /// <summary>
        /// Combines UpAxisOnly with Collective - very common for torches
        /// </summary>
        UpAxisOnlyCollective = UpAxisOnly | Collective,
        /// <summary>
        /// The texture is created in the XY plane, facing in +Z without rotating toward viewer (CreateInXYPlane  + NoAxis)
        /// </summary>
        CreateInXYPlaneNoAxis = CreateInXYPlane | NoAxis
    }
}
