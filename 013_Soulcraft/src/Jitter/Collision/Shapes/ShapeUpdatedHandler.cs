/*
 * Declares a parameterless void callback type in the shapes namespace.
 */
namespace Jitter.Collision.Shapes
{
    public delegate void ShapeUpdatedHandler();
}
