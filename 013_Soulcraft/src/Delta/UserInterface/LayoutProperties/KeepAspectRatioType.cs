/*
 * Lists which dimension keeps the aspect ratio; None is 0 and the default.
 */
namespace Delta.UserInterface.LayoutProperties
{
    public enum KeepAspectRatioType
    {
        None,
        Width,
        Height,
        Origin,
        Auto
    }
}
