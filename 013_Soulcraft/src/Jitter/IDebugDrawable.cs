/*
 * Objects draw themselves through a supplied IDebugDrawer.
 */
namespace Jitter
{
    public interface IDebugDrawable
    {
        void DebugDraw(IDebugDrawer drawer);
    }
}
