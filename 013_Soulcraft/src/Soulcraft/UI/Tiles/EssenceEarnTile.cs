/*
 * Shows how much of each of five essences was earned, plus their total, in a green tile. Setting
 * EarnedEssences copies the five secure values into plain long fields. Refresh later writes those
 * numbers into the labels and colours each one. Until EarnedEssences is set, every amount and the
 * total read 0.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Controls;

namespace Soulcraft.UI.Tiles;

[HideFromEditor, UICache]
public class EssenceEarnTile : BaseTile
{
	/// <summary>
	/// Kept as given; Refresh reads the five long fields below, not this array.
	/// </summary>
	private SecureLong[] earnedEssences;

	private Panel essenceLightPanel;
	private Panel essenceFirePanel;
	private Panel essenceEarthPanel;
	private Panel essenceWaterPanel;
	private Panel essenceAirPanel;

	private Label essenceLightAmountLabel;
	private Label essenceFireAmountLabel;
	private Label essenceEarthAmountLabel;
	private Label essenceWaterAmountLabel;
	private Label essenceAirAmountLabel;

	private long essenceLightAmount;
	private long essenceFireAmount;
	private long essenceEarthAmount;
	private long essenceWaterAmount;
	private long essenceAirAmount;

	private Label essenceAmountSum;

	public SecureLong[] EarnedEssences
	{
		get => earnedEssences;

		// Indices 0 to 4 are light, fire, earth, water and air in that order, so the array needs
		// at least five entries. A shorter array throws here, and a null one fails on the first
		// read. Later changes inside the array are not seen until the property is set again.
		set
		{
			earnedEssences = value;

			essenceLightAmount = (long)earnedEssences[0];
			essenceFireAmount = (long)earnedEssences[1];
			essenceEarthAmount = (long)earnedEssences[2];
			essenceWaterAmount = (long)earnedEssences[3];
			essenceAirAmount = (long)earnedEssences[4];
		}
	}

	public EssenceEarnTile() : this(false){ }

	public EssenceEarnTile(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "RunesCollectedTile";
	}

	public override void AssignReferences()
	{
		base.AssignReferences();

		// Each icon panel gets its essence material further down; the label fetched alongside it
		// is the one Refresh fills with that essence's amount.
		essenceLightPanel = this.GetChild<Panel>("LightIcon");
		essenceLightAmountLabel = this.GetChild<Label>("LightLabel");

		essenceFirePanel = this.GetChild<Panel>("EarthIcon");
		essenceFireAmountLabel = this.GetChild<Label>("EarthLabel");

		essenceEarthPanel = this.GetChild<Panel>("FireIcon");
		essenceEarthAmountLabel = this.GetChild<Label>("FireLabel");

		essenceWaterPanel = this.GetChild<Panel>("AirIcon");
		essenceWaterAmountLabel = this.GetChild<Label>("AirLabel");

		essenceAirPanel = this.GetChild<Panel>("WaterIcon");
		essenceAirAmountLabel = this.GetChild<Label>("WaterLabel");

		essenceAmountSum = this.GetChild<Label>("ForgeLabel");

		// Missing icon panels are skipped here, but the labels get no check and are used unguarded
		// in Refresh.
		if (essenceLightPanel != null)
		{
			essenceLightPanel.DefaultMaterial.Name = "EssenceLight";
		}

		if (essenceFirePanel != null)
		{
			essenceFirePanel.DefaultMaterial.Name = "EssenceFire";
		}

		if (essenceEarthPanel != null)
		{
			essenceEarthPanel.DefaultMaterial.Name = "EssenceEarth";
		}

		if (essenceWaterPanel != null)
		{
			essenceWaterPanel.DefaultMaterial.Name = "EssenceWater";
		}

		if (essenceAirPanel != null)
		{
			essenceAirPanel.DefaultMaterial.Name = "EssenceAir";
		}
	}

	public override void Refresh()
	{
		base.Refresh();

		// Title and tint are applied again on every refresh.
		Title = Localization.Get("tilehead_essence_result");

		DefaultMaterial.BlendColor = TileColor_DarkGreen;

		// The total is the plain sum of the five cached amounts; for example, 3, 0, 2, 0 and 1
		// give 6.
		var totalEssencesEarned = essenceLightAmount + essenceFireAmount + essenceEarthAmount + essenceWaterAmount + essenceAirAmount;

		// Each label reads "X " plus its count and turns green only for positive counts, so 0 or
		// any negative value is grey. With the example, light shows "X 3" in green and fire shows
		// "X 0" in grey.
		essenceLightAmountLabel.Text = "X " + essenceLightAmount;
		essenceLightAmountLabel.FontColor = essenceLightAmount > 0 ? Color.Green : Color.Grey;

		essenceFireAmountLabel.Text = "X " + essenceFireAmount;
		essenceFireAmountLabel.FontColor = essenceFireAmount > 0 ? Color.Green : Color.Grey;

		essenceEarthAmountLabel.Text = "X " + essenceEarthAmount;
		essenceEarthAmountLabel.FontColor = essenceEarthAmount > 0 ? Color.Green : Color.Grey;

		essenceWaterAmountLabel.Text = "X " + essenceWaterAmount;
		essenceWaterAmountLabel.FontColor = essenceWaterAmount > 0 ? Color.Green : Color.Grey;

		essenceAirAmountLabel.Text = "X " + essenceAirAmount;
		essenceAirAmountLabel.FontColor = essenceAirAmount > 0 ? Color.Green : Color.Grey;

		// The total is written as the bare number, without the "X " prefix.
		essenceAmountSum.Text = totalEssencesEarned.ToString();
	}
}
