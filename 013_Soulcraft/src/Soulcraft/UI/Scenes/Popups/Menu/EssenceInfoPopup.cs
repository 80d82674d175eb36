/*
 * A detail popup for an essence tile, opened from the crafting popup. When it is left through Back
 * and its parent is an EssencePopup, it first writes the shown tile's essence type back to that
 * parent, so the parent reselects that essence the next time it opens.
 */
using System;

using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class EssenceInfoPopup : BaseDetailPopup
    {
        #region Construction

        public EssenceInfoPopup() : this( false, ButtonFlags.Back | ButtonFlags.Right )
        {
        }

        public EssenceInfoPopup( bool constructFromContent ) : this( constructFromContent, ButtonFlags.Back | ButtonFlags.Right )
        {
        }

        public EssenceInfoPopup( bool constructFromContent, ButtonFlags setButtonFlags )
            : base( constructFromContent, setButtonFlags )
        {
            contentName = "SarielsHint";
        }

        #endregion

        #region Methods

        public override void OnBack( BaseControl sender )
        {
            if( ParentPopup is EssencePopup popup )
            {
                // LeftCard is expected to be an EssenceTile here, and the type is stored before
                // base.OnBack closes the popup.
                popup.LastActiveEssenceType = ( LeftCard as EssenceTile ).Type;
            }

            base.OnBack( sender );
        }

        #endregion
    }
}
