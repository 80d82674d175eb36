/*
 * A popup that invites the player into a demo game. Open hides the left card panel and picks the
 * header and detail text from one of two localization key pairs, chosen by IsPostGamePopup. It
 * then sets up button 0 as Back and button 3 as Play. Releasing the Play button or the
 * SecondaryEnter key both lead to StartDemoGame, which opens a single guardian multiplayer session
 * and then asks the root scene to start the demo level.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;

using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.Multiplayer;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using KeyboardButton = Delta.InputSystem.Buttons.KeyboardButton;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class DemoModePopup : BaseDetailPopup
    {
        #region Member

        /// <summary>
        /// Read only in Open, so it must be set before the popup opens; the constructor resets it
        /// to false.
        /// </summary>
        public bool IsPostGamePopup;

        #endregion

        #region Construction

        public DemoModePopup() : this( false )
        {
        }

        public DemoModePopup( bool constructFromtContent ) :
            base( constructFromtContent, ButtonFlags.Back | ButtonFlags.Right )
        {
            contentName = "ControllerPopup";

            this.IsPostGamePopup = false;
        }

        #endregion

        #region Methods

        public override void Open()
        {
            base.Open();

            // The guard skips hiding when no left card panel is present.
            if( leftCardPanel != null )
            {
                leftCardPanel.Visible = false;
            }

            if ( IsPostGamePopup )
            {
                HeaderText = Delta.UserInterface.I18n.Localization.Get( "popuphead_remote_controller2" );
                DetailText = Delta.UserInterface.I18n.Localization.Get( "popuptext_remote_controller2" );
            }
            else
            {
                HeaderText = Delta.UserInterface.I18n.Localization.Get( "popuphead_remote_controller1" );
                DetailText = Delta.UserInterface.I18n.Localization.Get( "popuptext_remote_controller1" );
            }

            // Only slots 0 and 3 of the button bar are configured here, and each is skipped when
            // that slot is null.
            if( buttonBar[0] != null )
            {
                rootScene.SetupButton( buttonBar[0], ActionButtonState.Back );
            }

            if( buttonBar[3] != null )
            {
                rootScene.SetupButton( buttonBar[3], ActionButtonState.Play );
                buttonBar[3].Released += StartDemoGame;
            }

            pageUpdated = true;
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            // Testing for Released makes the shortcut fire once, when the key is let go, rather
            // than on every frame it is held; null is passed because StartDemoGame ignores its
            // sender.
            if (Input.Keyboard.GetState( KeyboardButton.SecondaryEnter ) == InputState.Released )
            {
                StartDemoGame( null );
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The multiplayer session is started before the level is requested, so the level starts
        /// inside the guardian single mode; the result of TryStartLevel is not checked.
        /// </summary>
        private void StartDemoGame( BaseControl sender )
        {
            MultiplayerSystem.StartMultiplayerSession( MultiplayerMode.GuardianSingle );
            Program.RootScene.TryStartLevel( MetaLevelData.GetDemoLevel(), null );
        }

        #endregion
    }
}
