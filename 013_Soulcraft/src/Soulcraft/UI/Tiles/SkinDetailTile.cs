/*
 * Reuses a news tile layout to show a skin's description with an optional fixed line beneath it.
 * Description and showBottomLabel pass through to the two looked-up labels. When a label is
 * missing they fall back to an empty string or to true. The line's localized text is set in
 * AssignReferences and set again whenever the language changes.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class SkinDetailTile : BaseTile
{
	#region properties

	public string Description
	{
		get => descriptionLabel == null ? "" : descriptionLabel.Text;
		set
		{
			if (descriptionLabel != null)
			{
				descriptionLabel.Text = value;
			}
		}
	}

	/// <summary>
	/// Whether the "on equip" line under the description is shown.
	/// </summary>
	public bool showBottomLabel
	{
		// Reports visible when the label is missing, matching a layout that cannot hide it.
		get => baselineLabel == null || baselineLabel.Visible;
		set
		{
			if (baselineLabel != null)
			{
				baselineLabel.Visible = value;
			}
		}
	}

	#endregion properties

	#region private members
	
	private Label descriptionLabel,
								 baselineLabel;

	#endregion private members

	#region constructors

	public SkinDetailTile() : this(false) { }

	public SkinDetailTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "NewsTile";
		Description = "";
	}

	#endregion constructors

	#region methods

	#region engine

	public override void AssignReferences()
	{
		base.AssignReferences();

		descriptionLabel = GetChild<Label>("News");

		baselineLabel = GetChild<Label>("Date");
		if (baselineLabel != null)
		{
			baselineLabel.Text = Localization.Get("tilestate_onequip");
			baselineLabel.FontColor = Color.White;
		}
	}

	public override void UpdateLanguage()
	{
		base.UpdateLanguage();

		if (baselineLabel != null)
		{
			// Re-reads the localized text so the line follows a language switch. The white color
			// set in AssignReferences is kept.
			baselineLabel.Text = Localization.Get("tilestate_onequip");
		}
	}

	#endregion engine

	#endregion methods
}
