/*
 * Offers a tile for hosting a multiplayer game on one device or across devices, switched by
 * IsOnlineSession, whose setter refreshes the description, picture and title. StartSession first
 * opens the session. That is local coop when IsOnlineSession is false; otherwise it is host mode
 * with GameData built from this build's short version, the player's name and the chosen level. For
 * campaign play it then replaces the level with the campaign's metadata level, and in every case
 * it starts the level through the root scene.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Session;
using Soulcraft.Campaign;
using Soulcraft.UI.Scenes.Tiles;

using Panel = Delta.UserInterface.Controls.Panel;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class SessionHostTile : BaseTile
{
	#region properties

	/// <summary>
	/// Indicates if this instance starts an online or lan session
	/// </summary>
	public bool IsOnlineSession
	{
		get => isOnlineSession;
		set
		{
			isOnlineSession = value;
			Refresh();
		}
	}

	#endregion properties

	#region members

	private bool isOnlineSession;
	private Panel modeImagePanel;
	private Label modeDescription;

	#endregion members

	#region constructors

	public SessionHostTile() : this(false) { }

	public SessionHostTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "CoopTile";
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		modeImagePanel = GetChild<Panel>("TopPicture");
		modeDescription = GetChild<Label>("GamemodeLabel");

		// Hides three children of the shared layout that this tile leaves unused. GetChild results
		// are used without a null check, so the layout must contain them.
		GetChild<Panel>("GamemodePicture").Visible = false;
		GetChild<Panel>("PlayerPicture").Visible = false;
		GetChild<Label>("BottomLabel").Visible = false;
	}

	#endregion engine

	#region logic

	public override void Refresh()
	{
		base.Refresh();

		if (isOnlineSession)
		{
			modeDescription.Text = Localization.Get("tilecontent_multiplayer_lan");
			modeImagePanel.DefaultMaterial.Name = "GuardianSpiritsTwoDevices";
			Title = Localization.Get("tilehead_multiplayer_devices2");
		}
		else
		{
			modeDescription.Text = Localization.Get("tilecontent_multiplayer_local");
			modeImagePanel.DefaultMaterial.Name = "GuardianSpiritsOneDevice";
			Title = Localization.Get("tilehead_multiplayer_devices1");
		}
	}

	public void StartSession(MetaLevel level, CampaignLevel campaignLevel)
	{
		if (!IsOnlineSession)
		{
			Log.Info("Starting local coop game now!");
			Delta.InputSystem.Input.MergeGamePadInput = false;

			// Start local session again to have player1 and player2 set up correctly.
			// This is only important in local coop mode.
			MultiplayerSystem.StartMultiplayerSession(MultiplayerMode.LocalCoop, null);
			MultiplayerSystem.StartMultiplayerSession(MultiplayerMode.LocalCoop, null);
		}
		else
		{
			Log.Info("Starting a game as host now!");
			// Fallback session name, used when no player is set.
			string name = "Unknown Game";

			if (player != null)
			{
				name = player.Name;
			}

			GameData sessionData = new GameData(VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion),
					new byte[] { 1, 2, 3, 4 }, name, level, campaignLevel);

			MultiplayerSystem.StartMultiplayerSession(MultiplayerMode.Host, sessionData);
		}

		if (campaignLevel !=null)
		{
			// Looks the level up from the location derived from the campaign's progress identifier
			// and from its game mode. It then overwrites the type, difficulty and difficulty level
			// on that metadata object to match the campaign.
			level = MetaLevelData.Get(MetaLevelData.GetLocationId(campaignLevel.LocationProgressDataIdentifier), campaignLevel.GameMode);
			level.LevelType = LevelType.Campaign;
			level.Difficulty = campaignLevel.MetaLevel.Difficulty;
			level.DifficultyLevel = campaignLevel.BaseEnemyLevel;
		}

		// When campaignLevel is null this starts the level passed in, unchanged.
		Program.RootScene.TryStartLevel(level, campaignLevel, true);
	}

	#endregion logic

	#endregion methods
}
