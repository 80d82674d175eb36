/*
 * Hint popup on the "SarielsHint" content with a single right button. Back closes it and reopens
 * ParentPopup instead of running the base Back handling.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    class SarielsCraftingHintPopup : BaseDetailPopup
    {
        /// <summary>
        /// OnBack passes this value on to OpenPopupScene as it is, so it needs setting before the
        /// hint is shown.
        /// </summary>
        public EssencePopup ParentPopup { get; set; }

        public SarielsCraftingHintPopup() : this(false) { }

        public SarielsCraftingHintPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "SarielsHint";
        }

        public override void OnBack(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.OpenPopupScene(ParentPopup);
        }
    }
}
