/*
 * Names fifteen physics shape kinds, numbered implicitly from Circle at 0 to SoftBodyTriangle at
 * 14.
 */
namespace Delta.PhysicsEngine.Enums
{
    public enum ShapeType
    {
        Circle,
        Rectangle,
        Ellipse,
        Polygon,
        Compound,
        Gear,
        Box,
        Sphere,
        Capsule,
        Plane,
        Cone,
        Cylinder,
        Triangle,
        Terrain,
        SoftBodyTriangle
    }
}
