/*
 * Gives child alignment in a stack panel, from Left (0) through Bottom (3).
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum StackPanelChildAlignment
    {
        Left,
        Right,
        Top,
        Bottom
    }
}
