/*
 * Draws the crit combo panel for one player's combo system. The panel's material switches between
 * normal, missed and rage states, and it can also show a hit-count number, a blinking cross after
 * a missed combo with no hits, and a rage countdown. Update decides visibility each frame from the
 * combo state and passes each rise in hit count to the digit manager. Tick picks the material and
 * scale, and on its first run places the digits, timer text and cross as offsets from the panel's
 * DrawArea. DrawControl renders those extras on top of the base panel.
 */
namespace Soulcraft.UI.InGame;

[Delta.UserInterface.Base.HideFromEditor]
internal class CritComboSystemView : Delta.UserInterface.Controls.Panel
{
	private const string ComboMaterialName = "Combo";

	private const string MissedComboMaterialName = "ComboEnd";

	private const string RageMaterialName = "ComboRage";

	private const string MissedCrossMaterialName = "ComboEndX";

	private Soulcraft.Entities.Units.Player.BasePlayer player;

	private Delta.UserInterface.Materials.Material missedCrossMaterial;

	private Delta.Utilities.Datatypes.Rectangle missedCrossMaterialRectangle;

	/// <summary>
	/// Set only in the missed-combo branch of Tick, where it follows the sign of a sine of the
	/// clock, so the cross blinks.
	/// </summary>
	private bool isMissedCrossVisible;

	private Soulcraft.Entities.Units.UICritComboTextManager comboCountDigitsSystem;

	private Delta.Utilities.Datatypes.Color comboCountDigitColor;

	private Soulcraft.Engine.ScaleFont rageTimerFont;

	private Delta.Utilities.Datatypes.Point rageTimerFontPosition;

	public bool ForceHide { get; set; }

	private bool isInitialized;

	/// <summary>
	/// Hit count seen by the previous Update; only a rise above it adds a new digit entry.
	/// </summary>
	private int lastComboCount;

	private Delta.UserInterface.Materials.Material? comboMainBarMaterial;

	private Delta.UserInterface.Materials.Material? comboSuccessAreaMaterial;

	private Delta.UserInterface.Materials.Material? comboCurrentTimeBarMaterial;

	private bool showComboTimerBar;

	private Delta.Utilities.Datatypes.Rectangle comboMaterialRectangle;

	public CritComboSystemView(Soulcraft.Entities.Units.Player.BasePlayer setPlayer)
		: this(setPlayer, constructFromContent: false)
	{
	}

	public CritComboSystemView(Soulcraft.Entities.Units.Player.BasePlayer setPlayer, bool constructFromContent)
		: base(constructFromContent)
	{
		player = setPlayer;
		showComboTimerBar = false;
		isMissedCrossVisible = false;
		base.Visible = false;
		isInitialized = false;
		lastComboCount = 0;
		ForceHide = false;
		// Gives the field a value before the first Tick replaces it with a manager positioned from
		// DrawArea.
		comboCountDigitsSystem = new Soulcraft.Entities.Units.UICritComboTextManager();
		comboCountDigitColor = new Delta.Utilities.Datatypes.Color(0.53f, 0.14f, 0.79f, 0.5f);
		rageTimerFont = Soulcraft.Engine.ScaleFont.GetScaleFont(Delta.Rendering.Enums.RenderLayer.Dynamic);
		missedCrossMaterial = new Delta.UserInterface.Materials.Material("ComboEndX");
		base.DefaultMaterial = new Delta.UserInterface.Materials.Material("Combo");
		comboMainBarMaterial = new Delta.UserInterface.Materials.Material(Delta.Utilities.Datatypes.Color.Red);
		comboSuccessAreaMaterial = new Delta.UserInterface.Materials.Material(Delta.Utilities.Datatypes.Color.Green);
		comboCurrentTimeBarMaterial = new Delta.UserInterface.Materials.Material(Delta.Utilities.Datatypes.Color.Blue);
		comboMaterialRectangle = new Delta.Utilities.Datatypes.Rectangle(0.08f, 0.32f, 0.17f, 0.052f);
	}

	protected override void Tick()
	{
		base.Tick();
		// Hides the panel when there is neither an active nor a missed combo, though the next
		// Update rebuilds visibility from the combo state on its own.
		if (!player.ComboSystem.IsComboActive && !player.ComboSystem.IsComboMissed)
		{
			base.Visible = false;
		}
		// Positions are computed once, on the first Tick, as offsets from DrawArea's X and Y
		// (digits at X+0.143, Y+0.025). Moving the panel afterwards does not move them.
		if (!isInitialized)
		{
			isInitialized = true;
			float x = base.DrawArea.X;
			float y = base.DrawArea.Y;
			comboCountDigitsSystem = new Soulcraft.Entities.Units.UICritComboTextManager(Delta.Utilities.Datatypes.Point.Half, new Delta.Utilities.Datatypes.Point(x + 0.143f, y + 0.025f), 0.35f);
			rageTimerFontPosition = new Delta.Utilities.Datatypes.Point(x + 0.13f, y + 0.025f);
			missedCrossMaterialRectangle = new Delta.Utilities.Datatypes.Rectangle(x + 0.125f, y + 0.007f, 0.036f, 0.036f);
		}
		if (player.ComboSystem.RageMode > 0)
		{
			base.DefaultMaterial.Name = "ComboRage";
			// Adds to Scale rather than setting it, so the wobble accumulates across ticks while
			// rage lasts; the other branches reset Scale to 1.
			Scale += Delta.Utilities.Helpers.MathHelper.Sin(BralaVan.Time.Milliseconds) * 0.005f;
		}
		else if (player.ComboSystem.IsComboMissed)
		{
			base.DefaultMaterial.Name = "ComboEnd";
			Scale = 1f;
			float blink = Delta.Utilities.Helpers.MathHelper.Sin(BralaVan.Time.Milliseconds);
			// The cross shows only while the sine is positive and the failed combo has no hits.
			isMissedCrossVisible = blink > 0f && player.ComboSystem.ComboHitCount == 0;
		}
		else
		{
			base.DefaultMaterial.Name = "Combo";
			Scale = 1f;
		}
	}

	protected override void DrawControl()
	{
		base.DrawControl();
		if (player.ComboSystem.RageMode > 0)
		{
			// Rage mode shows only the rounded rage timer and suppresses the digits and the cross.
			rageTimerFont.Write(rageTimerFontPosition, Delta.Utilities.Helpers.MathHelper.Round(player.ComboSystem.critHitRageTimer).ToString(), Delta.Utilities.Datatypes.Color.Red, Delta.Rendering.Basics.Fonts.TextAlignmentType.Center, 0.35f);
		}
		else
		{
			if (player.ComboSystem.IsComboActive && player.ComboSystem.ComboHitCount > 0)
			{
				comboCountDigitsSystem.Render();
			}
			if (player.ComboSystem.IsComboMissed && isMissedCrossVisible)
			{
				missedCrossMaterial.Draw(missedCrossMaterialRectangle, missedCrossMaterialRectangle);
			}
		}
	}

	public override void Update()
	{
		base.Update();
		// Visibility is rebuilt from false every Update in priority order: rage, then missed, then
		// an active combo with hits. ForceHide overrides all three.
		base.Visible = false;
		if (player.ComboSystem.RageMode > 0)
		{
			base.Visible = true;
		}
		else if (player.ComboSystem.IsComboMissed)
		{
			base.Visible = true;
			comboCountDigitsSystem.Clear();
		}
		else if (player.ComboSystem.IsComboActive && player.ComboSystem.ComboHitCount > 0)
		{
			base.Visible = true;
			// While the time to the next combo is strictly between 0 and 5, the panel blinks with
			// the sign of the sine.
			if (player.ComboSystem.nextComboTimer > 0f && player.ComboSystem.nextComboTimer < 5f)
			{
				float blink = Delta.Utilities.Helpers.MathHelper.Sin(BralaVan.Time.Milliseconds);
				base.Visible = blink > 0f;
			}
		}
		if (ForceHide)
		{
			base.Visible = false;
		}
		// A drop or reset in hit count adds nothing and only lowers the stored baseline.
		if (player.ComboSystem.ComboHitCount > lastComboCount)
		{
			comboCountDigitsSystem.AddStatus(player.ComboSystem.ComboHitCount.ToString(), comboCountDigitColor, 7f, 9f);
		}
		lastComboCount = player.ComboSystem.ComboHitCount;
	}
}
