/*
 * Like OrientationType but with None at 0, so Horizontal here is 1.
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum ScaleOrientationType
    {
        None,
        Horizontal,
        Vertical
    }
}
