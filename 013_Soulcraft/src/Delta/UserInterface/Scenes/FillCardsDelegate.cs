/*
 * Declares a parameterless void callback type in the scenes namespace.
 */
namespace Delta.UserInterface.Scenes
{
    public delegate void FillCardsDelegate();
}
