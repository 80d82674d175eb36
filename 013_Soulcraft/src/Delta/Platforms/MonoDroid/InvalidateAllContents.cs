/*
 * Declares a parameterless void callback type named InvalidateAllContentDelegate.
 */
namespace Delta.Platforms.MonoDroid
{
    public delegate void InvalidateAllContentDelegate();
}
