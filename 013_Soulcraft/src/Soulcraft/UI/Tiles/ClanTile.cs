/*
 * Defines a tile type that loads the "ClanTile" content and holds a Clan in DisplayClan for its
 * callers; its AssignReferences binds only what BaseTile binds.
 */
#region

using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;

#endregion

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor]
    public class ClanTile : BaseTile
    {
        #region Constructors

        public ClanTile()
            : this(false)
        {
        }

        public ClanTile(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "ClanTile";
        }

        #endregion

        public Clan DisplayClan { get; set; }

        public override void AssignReferences()
        {
            base.AssignReferences();
        }
    }
}
