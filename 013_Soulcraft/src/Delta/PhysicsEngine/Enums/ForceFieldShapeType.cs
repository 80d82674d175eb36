/*
 * Gives a force field's extent; Sphere is 0 and the default, and Infinite is the other choice.
 */
namespace Delta.PhysicsEngine.Enums
{
    public enum ForceFieldShapeType
    {
        Sphere,
        Infinite
    }
}
