/*
 * Lists Top (0), Bottom, Center and Strech, the same order as the MonoDroid VerticalAlignment.
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum VerticalAlignmentType
    {
        Top,
        Bottom,
        Center,
        Strech
    }
}
