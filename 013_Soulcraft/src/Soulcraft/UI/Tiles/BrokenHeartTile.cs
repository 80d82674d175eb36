/*
 * Shows a life tile whose title is set on Refresh and whose timer text is rebuilt on every
 * UpdateControl call from the announcement string and the next reset time, so the displayed
 * countdown stays current.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    public class BrokenHeartTile : BaseTile
    {
        private Label timerLabel;

        public BrokenHeartTile() : this(false) { }

        public BrokenHeartTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "HeartTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            timerLabel = this.GetChild<Label>("Time", true);
        }

        public override void Refresh()
        {
            base.Refresh();

            Title = Localization.Get("tilehead_life");
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();

            // The C# literal here is a backslash followed by n, not a newline character; the two
            // texts are joined with that sequence as written.
            timerLabel.Text = Localization.Get("tilecontent_life_announce") + "\\n" + rootScene.GetNextResetTimeDisplayValue();
        }



    }
}
