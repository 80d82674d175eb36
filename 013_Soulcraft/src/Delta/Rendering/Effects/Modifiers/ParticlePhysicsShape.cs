/*
 * Lists particle physics shape choices; Box is 0 and so the default value.
 */
namespace Delta.Rendering.Effects.Modifiers
{
    public enum ParticlePhysicsShape
    {
        Box,
        Sphere,
        Capsule,
        Leaf
    }
}
