/*
 * Shows a short crafting hint. When opened, it closes the popup already open and opens a hint
 * popup with the longer text in its place. The hint text lives only in the Hint label, so
 * SarielsHintText is empty and ignores writes until AssignReferences has found that label.
 * OnOpenDetailsPopup copies the title and hint onto a cloned tile for the popup's left side and
 * passes on the header, long text and parent popup set on this tile.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Tiles;
[HideFromEditor]
[UICache]
class CraftingHintTile : BaseTile
{    
    #region Properties
    /// <summary>
    /// Hint text for the Sariel widget.
    /// </summary>
    public string SarielsHintText {
        get
        {
            // Until the label is found, reads return an empty string and writes are lost.
            if (hintLabel != null)
            {
                return hintLabel.Text;
            }
            else
            {
                return "";
            }
        }
        set
        {
            if (hintLabel != null)
            {
                hintLabel.Text = value;
            }
        }
    }
    
    public string SarielsPopupLongText { get; set; }
    
    public string SarielsPopupHeaderText { get; set; }

    public EssencePopup ParentPopup { get; set; }
    #endregion
    
    #region Private Fields
    private Label hintLabel = null;
    #endregion
    
    #region Constructor
    public CraftingHintTile() : this(false)
    {
    }

    public CraftingHintTile(bool constructFromContent) : base(constructFromContent)
    {
        contentName = "HintTile";
    }
    #endregion
    
    /// <summary>
    /// Initializes the page with UI components from the scene file.
    /// </summary>
    public override void AssignReferences()
    {
        base.AssignReferences();
        
        hintLabel = this.GetChild<Label>("Hint");
    }

    public override void InitializeCustomElements()
    {
        base.InitializeCustomElements();
        
        // OnOpenDetailsPopup casts this back to SarielsCraftingHintPopup and fills it in before
        // opening it.
        detailsPopup = rootScene.GetUIInstance<SarielsCraftingHintPopup>();
    }

    protected override void OnOpenDetailsPopup(BaseElement sender)
    {
        SarielsCraftingHintPopup sarielsPopups = detailsPopup as SarielsCraftingHintPopup;
        CraftingHintTile leftCard = rootScene.GetClonedTile<CraftingHintTile>();
        leftCard.Title = Title;
        leftCard.SarielsHintText = SarielsHintText;
        sarielsPopups.LeftCard = leftCard;
        // The copy shown inside the popup is made inactive.
        sarielsPopups.LeftCard.Active = false;
        sarielsPopups.HeaderText = SarielsPopupHeaderText;
        sarielsPopups.DetailText = SarielsPopupLongText;
        sarielsPopups.ParentPopup = ParentPopup;
        // Close the popup already open in the menu scene to free up the input for the next popup.
        rootScene.ClosePopupScene();
        // This method does not call the base OnOpenDetailsPopup; it opens the popup itself after
        // closing the current one.
        rootScene.OpenPopupScene(sarielsPopups);
    }
}
