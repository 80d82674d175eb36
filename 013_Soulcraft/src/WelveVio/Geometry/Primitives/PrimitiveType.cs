/*
 * Lists geometric primitive kinds, implicitly numbered from zero: Triangle 0 through TriangleMesh
 * 3.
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
