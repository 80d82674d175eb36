/*
 * Tile built from the "LevelUpTile" content; its Refresh only tints the background lavender after
 * the base refresh.
 */
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Tiles
{
    [UICache]
    [HideFromEditor()]
    public class LevelUpTile : BaseTile
    {
        public LevelUpTile() : this(false) { }

        public LevelUpTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "LevelUpTile";
        }

        public override void Refresh()
        {
            base.Refresh();

            DefaultMaterial.BlendColor = TileColor_Lavender;
        }
    }
}
