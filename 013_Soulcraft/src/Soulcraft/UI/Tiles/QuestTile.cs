/*
 * Renders a quest tile for one level of a location. After AssignReferences has looked up the
 * layout's labels and panels, Refresh reads the current player and the level metadata to set the
 * difficulty text, play permission, colors and reward labels. The tile starts locked, with
 * AllowPlay false, and Refresh recomputes AllowPlay each time. Opening details builds a cloned
 * QuestTile with the same identifiers, refreshes it and hands it to the shared location detail
 * popup with localized header and description text. The base class then shows the popup.
 * AssignReferences must run before Refresh, because Refresh uses the looked-up elements.
 */
using System;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class QuestTile : PlayTile
{
	#region members

	private Panel gameModePanel;
	private Label gameModeLabel;
	private Label gameModeDifficulty;
	private Panel lockedPanel;
	private Label unlockedAtLevelLabel;
	private Label andLabel;
	private Panel xpIconPanel;
	private Panel soulIconPanel;

	#endregion members

	#region properties

	/// <summary>
	/// Set true by the constructor. No shown setter changes it, and it decides whether the detail
	/// popup's fourth button is shown.
	/// </summary>
	public bool IsLocked { get; private set; }

	public bool AllowPlay { get; private set; }

	/// <summary>
	/// Read only when play is not allowed. It switches the greyed tile to the claimed picture on a
	/// brown background.
	/// </summary>
	public bool IsPlayed { get; set; }

	#endregion properties

	#region constructors

	public QuestTile() : this(false) { }

	public QuestTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "QuestTile";
		IsLocked = true;
		LevelType = LevelType.TargasQuest;
		AllowPlay = false;
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		gameModePanel = GetChild<Panel>("GamemodePanel");
		gameModeLabel = GetChild<Label>("GameModeLabel");
		gameModeDifficulty = GetChild<Label>("DifficultyLabel");
		// Fills the reward panel and label inherited from the base tile so that Refresh can show,
		// hide and recolor them.
		soulRewardPanel = GetChild<Panel>("PricePanel");
		soulRewardLabel = GetChild<Label>("SoulPrice");
		lockedPanel = GetChild<Panel>("LockedPanel");
		unlockedAtLevelLabel = GetChild<Label>("LockedLabel");
		andLabel = GetChild<Label>("AndLabel");

		// The connecting label starts hidden. Refresh only recolors it and never makes it visible
		// again.
		if (andLabel != null)
		{
			andLabel.Visible = false;
		}

		soulIconPanel = GetChild<Panel>("SoulIcon");
		xpIconPanel = GetChild<Panel>("XPIcon");

		if (xpIconPanel != null)
		{
			xpIconPanel.Visible = false;
		}
	}

	public override void InitializeCustomElements()
	{
		base.InitializeCustomElements();

		// Every quest tile's details go through this single popup instance from the root scene.
		detailsPopup = Program.RootScene.GetUIInstance<LocationDetailPopup>();
	}

	#endregion engine

	#region logic

	public override void Refresh()
	{
		base.Refresh();

		BasePlayer player = Program.RootScene.Player;

		// Don't do anything when the LocationIdentifier is equal -1, because the
		// tile could have been constructed from stock.
		if (player == null || LocationId == -1 || LevelId == -1)
		{
			return;
		}

		// Rows of the table are indexed by player level minus one, so a level 1 player reads row
		// 0.
		int[] levelToDifficultyMap = UnitHelper.LevelToDifficultyTable[player.Level - 1];
		bool accessIsBlockedByLevelRequirement = false;

		MetaLocation location = MetaLevelData.Get(LocationId);
		MetaLevel level = MetaLevelData.Get(LocationId, LevelId);
		int levelRequirement = level.GetRequiredLevel();

		// only used to display other difficulties
		gameModeDifficulty.FontColor = DifficultyHelper.GetDifficultyColor(Difficulty);
		gameModeDifficulty.Text = DifficultyHelper.GetLocalizedDifficulty(Difficulty);

		// check slots
		AllowPlay = !rootScene.Player.IsAnyQuestSlotLocked() || rootScene.AccountData.Premium;

		if (DifficultyLevel > 0)
		{
			// A positive difficulty level is appended in parentheses. For example, text "Hard"
			// with level 3 becomes "Hard (3)". A level of 0 adds nothing.
			gameModeDifficulty.Text += " (" + DifficultyLevel + ")";
		}

		gameModePanel.Visible = true; // mode is giving access and hints on difficulty
		unlockedAtLevelLabel.Visible = false;

		if (accessIsBlockedByLevelRequirement)
		{
			int requiredLevel = -1;
			int i = 0;

			// Scans the table rows from the first until the entry for this difficulty is not -1.
			// That entry is the level shown in the unlock message.
			while (requiredLevel == -1 && Difficulty != DifficultyType.Tutorial)
			{
				requiredLevel = UnitHelper.LevelToDifficultyTable[i][(int)Difficulty];
				i++;
			}

			soulRewardPanel.Visible = false;
			lockedPanel.Visible = true;
			DefaultMaterial.BlendColor = TileColor_BlueGray;
			gameModeLabel.Text = Localization.Get("tilecontent_unlock_level", new[] { requiredLevel.ToString() });
		}
		else
		{
			// AllowPlay was computed just above: true when no quest slot is locked, or always for
			// a premium account. A non-premium player with a locked slot lands in this greyed
			// branch.
			if (!AllowPlay) // Check player progress for accessibility
			{
				DefaultMaterial.BlendColor = TileColor_BlueGray;  // Background
				gameModePicturePanel.DefaultMaterial.Name = "Goldmember";
				// Inside the not-allowed branch, a played quest gets the claimed picture, a brown
				// tile and an untinted picture instead of the grey tint.
				if (IsPlayed)                                        // distinguish played achievements
				{
					locationPicturePanel.DefaultMaterial.Name = "GoldClaimed";
					DefaultMaterial.BlendColor = TileColor_Brown;
					locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
				}
				else
				{
					locationPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor; // just greyed out
				}
				titleLabel.FontColor = Color.Grey;            // all texts grey
				gameModeLabel.FontColor = Color.Grey;
				gameModeDifficulty.FontColor = Color.Grey;
				soulRewardLabel.FontColor = Color.Grey;
				andLabel.FontColor = Color.Grey;
				soulIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;
				xpIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;
				// Both branches end by rewriting the reward text, so the text is current whichever
				// coloring applies.
				SetRewardLabelText();
			}
			else
			{
				soulRewardPanel.Visible = true;
				lockedPanel.Visible = false;

				DefaultMaterial.BlendColor = TileColor_Brown;
				locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
				titleLabel.FontColor = Color.White;
				gameModeLabel.Text = Localization.Get(level.Name);
				gameModeLabel.FontColor = Color.White;
				soulRewardLabel.FontColor = Color.White;
				andLabel.FontColor = Color.White;
				soulIconPanel.DefaultMaterial.BlendColor = Color.White;
				xpIconPanel.DefaultMaterial.BlendColor = Color.White;
				SetRewardLabelText();
			}
		}
	}

	protected override void OnOpenDetailsPopup(BaseElement sender)
	{
		// clone self
		QuestTile card = Program.RootScene.GetClonedTile<QuestTile>();
		card.LevelId = LevelId;
		card.Difficulty = Difficulty;
		card.DifficultyLevel = DifficultyLevel;
		card.LocationId = LocationId;
		card.Index = Index;
		// Refreshed after all identifiers are copied, so the clone shows the same level,
		// difficulty and state as this tile.
		card.Refresh();

		MetaLevel metaLevel = MetaLevelData.Get(LocationId, LevelId);
		MetaLocation location = MetaLevelData.Get(LocationId);

		LocationDetailPopup locationDetailPopup = detailsPopup as LocationDetailPopup;
		locationDetailPopup.HeaderText = Localization.Get(metaLevel.Name);
		// Joins the location, level and difficulty descriptions, separated by the escaped
		// characters \n\n. The difficulty key uses the enum ordinal plus one, so ordinal 2 reads
		// "difficulty3_desc".
		locationDetailPopup.DetailText = Localization.Get(location.Name + "_desc")
			+ "\\n\\n" + Localization.Get(metaLevel.Name + "_desc")
			+ "\\n\\n" + Localization.Get("difficulty" + ((int)Difficulty + 1) + "_desc");
		(detailsPopup as LocationDetailPopup).LeftCard = card;

		base.OnOpenDetailsPopup(sender);

		// Applied after the base call has opened the popup. The fourth button of the bar appears
		// only when this tile is not locked.
		locationDetailPopup.buttonBar[3].Visible = !IsLocked;
	}

	#endregion logic

	#endregion methods
}
