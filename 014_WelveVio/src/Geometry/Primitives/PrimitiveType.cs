/*
 * Tags each geometric primitive kind; the collision dispatcher switches on it.
 */
namespace WelveVio.Geometry.Primitives
{
    public enum PrimitiveType
    {
        Triangle,
        Plane,
        Sphere,
        TriangleMesh
    }
}
