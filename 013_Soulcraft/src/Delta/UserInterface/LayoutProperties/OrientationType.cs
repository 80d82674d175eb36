/*
 * Gives two orientations; Horizontal is 0 and the default.
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum OrientationType
    {
        Horizontal,

        Vertical
    }
}
