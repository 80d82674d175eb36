/*
 * Two states of the play page; PrePlayState is 0, so a field of this type starts as PrePlayState
 * until it is set to Default.
 */
using Delta.InputSystem;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Social;
using Soulcraft.SurvivalMode;
using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Notifications;
using Soulcraft.Interstitial;
using Soulcraft.Notifications;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    public enum PlayPageState
    {
        PrePlayState,
        Default
    }
}
