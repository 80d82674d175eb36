/*
 * Represents one discovered multiplayer game in a list and lets the player join it. Assigning Game
 * refreshes the tile, and the title becomes the game's name. Only a game whose version equals this
 * build's short version gets location and mode icons; otherwise the bottom label shows both
 * versions in red. Connect starts a client session with this build's version, the game's remote
 * address and the local player's name.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Session;
using Soulcraft.UI.Scenes.Tiles;

using Panel = Delta.UserInterface.Controls.Panel;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class SessionTile : BaseTile
{
	#region properties

	public GameData Game
	{
		get => game;
		set
		{
			game = value;
			Refresh();
		}
	}

	/// <summary>
	/// False when Game is null, so it can be tested without a separate null check.
	/// </summary>
	public bool IsCompatible => Game != null && Game.GameVersion == VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion);

	#endregion properties

	#region members

	private GameData game;
	private Panel locationImagePanel;
	private Panel modeImagePanel;
	private Label modeDescription;

	#endregion members

	#region constructors

	public SessionTile() : this(false) { }

	public SessionTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "CoopTile";
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		locationImagePanel = GetChild<Panel>("TopPicture");
		modeImagePanel = GetChild<Panel>("GamemodePicture");
		modeDescription = GetChild<Label>("BottomLabel");
	}

	#endregion engine

	#region logic

	public override void Refresh()
	{
		base.Refresh();

		// With no game assigned, Refresh leaves the previous title, icons and label untouched.
		if (Game != null)
		{
			Title = Game.GameName;

			if (IsCompatible)
			{
				locationImagePanel.DefaultMaterial.Name = MetaLevelData.Get(Game.LevelIdentifier.GetMetaLevel().LocationId).LocationIconName;
				modeImagePanel.DefaultMaterial.Name = Game.LevelIdentifier.GetMetaLevel().ModeIconName;
			}
			else
			{
				locationImagePanel.DefaultMaterial.Name = "";
				modeImagePanel.DefaultMaterial.Name = "";
			}

			if (!IsCompatible)
			{
				modeDescription.FontColor = Color.Red;
				// For example, a local short version 12 and a host reporting 11 give the text "12
				// != 11".
				modeDescription.Text = VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion) + " != " + Game.GameVersion;
			}
			else
			{
				modeDescription.Text = "";
			}
		}
	}

	public void Connect()
	{
		Log.Info("Connecting to: " + game.ToString());

		GameData data = new GameData(VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion),
			Game.RemoteIp, player.Name);

		MultiplayerSystem.StartMultiplayerSession(MultiplayerMode.Client, data);
	}

	#endregion logic

	#endregion methods
}
