/*
 * Caches tiles of type T. MoveFromScrollablePanel moves a panel's T content into the cache and
 * empties the panel, and Get clones a tile from the root scene whenever the cache returns null.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI
{
  public class TileCache<T> : ElementCache<T, BaseTile>
  where T : BaseTile
  {
    public void MoveFromScrollablePanel(ScrollablePanel panel)
    {
      if (panel == null)
        return;

      var content = panel.GetContent<T>();

      foreach (var item in content)
      {
        Add(item);
      }
      panel.RemoveAllContent();
    }

    public override S Get<S>()
    {
      S element = base.Get<S>();
      if (element == null)
        element = Program.RootScene.GetClonedTile<S>();
      return element;
    }
  }
}
