/*
 * Hint popup on the "SarielsHint" content with only the right button group. Its Open adds nothing
 * to the base behavior.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class SarielsHintPopup : BaseDetailPopup
    {
        public SarielsHintPopup() : this(false) { }

        public SarielsHintPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "SarielsHint";
        }

        public override void Open()
        {
            base.Open();
        }
    }
}
