/*
 * Message callbacks: one takes no arguments, one receives a MessageResult.
 */
namespace Soulcraft.UI.Widgets
{
    internal delegate void MessageClickedDelegate();

    internal delegate void MessageResultDelegate(MessageResult result);
}
