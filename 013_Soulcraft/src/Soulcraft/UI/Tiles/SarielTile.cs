/*
 * Shows a character portrait whose picture material follows a three-value mood state. Setting
 * State stores the value and calls Refresh at once, so AssignReferences must already have found
 * the picture panel. The constructor writes the field directly, so the Normal default takes effect
 * without a refresh.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.UI.Scenes.Tiles;

using Panel = Delta.UserInterface.Controls.Panel;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class SarielTile : BaseTile
{
	#region properties

	public SarielTileState State
	{
		get => state;
		set
		{
			state = value;
			Refresh();
		}
	}

	#endregion properties

	#region members

	private SarielTileState state;
	private Panel sarielsPicturePanel;

	#endregion members

	#region constructors

	public SarielTile() : this(false) { }

	public SarielTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "SarielTile";
		state = SarielTileState.Normal;
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		sarielsPicturePanel = GetChild<Panel>("SarielPicture");
	}

	#endregion engine

	#region logic

	public override void Refresh()
	{
		base.Refresh();

		// Each state maps to one picture name. A value outside the three cases leaves the previous
		// material in place.
		switch (State)
		{
			case SarielTileState.Normal:
				{
					sarielsPicturePanel.DefaultMaterial.Name = "SarielBig";
					break;
				}

			case SarielTileState.Happy:
				{
					sarielsPicturePanel.DefaultMaterial.Name = "SarielBigHappy";
					break;
				}

			case SarielTileState.Sad:
				{
					sarielsPicturePanel.DefaultMaterial.Name = "SarielBigSad";
					break;
				}
		}
	}

	#endregion logic

	#endregion methods
}
