/*
 * Help overlay that stands in for an in-game popup and pauses the level. Open records the level's
 * pause state, closes PreviousPopup, hides the game scene's UI and pauses. Any input on a later
 * tick closes it, which shows the UI again, restores the recorded pause state and reopens
 * PreviousPopup. Level and PreviousPopup must be set before Open for these steps to take place.
 */
using Delta;
using BralaVan;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Controls;
using Soulcraft.Level;
using Soulcraft.Engine;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class InGameControlerHelpPopup : BasePopupScene
    {
        // whomever open the ControllerHelpOverlay, must save a reference to the previous popup before closing it
        // otherwise this popup cannot reopen the previous one!
        public InGameBasePopup PreviousPopup;

        public SoulcraftLevel Level { get; set; }

        /// <summary>
        /// The pause state from before Open, written back on Close, so a level that was already
        /// paused stays paused.
        /// </summary>
        bool paused;

        private Delta.UserInterface.Controls.Label tapToContinueLabel;

        public InGameControlerHelpPopup() : this(false) { }
        public InGameControlerHelpPopup(bool constructoFromContent) : base(constructoFromContent)
        {
            contentName = "ControllsPopup";
        }

        public override void Open()
        {
            // remember if it was paused before opening this popup
            if (Level != null)
            {
                paused = Level.IsPaused;
            }

            if (PreviousPopup != null)
            {
                PreviousPopup.Close();
            }

            base.Open();

            // The fourth bar button is hidden because any input leaves the overlay.
            buttonBar[3].Visible = false;

            var gameScene = Program.OverrideScene as GameScene;
            if (gameScene != null)
                gameScene.HideUI();

            if (Level != null)
            {
                Level.IsPaused = true;
            }
        }

        protected override void Tick()
        {
            base.Tick();

            // Pulses the continue label's alpha between 0 and 1 over time while its orange colour
            // stays fixed.
            float sine = Delta.Utilities.Helpers.MathHelper.Sin((Time.Milliseconds / 3));
            float t = (sine + 1) / 2; // from 0 to 1
            tapToContinueLabel.FontColor = new Delta.Utilities.Datatypes.Color(1.0f, 0.7f, 0.0f, t);

            if (InputHelper.AnyInput())
            {
                Close();
            }
        }

        public override void Close()
        {
            // base.Close runs first, so PreviousPopup reopens only after this overlay has closed.
            base.Close();

            var gameScene = Program.OverrideScene as GameScene;
            if (gameScene != null)
                gameScene.ShowUI();

            if (Level != null)
            {
                Level.IsPaused = paused;
            }

            if (PreviousPopup != null)
            {
                PreviousPopup.Open();
            }
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            tapToContinueLabel = GetChild<Label>("ContinueLabel", true);
        }
    }
}
