/*
 * Lets the player toggle a custom bonus between souls and XP. Either arrow button flips
 * RewardType, stores the choice on the player, asks the owner page to refresh all its tiles and
 * updates the gamepad button context. Refresh then shows the icon for the current type.
 * RegisterGamepadHandlers maps the gamepad left and right buttons to the same two arrows, so
 * AssignReferences must have found them first.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles;

[HideFromEditor]
[UICache]
public class CustomSelectionTile : BaseTile
{
    #region Public Properties

    /// <summary>
    /// Only Soul and Xp toggle. Any other value shows the report icon and stays unchanged on a
    /// press, but is still written to the player.
    /// </summary>
    public RewardType RewardType { get; set; }

    public BaseSubPage OwnerPage { get; set; }

    #endregion
    
    #region Private Fields
    private Panel rewardIconPanel = null;
    private Button selectionButtonLeft = null;
    private Button selectionButtonRight = null;

    private Label descriptionLabel = null;

    #endregion Private Fields
    
    #region Constructor
    
    public CustomSelectionTile() : this(false)
    {
    }

    public CustomSelectionTile(bool createFromContent) : base(createFromContent)
    {
        contentName = "CustomRewardTile";
    }
    #endregion Constructor
    
    #region Public methods

    public override void AssignReferences()
    {
        base.AssignReferences();

        selectionButtonLeft = this.GetChild<Button>("RewardLeft");
        if (selectionButtonLeft != null)
        {
            // Both arrows share one handler, so left and right act the same: each press flips
            // between the two types.
            selectionButtonLeft.Released += OnToggleSelection;
            selectionButtonLeft.HandleInput = true;
        }
        
        selectionButtonRight = this.GetChild<Button>("RewardRight");
        if (selectionButtonRight != null)
        {
            selectionButtonRight.Released += OnToggleSelection;
            selectionButtonRight.HandleInput = true;
        }

        descriptionLabel = this.GetChild<Label>("Description");
        rewardIconPanel = this.GetChild<Panel>("RewardIcon");
    }

    /// <summary>
    /// Refreshes the tile.   
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        Title = Localization.Get("tilehead_custom_selection");
        // Refresh dereferences these labels without checks, unlike the optional buttons above.
        descriptionLabel.Text = Localization.Get("tilecontent_custom_selection");
        switch (RewardType)
        {
            case RewardType.Soul:
                rewardIconPanel.DefaultMaterial.Name = "MiniSouls";
                break;
            case RewardType.Xp:
                rewardIconPanel.DefaultMaterial.Name = "MiniXP";
                break;
            default:
                rewardIconPanel.DefaultMaterial.Name = "MiniReport";
                break;
        }
    }

    public void RegisterGamepadHandlers()
    {
        // Both gamepad directions point at the arrow buttons, so either direction toggles the
        // reward.
        CommandManager.Instance.GamePadControlMapping.Add(Delta.InputSystem.Buttons.GamePadButton.GamePadLeft, selectionButtonLeft);
        CommandManager.Instance.GamePadControlMapping.Add(Delta.InputSystem.Buttons.GamePadButton.GamePadRight, selectionButtonRight);
    }
        
    #endregion Public methods
    
    #region Event Handling

    private void OnToggleSelection(BaseControl sender)
    {
        // For example, Soul becomes Xp and Xp becomes Soul; any other value falls through
        // unchanged.
        switch (RewardType)
        {
            case RewardType.Soul:
                RewardType = RewardType.Xp;
                break;
            case RewardType.Xp:
                RewardType = RewardType.Soul;
                break;
        }

        player.CustomBonusSelectionType = RewardType;
        
        // This handler never calls Refresh, so with no owner page the icon is not redrawn here.
        if (OwnerPage != null)
        {
            OwnerPage.RefreshAllTiles();
        }

        // Runs last, after the new choice is stored and any page refresh is done.
        rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
    }

    #endregion Event Handling
}
