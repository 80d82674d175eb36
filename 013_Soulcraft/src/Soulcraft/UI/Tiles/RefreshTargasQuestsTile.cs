/*
 * Shows a tile that announces when quests refresh, in a custom-quest variant or a default variant
 * chosen by IsCustomQuestTile. Refresh picks the portrait material and title for the variant.
 * UpdateControl rewrites the timer text on every update from the root scene's next reset time.
 * IsOnline is read once at construction, so the custom variant keeps the text that matched
 * connectivity at that moment unless IsOnline is assigned again.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Helpers;
using Soulcraft.UI.Scenes.Tiles;

using Panel = Delta.UserInterface.Controls.Panel;

namespace Soulcraft.UI.Tiles;

[UICache]
internal class RefreshTargasQuestsTile : BaseTile
{
	#region properties

	public bool IsCustomQuestTile { get; set; }

	public bool IsOnline { get; set; }

	#endregion properties

	#region members

	private Label timerLabel;
	private Panel targasPicture;

	#endregion members

	#region constructors

	public RefreshTargasQuestsTile() : this(false) { }

	public RefreshTargasQuestsTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "HeartTile";
		IsCustomQuestTile    = false;
		IsOnline                 = NetworkHelper.IsOnline();
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		timerLabel = GetChild<Label>("Time");
		targasPicture = GetChild<Panel>("HeartPicture");

		if (targasPicture != null)
		{
			// Shrinks the portrait by a quarter of its current scale before switching it to
			// stretch alignment.
			targasPicture.Scale *= 0.75f;

			targasPicture.HorizontalAlignment = HorizontalAlignmentType.Strech;
			targasPicture.VerticalAlignment   = VerticalAlignmentType.Strech;
		}
	}

	#endregion engine

	#region logic

	public override void Refresh()
	{
		base.Refresh();

		if (IsCustomQuestTile)
		{
			targasPicture.DefaultMaterial.Name = "StoryFaceSariel";
			Title = Localization.Get("popuphead_play_custom");
		}
		else
		{
			targasPicture.DefaultMaterial.Name = "StoryFaceTargas";
			Title = Localization.Get("button_targas");
		}
	}

	protected override void UpdateControl()
	{
		base.UpdateControl();

		// Only the custom variant depends on IsOnline. When offline it shows a daily login message
		// instead of the countdown.
		if (IsCustomQuestTile)
		{
			if (IsOnline)
			{
				timerLabel.Text = Localization.Get("tilecontent_refresh_announce") + "\\n" + rootScene.GetNextResetTimeDisplayValue();
			}
			else
			{
				timerLabel.Text = Localization.Get("tilecontent_gold_daily_login");
			}
		}
		else
		{
			timerLabel.Text = Localization.Get("tilecontent_refresh_announce") + "\\n" + rootScene.GetNextResetTimeDisplayValue();
		}
	}

	#endregion logic

	#endregion methods
}
