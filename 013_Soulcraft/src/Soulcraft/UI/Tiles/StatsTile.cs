/*
 * Shows a level's elapsed time and monster kill count in two labels found by name in
 * AssignReferences. Neither property has a backing field: they read and write the label text
 * directly. While a label is missing they return an empty string or 0, and writes to them are
 * dropped.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class StatsTile : BaseTile
    {
        Label timeLabel = null;
        public string LevelTime
        {
            get
            {
                if(timeLabel != null)
                {
                    return timeLabel.Text;
                }
                return "";
            }
            set
            {
                if (timeLabel != null)
                {
                    timeLabel.Text = value;
                }
            }
        }
        Label killsLabel = null;
        public int LevelMonsterKilled
        {
            get
            {
                if(killsLabel != null)
                {
                    // int.Parse throws a FormatException when the label text is not a number, for
                    // example while it is still empty.
                    return int.Parse(killsLabel.Text);
                }
                return 0;
            }
            set
            {
                if (killsLabel != null)
                {
                    killsLabel.Text = value.ToString();
                }
            }
        }
        public StatsTile() : this(false)
        {

        }
        public StatsTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "StatsTile";
        }
        public override void AssignReferences()
        {
            base.AssignReferences();
            timeLabel = this.GetChild<Label>("TimeAmount");
            killsLabel = this.GetChild<Label>("KillAmount");
        }
        public override void Refresh()
        {
            base.Refresh();
            // Each value is written back through its own property, so the labels keep their text;
            // a kill label showing 12 parses to 12 and is written as 12 again.
            timeLabel.Text = LevelTime;
            killsLabel.Text = LevelMonsterKilled.ToString();
        }
    }
}
