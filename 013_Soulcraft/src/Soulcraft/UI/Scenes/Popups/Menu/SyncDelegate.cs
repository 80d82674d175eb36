/*
 * Callback type that takes no arguments and returns nothing; any matching method fits.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    public delegate void SyncDelegate();
}
