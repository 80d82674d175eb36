/*
 * Shows a fixed information tile about the combo system and opens an info popup for it. Refresh
 * only sets the localized title and text, and AssignReferences must run first to find the Info
 * label. When the tile is opened, a cloned tile becomes the popup's left card before the base
 * opens the popup.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Tiles;

[HideFromEditor]
[UICache]
class ComboSystemTile : BaseTile
{    
    #region Fields
    private Label tileText = null;
    #endregion
    #region Constructor
    public ComboSystemTile() : this(false)
    {}

    public ComboSystemTile(bool constructFromContent) : base(constructFromContent)
    {
        contentName = "ComboTile";
    }
    #endregion

    /// <summary>
    /// Initializes the page with UI components from the scene file.
    /// </summary>
    public override void AssignReferences()
    {
        base.AssignReferences();
        
        tileText = this.GetChild<Label>("Info");
    }
    
    public override void InitializeCustomElements()
    {
        base.InitializeCustomElements();
        
        // Stored as detailsPopup so that OnOpenDetailsPopup can cast it back to
        // ComboSystemInfoPopup.
        detailsPopup = rootScene.GetUIInstance<ComboSystemInfoPopup>();
    }
    
    protected override void OnOpenDetailsPopup(BaseElement sender)
    {
        // Nothing is copied onto the clone, since Refresh gives every instance the same title and
        // text.
        ComboSystemTile leftCard = rootScene.GetClonedTile<ComboSystemTile>();
        (detailsPopup as ComboSystemInfoPopup).LeftCard = leftCard;
        base.OnOpenDetailsPopup(sender);
    }

    /// <summary>
    /// Refreshes the tile.   
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        
        Title = Localization.Get("tilehead_combo_system_info");
        tileText.Text = Localization.Get("tilecontent_combo_system_info");
    }
}
