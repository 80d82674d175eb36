/*
 * Lists Left (0), Right, Center and Strech, the same order as the MonoDroid HorizontalAlignment.
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum HorizontalAlignmentType
    {
        Left,
        Right,
        Center,
        Strech
    }
}
