using Delta.InputSystem;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Level.XMLDataTypes.Meta;
using Soulcraft.Simulation;
using Soulcraft.Skills;
using Soulcraft.Social;
using Soulcraft.Social.Challenges;
using Soulcraft.SurvivalMode;
using Soulcraft.UI.Data;
using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.UserInterface.I18n;
using Soulcraft.Logic.Model;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.LevelEditorData;
using Soulcraft.UI.Scenes.Popups.Shops;
using Soulcraft.UI.Notifications;
using Soulcraft.UI.Scenes.Popups.Menu.NewPlayer;
using Soulcraft.Interstitial;
using Soulcraft.UI.Scenes.Popups.Messages;
using Soulcraft.Helpers.Tracking;
using Soulcraft.Notifications;
using Soulcraft.UI.Scenes.Popups.Chests;
using Soulcraft.Entities.Player;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// The state of the play page. PrePlayState is first, so it is the default value.
    /// </summary>
    public enum PlayPageState
    {
        PrePlayState,
        Default
    }
}
