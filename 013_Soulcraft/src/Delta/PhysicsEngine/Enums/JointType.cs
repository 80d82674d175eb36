/*
 * Names fourteen joint kinds, numbered implicitly from Angle at 0 to Weld at 13. Inserting a
 * member shifts every later number.
 */
namespace Delta.PhysicsEngine.Enums
{
    public enum JointType
    {
        Angle,
        FixedAngle,
        PointOnLine,
        PointOnPoint,
        PointPointDistance,
        SingleBodyPointOnLine,
        Hinge,
        Prismatic,
        Angular,
        Ball,
        Fixed,
        Linear,
        Slider,
        Weld
    }
}
