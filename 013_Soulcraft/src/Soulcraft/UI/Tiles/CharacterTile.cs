using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Pages;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Tiles;

/// <summary>
/// The class defines the BaseTile of a slot on the character selection page.
/// </summary>
[HideFromEditor]
[UICache]
public class CharacterTile : BaseTile
{
    #region PROPERTIES

    /// <summary>
    /// Contains the character which has to be displayed in/with this tile.
    /// </summary>
    public BasePlayer Character = null;

    /// <summary>
    /// Contains the race that should be displayed by an empty tile.
    /// </summary>
    private UnitRace race = UnitRace.None;
    /// <summary>
    /// A set character overrides the stored race; the stored value only matters for an empty slot.
    /// </summary>
    public UnitRace Race
    {
        get
        {
            if (Character != null)
            {
                return Character.Race;
            }

            return race;
        }
        set => race = value;
    }

    /// <summary>
    /// Indicates whether the tile is the profile tile i.e. PlayerTile or not i.e. RecruitTiles
    /// </summary>
    public bool IsProfileTile { get; set; } = false;

    /// <summary>
    /// Contains the picture material shown by an empty tile.
    /// </summary>
    private Material emptyMaterial = null;
    /// <summary>
    /// Built lazily and cached on first read; only the angel race gets a default picture, any other
    /// race returns null unless a material was set.
    /// </summary>
    public Material EmptyMaterial
    {
        get
        {
            if (emptyMaterial == null)
            {
                var corruptionLevel = Race;
                switch (corruptionLevel)
                {
                    case UnitRace.Angel:
                        emptyMaterial = new Material("CreateAngel");
                        break;

                    default:
                        {
                            break;
                        }
                }
            }

            return emptyMaterial;
        }
        set => emptyMaterial = value;
    }

    /// <summary>
    /// Indicates whether the player is a gold member.
    /// </summary>
    public bool ShowGoldMemberIcon { get; set; }
    #endregion PROPERTIES

    /// <summary>
    /// Constructor
    /// </summary>
    public CharacterTile() : this(false)
    {
    }

    public CharacterTile(bool constructFromContent) : base(constructFromContent)
    {
        contentName = "ProfileTile";
    }

    #region Private Fields
    private Label headline = null;
    private Panel profilePicture = null;
    private Label levelLabel = null;
    private Panel soulPanel = null;
    private Label soulLabel = null;
    private Panel selectedCharacterPanel = null;
    private Label selectedCharacterLabel = null;
    private Panel goldmemberPanel = null;
    #endregion Private Fields

    #region Public methods

    /// <summary>
    /// Is called when the tile want to substitute their own elements to the UIElements.
    /// </summary>
    public override void AssignReferences()
    {
        base.AssignReferences();

        headline = this.GetChild<Label>("Headline");
        profilePicture = this.GetChild<Panel>("HeroPicture");

        levelLabel = this.GetChild<Label>("Level");

        soulPanel = this.GetChild<Panel>("SoulPanel");
        soulLabel = this.GetChild<Label>("SoulPrice");

        selectedCharacterPanel = this.GetChild<Panel>("SelectedPanel");
        selectedCharacterLabel = this.GetChild<Label>("SelectedLabel");
        
        goldmemberPanel = this.GetChild<Panel>("GoldMemberPanel");
    }

    public override void Refresh()
    {
        base.Refresh();

        // Tile data is filled only at runtime; in the editor the content stays as designed.
        if (!BaseElement.IsInEditor)
        {
            DefaultMaterial.BlendColor = BaseTile.TileColor_BlueGray;
            if (Character != null)
            {
                if (IsProfileTile)
                {
                    // On the profile page the active player's tile is dark green; other characters
                    // stay blue-gray.
                    DefaultMaterial.BlendColor = Character == rootScene.Player ? TileColor_DarkGreen : TileColor_BlueGray;
                }
                UpdateCharacterStats();
            }
            else
            {
                // An empty slot is drawn only on profile tiles; an empty recruit tile keeps its
                // previous content.
                if (IsProfileTile)
                {
                    DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
                    UpdateEmptyTile();
                }
            }

            if (goldmemberPanel != null)
            {
                goldmemberPanel.Visible = ShowGoldMemberIcon;
            }
        }
    }

    #endregion Public methods

    #region Private members

    /// <summary>
    /// Shows the stats of given character with tile.
    /// </summary>
    private void UpdateCharacterStats()
    {
        if (Character != null)
        {
            if (profilePicture != null && profilePicture.DefaultMaterial != null)
            {
                // With no equipped skin the picture keeps its previous material.
                if (Character.EquippedSkin != null)
                {
                    profilePicture.DefaultMaterial.Name = Character.EquippedSkin.MaterialName;
                }
            }

            if (headline != null)
            {
                headline.Text = Character.Name;
            }

            if (soulLabel != null)
            {
                // Shows the soul count through ValueHelper with argument 2.
                soulLabel.Text = ValueHelper.GetValue(Character.Souls, 2);
                // Non-short-circuit OR, both sides always run: souls are hidden only on the
                // profile tile of the active player.
                soulPanel.Visible = !IsProfileTile | Character != rootScene.Player;
            }

            if (selectedCharacterLabel != null)
            {
                selectedCharacterLabel.Text = Localization.Get("tilestate_selected");
            }

            if (selectedCharacterPanel != null)
            {
                selectedCharacterPanel.Visible = IsProfileTile && Character == rootScene.Player;
            }

            if (levelLabel != null)
            {
                levelLabel.Text = Localization.Get("popuptext_sync_level", Character.Level.ToString());
                levelLabel.Visible = true;
            }
        }
    }

    /// <summary>
    /// Initialize the tile as an empty tile - without any information about characters with this tile.
    /// </summary>
    private void UpdateEmptyTile()
    {
        if (headline != null)
        {
            headline.Text = Localization.Get("tilehead_create_angel");
        }

        if (profilePicture != null)
        {
            profilePicture.DefaultMaterial = EmptyMaterial;
        }

        if (levelLabel != null)
        {
            levelLabel.Visible = false;
        }

        if (selectedCharacterPanel != null)
        {
            selectedCharacterPanel.Visible = false;
        }

        if (soulPanel != null)
        {
            soulPanel.Visible = false;
        }
    }

    #endregion Private members
}
