/*
 * Shows one challenge quest as a play tile and fills the location details popup when the tile is
 * opened. AssignReferences binds the child controls and hides the parts of the layout this tile
 * does not use. InitializeCustomElements picks the popup, and Refresh colours the tile by
 * difficulty or greyscale. OnOpenDetailsPopup builds a refreshed copy of the tile for the popup's
 * left side and adds texts read from MetaLevelData. Refresh and OnOpenDetailsPopup use the
 * looked-up controls and the popup without null checks.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Campaign.Challenges;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Tiles;

/// <summary>
/// The class defines the tile of a challenge quest.
/// </summary>
[HideFromEditor]
[UICache]
public class ChallengeQuestTile : PlayTile
{
    #region FIELDS
    
    private Panel gameModePanel = null;
    private Label gameModeLabel = null;
    private Label gameModeDifficulty = null;
    
    private Panel lockedPanel = null;
    private Label unlockedAtLevelLabel = null;
    private Label andLabel = null;
    
    private Panel xpIconPanel = null;
    private Panel soulIconPanel = null;

    #endregion FIELDS
    
    #region PROPERTIES
    
    /// <summary>
    /// Indicates the state of the challenge quest.
    /// </summary>
    public ChallengeQuestState State { get; set; }
    
    #endregion PROPERTIES

    public ChallengeQuestTile() : this(false)
    {
    }

    public ChallengeQuestTile(bool constructFromContent) : base(constructFromContent)
    {
        contentName = "QuestTile";
        // Every instance gets the TargasQuest level type.
        LevelType = LevelType.TargasQuest;
    }
    
    #region METHODS
    
    /// <summary>
    /// Initializes the page with UI components from the scene file.
    /// </summary>
    public override void AssignReferences()
    {
        base.AssignReferences();
        
        gameModePanel = this.GetChild<Panel>("GamemodePanel");
        gameModeLabel = this.GetChild<Label>("GameModeLabel");
        gameModeDifficulty = this.GetChild<Label>("DifficultyLabel");
        // Points the inherited soul reward fields at this layout's price panel and soul label.
        soulRewardPanel = this.GetChild<Panel>("PricePanel");
        soulRewardLabel = this.GetChild<Label>("SoulPrice");
        
        lockedPanel = this.GetChild<Panel>("LockedPanel");
        unlockedAtLevelLabel = this.GetChild<Label>("LockedLabel");
        andLabel = this.GetChild<Label>("AndLabel");
        // The and label, XP icon and bottom panel are hidden once, at lookup time. Each null check
        // allows a layout that lacks that child.
        if (andLabel != null)
        {
            andLabel.Visible = false;
        }
        soulIconPanel = this.GetChild<Panel>("SoulIcon");
        xpIconPanel = this.GetChild<Panel>("XPIcon");
        if (xpIconPanel != null)
        {
            xpIconPanel.Visible = false;
        }
        
        Panel bottomPanel = this.GetChild<Panel>("Bottom");
        if (bottomPanel != null)
        {
            bottomPanel.Visible = false;
        }
    }
    
    public override void InitializeCustomElements()
    {
        base.InitializeCustomElements();

        // Taken from Program.RootScene rather than the tile's rootScene. OnOpenDetailsPopup later
        // casts detailsPopup back to LocationDetailPopup.
        detailsPopup = Program.RootScene.GetUIInstance<LocationDetailPopup>();
    }

    /// <summary>
    /// Refreshes tile.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        
        gameModeDifficulty.Text = DifficultyHelper.GetLocalizedDifficulty(Difficulty);
        // Greyscale mode greys all texts and pictures and uses the blue-grey tile colour.
        // Otherwise the texts are white, the difficulty text takes its difficulty's colour and the
        // tile is brown.
        if (GreyscaleOnly)
        {
            titleLabel.FontColor = Color.Grey;
            gameModeDifficulty.FontColor = Color.Grey;
            gameModeLabel.FontColor = Color.Grey;
            gameModePicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
            locationPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
            DefaultMaterial.BlendColor = TileColor_BlueGray;
        }
        else
        {
            titleLabel.FontColor = Color.White;
            gameModeDifficulty.FontColor = DifficultyHelper.GetDifficultyColor(Difficulty);
            gameModeLabel.FontColor = Color.White;
            gameModePicturePanel.DefaultMaterial.BlendColor = Color.White;
            locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
            DefaultMaterial.BlendColor = TileColor_Brown;
        }
    }

    /// <summary>
    /// Add some additional text to the tooltipPopup and save the data.
    /// </summary>
    protected override void OnOpenDetailsPopup(BaseElement sender)
    {
        base.OnOpenDetailsPopup(sender);
        
        // The left card is a separate tile. Every property Refresh depends on, greyscale included,
        // is copied before refreshing it, so it looks like this tile.
        var leftCard = rootScene.GetClonedTile<ChallengeQuestTile>();
        leftCard.GreyscaleOnly = GreyscaleOnly;
        leftCard.LevelId = LevelId;
        leftCard.Difficulty = Difficulty;
        leftCard.DifficultyLevel = DifficultyLevel;
        leftCard.LocationId = LocationId;
        leftCard.State = State;
        leftCard.Refresh();

        // The level entry supplies the header and its own description. The location entry, looked
        // up by LocationId alone, supplies the first paragraph of the detail text.
        var selectedMetaLevel = MetaLevelData.Get(LocationId, LevelId);
        var selectedLocation = MetaLevelData.Get(LocationId);
        var detailsPopupScene = detailsPopup as LocationDetailPopup;
        detailsPopupScene.HeaderText = Localization.Get(selectedMetaLevel.Name);
        // The difficulty key is one-based: a Difficulty whose integer value is 0 reads
        // difficulty1_desc, and a value of 2 reads difficulty3_desc.
        detailsPopupScene.DetailText = Localization.Get(selectedLocation.Name + "_desc") + "\\n\\n" + Localization.Get(selectedMetaLevel.Name + "_desc") + "\\n\\n" + Localization.Get($"difficulty{(int)Difficulty + 1}_desc");
        (detailsPopup as LocationDetailPopup).LeftCard = leftCard;
        base.OnOpenDetailsPopup(sender);
    }

    #endregion METHODS
}
