/*
 * Shows the player's level, health, energy and experience as one HUD block made of child progress
 * bars and a label on a HeroBlock background. The constructor builds those children only when the
 * view is not constructed from content. In local coop it puts a second energy bar beside the first
 * and halves the width of both. UpdateControl copies the player's current values into the bars on
 * each update and lets an active buff take over the health bar. Tick runs the pulsing
 * not-enough-energy overlay started by TriggerNotEnoughManaWarning and, once, measures the energy
 * cost of skill slot 1. Draw then paints that overlay and the cost markers over the energy bar.
 */
using System;
using Delta.UserInterface.Base;
using Delta.UserInterface.Materials;
using Soulcraft.Helpers;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Player;
using Delta.Utilities.Helpers;
using BralaVan;
using Soulcraft.Multiplayer;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// The constructor clears the hovered, pressed and disabled materials, so the view keeps the
	/// HeroBlock background whatever its button state.
	/// </summary>
	[HideFromEditor]
	public class PlayerStatusView : BaseButton
	{
		/// <summary>
		/// Decides whether UpdateControl writes "current/max" text into the bars or blanks it.
		/// </summary>
		private bool showValues = false;
		private SoulcraftLabel characterLevelLabel = null;
		private ProgressBar hitPointsBar = null;
		private ProgressBar energyPointsBar = null;
		private ProgressBar secondaryEnergyPointsBar = null;
		private ProgressBar experienceBar = null;
		private Material warningMaterial = null;
		/// <summary>
		/// Seconds left in the energy warning: set to 2 by TriggerNotEnoughManaWarning and counted
		/// down by Tick only while the player still lacks energyNeeded.
		/// </summary>
		private float warningTime = 0f;
		private float pulse;
		private float warningIntensity = 0f;
		private bool drawEnergyWarning = false;
		private float energyNeeded = 0f;
		private BasePlayer player = null;
		/// <summary>
		/// Kept in fields because a health-override buff swaps the bar colors, and UpdateControl
		/// puts these back once no override is active.
		/// </summary>
		private Color hitPointsProgressColor;
		private Color hitPointsNegativeProgressColor;
		private Color hitPointsPositiveProgressColor;
		private Material magicCostBarMaterial = null;
		/// <summary>
		/// Width, in draw units, of one cast's energy cost on the energy bar; magicCostDrawArea is
		/// a 0.005-wide slice that Draw moves along the bar in these steps.
		/// </summary>
		private float magicCostBarStepX = 0f;
		private Rectangle magicCostDrawArea;
		private bool isMagicCostBarInitialized = false;

		/// <summary>
		/// Specifies whether the values (---/---) will be drawn.
		/// The values markup will not change this setting.
		/// </summary>
		public bool ShowValues
		{
			get
			{
				return showValues;
			}
			set
			{
				if (showValues != value)
				{
					showValues = value;
					dirtyFlag = true; // Show/Hide values change the label sizes
				}
			}
		}

		/// <summary>
		/// Reads the player directly, while EnergyPercentage and ExperiencePercentage return the
		/// bars' last Progress. Those two lag until the next UpdateControl and return 0 when the
		/// bars were not built here.
		/// </summary>
		public float HealthPercentage
		{
			get
			{
				return player.Health / player.MaxHealth;
			}
		}

		public float EnergyPercentage
		{
			get
			{
				if (energyPointsBar != null)
					return energyPointsBar.Progress;
				else
					return 0f;
			}
			
		}

		public float ExperiencePercentage
		{
			get
			{
				if (experienceBar != null)
					return experienceBar.Progress;
				else 
					return 0f;
			}
		}

		public PlayerStatusView(BasePlayer setPlayer) : this(setPlayer, false)
		{}

		/// <summary>
		/// When constructFromContent is true, the base handles the layout and none of the child
		/// fields are assigned here.
		/// </summary>
		public PlayerStatusView(BasePlayer setPlayer, bool constructFromContent) : base(constructFromContent)
		{
			player = setPlayer;

			DefaultMaterial = new Material("HeroBlock");
			HoveredMaterial = null;
			DisabledMaterial = null;
			PressedMaterial = null;

			if (!constructFromContent)
			{
				characterLevelLabel = new SoulcraftLabel()
				{
					Identifier = "CharacterLevelLabel",
					HandleInput = false,
					Dynamic = true,
					Margin = new Margin(0.06317125f, 0.05682877f, 0f, 0f),
					Size = new Size(0.025f, 0.025f),
					Text = "",
					FontColor = Color.FromIntRGB(254, 0, 254),
					DefaultMaterial = null,
					ActiveMaterial = null,
					DisabledMaterial = null
				};
				Add(characterLevelLabel);

				// Health bar colors: the normal fill, the NegativeProgressColor and the
				// PositiveProgressColor.
				hitPointsProgressColor = Color.FromIntRGB(255, 34, 34);
				hitPointsPositiveProgressColor = Color.FromIntRGB(0, 135, 10);
				hitPointsNegativeProgressColor = Color.White;
				hitPointsBar = new ProgressBar()
				{
					Identifier = "HitPointsBar",
					HandleInput = false,
					Dynamic = true,
					Margin = new Margin(0.08105469f, 0.015136719f, 0f, 0f),
					Size = new Size(0.14648438f, 0.01953125f),
					ProgressColor = hitPointsProgressColor,
					NegativeProgressColor = hitPointsNegativeProgressColor,
					PositiveProgressColor = hitPointsPositiveProgressColor,
					Progress = 0f,
					EnableNegativeProgress = true,
					EnablePositiveProgress = true,
				};
				hitPointsBar.TextLabel.Text = "";
				hitPointsBar.TextLabel.FontColor = Color.White;
				hitPointsBar.TextLabel.FontSize = 16;
				Add(hitPointsBar);

				float barWidth = 0.14648438f; //wide enough to display 10 chars at standard resolution (first time launch overlays)
				if (MultiplayerSystem.Instance.Mode == MultiplayerMode.LocalCoop)
					barWidth /= 2f; // when two bars next to each other, width needs to be divided so it fits on the screen

				energyPointsBar = new ProgressBar()
				{
					Identifier = "ManaBar",
					HandleInput = false,
					Dynamic = true,
					Margin = new Margin(0.08105469f, 0.03857422f, 0f, 0f),
					Size = new Size(barWidth, 0.013671875f),
					ProgressColor = Color.FromIntRGB(70, 135, 255),
					NegativeProgressColor = Color.White,
					Progress = 0f,
					EnableNegativeProgress = true,
				};
				// Plain white overlay; Tick sets only its alpha, so the pulse fades the whole
				// rectangle.
				warningMaterial = new Material(Color.White);
				warningTime = 0f;
				energyPointsBar.TextLabel.Text = "";
				energyPointsBar.TextLabel.FontColor = Color.White;
				energyPointsBar.TextLabel.FontSize = 16;
				Add(energyPointsBar);

				// second energy bar, only created in local coop
				if (MultiplayerSystem.Instance.Mode == MultiplayerMode.LocalCoop)
				{
					// Starts at the primary bar's left margin plus barWidth, so the two halved
					// bars sit side by side. UpdateControl fills it with the guardian spirit's
					// energy.
					secondaryEnergyPointsBar = new ProgressBar()
					{
						Identifier = "SecondaryManaBar",
						HandleInput = false,
						Dynamic = true,
						Margin = new Margin(0.08105469f + barWidth, 0.03857422f, 0f, 0f),
						Size = new Size(barWidth, 0.013671875f),
						ProgressColor = Color.FromIntRGB(255, 120, 0),
						NegativeProgressColor = Color.White,
						Progress = 0f,
						EnableNegativeProgress = true,
					};
					secondaryEnergyPointsBar.TextLabel.Text = "";
					secondaryEnergyPointsBar.TextLabel.FontColor = Color.White;
					secondaryEnergyPointsBar.TextLabel.FontSize = 16;
					Add(secondaryEnergyPointsBar);
				}

				// Unlike the health and energy bars, this bar leaves negative and positive
				// progress unenabled.
				experienceBar = new ProgressBar()
				{
					Identifier = "ExperienceBar",
					HandleInput = false,
					Dynamic = true,
					Margin = new Margin(0.09375f, 0.056640625f, 0f, 0f),
					Size = new Size(0.125f, 0.009277344f),
					ProgressColor = Color.FromIntRGB(190, 0, 190),
					NegativeProgressColor = Color.Black,
					Progress = 0f
				};
				experienceBar.TextLabel.Text = "";
				experienceBar.TextLabel.FontColor = Color.White;
				experienceBar.TextLabel.FontSize = 14;
				Add(experienceBar);

				// The cost markers are measured later in Tick, because skill slot 1 may not be
				// filled yet.
				isMagicCostBarInitialized = false;
			}
		}

		/// <summary>
		/// The cost is stored on every call, but the 2-second timer restarts only after it has run
		/// out. Repeated triggers during a warning therefore do not lengthen it.
		/// </summary>
		public void TriggerNotEnoughManaWarning(float energyCost)
		{
			energyNeeded = energyCost;
			if (warningTime <= 0f)
				warningTime = 2f;
		}

		protected override void Tick()
		{
			base.Tick();

			// The overlay shows only while time remains and the player still lacks the stored
			// cost. As soon as energy is enough, it hides and the countdown pauses.
			if (warningTime > 0f && player.Energy < energyNeeded)
			{
				// Sine plus 1 lies in 0..2, and Min caps it at 1. The alpha stays full for half of
				// each wave and dips toward 0 in the other half; for example, a sine of -0.5 gives
				// alpha 0.5.
				pulse = MathHelper.Sin(warningTime * 1440f) + 1f;
				warningIntensity = MathHelper.Min(1f, pulse);
				warningMaterial.BlendColor = new Color(0.8f, 0.8f, 0.8f, warningIntensity);
				drawEnergyWarning = true;
				warningTime -= Time.Delta;
			}
			else
			{
				drawEnergyWarning = false;
			}

			if (!isMagicCostBarInitialized)
			{
				magicCostBarMaterial = new Material("StretchSeparator");
				if (player.SkillSystem.Skills[1] != null) // else when loading from .ui we will continue trying
				{
					float energyCost = player.SkillSystem.Skills[1].EnergyCost;
					// Example: a cost of 20 with MaxEnergy 100 gives 0.2, and with a bar width of
					// 0.14648 each step is about 0.0293.
					float percentage = energyCost / player.MaxEnergy;
					magicCostBarStepX = percentage * energyPointsBar.DrawArea.Width;

					// Copies the bar's top and height, then narrows the width to a thin marker.
					magicCostDrawArea = energyPointsBar.DrawArea;
					magicCostDrawArea.Width = 0.005f;
					isMagicCostBarInitialized = true;
				}
				
			}
			
		}

		public override void Draw()
		{
			base.Draw();

			if (drawEnergyWarning)
			{
				// Drawn after base.Draw, so the overlay covers the energy bar.
				warningMaterial.Draw(energyPointsBar.DrawArea, energyPointsBar.DrawArea);
			}
			// The step check keeps the loop below from running without advancing when the skill
			// costs no energy.
			if (isMagicCostBarInitialized && magicCostBarStepX > 0f)
			{
				float energyWidth = (player.Energy / player.MaxEnergy) * energyPointsBar.DrawArea.Width;
				// Each frame restarts at one cost step from the bar's left edge. This first marker
				// shows where one cast's cost ends.
				magicCostDrawArea.Left = energyPointsBar.DrawArea.Left + magicCostBarStepX
					- magicCostDrawArea.Width / 2; // subtract half of measure width so that it seems more natural

				// Markers continue up to one step past the current energy and stop at the bar's
				// right edge. Example: energy 50/100, width 0.1465, step 0.0293: the limit is
				// 0.0732+0.0293=0.1025, so markers at 0.0268, 0.0561 and 0.0854 are drawn and
				// 0.1147 stops the loop.
				while (magicCostDrawArea.Left < energyPointsBar.DrawArea.Left + energyWidth + magicCostBarStepX && magicCostDrawArea.Left < energyPointsBar.DrawArea.Left + energyPointsBar.DrawArea.Width)
				{
					magicCostBarMaterial.Draw(magicCostDrawArea, magicCostDrawArea);
					magicCostDrawArea.Left += magicCostBarStepX;
				}
			}
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();

			// Experience at which the current level begins. The bar and its text measure progress
			// from here to ExperienceOfNextLevel; for example, 1200 between 1000 and 1500 gives
			// 0.4.
			long currentLevelExperience = UnitHelper.GetExperienceFromLevel(player.Level);

			characterLevelLabel.Text = player.Level.ToString();

			bool overriden = false;
			// Each buff with a positive override rewrites the bar, so the last such buff in
			// ActiveBuffs decides the display. The override also turns positive progress off.
			foreach (Soulcraft.AttributeModifiers.AttributeModifier buff in player.ActiveBuffs)
			{
				float overrideValue = buff.GetHealthOverride();
				if (overrideValue > 0f)
				{
					overriden = true;
					hitPointsBar.BackgroundColor = hitPointsProgressColor;
					hitPointsBar.ProgressColor = buff.GetHealthColorOverride();
					hitPointsBar.NegativeProgressColor = buff.GetHealthReductionColorOverride();
					hitPointsBar.Progress = overrideValue / buff.GetMaxHealthOverride();
					hitPointsBar.EnablePositiveProgress = false;
				}
			}
			if (!overriden)
			{
				hitPointsBar.BackgroundColor = Color.Unused;
				hitPointsBar.ProgressColor = hitPointsProgressColor;
				hitPointsBar.NegativeProgressColor = hitPointsNegativeProgressColor;
				hitPointsBar.Progress = player.Health / player.MaxHealth;
				// On the first update after an override ends, the bar is reset before positive
				// progress is turned back on.
				if (!hitPointsBar.EnablePositiveProgress)
				{
					hitPointsBar.Reset();
					hitPointsBar.EnablePositiveProgress = true;
				}
			}
			// In client mode the main energy bar shows the guardian spirit's energy in place of
			// the player's.
			energyPointsBar.Progress = MultiplayerSystem.Instance.Mode == MultiplayerMode.Client ? player.GuardianSpirit.Energy / player.MaxEnergy : player.Energy / player.MaxEnergy;

			// The secondary bar exists only in LocalCoop, the same test the constructor uses to
			// create it.
			if (MultiplayerSystem.Instance.Mode == MultiplayerMode.LocalCoop)
				secondaryEnergyPointsBar.Progress = player.GuardianSpirit.Energy / player.MaxEnergy;

			// The subtraction is done in long and the division in double; only the final ratio
			// becomes a float.
			experienceBar.Progress = (float)(((long)player.Experience - currentLevelExperience) /
				(double)((long)player.ExperienceOfNextLevel - currentLevelExperience));

			if (ShowValues)
			{
				// The secondary energy bar never gets value text; only these three bars do.
				hitPointsBar.TextLabel.Text = ValueHelper.GetValue((long)player.Health, 2) + "/" + ValueHelper.GetValue((long)player.MaxHealth, 2);
				energyPointsBar.TextLabel.Text = ValueHelper.GetValue((long)player.Energy, 2) + "/" + ValueHelper.GetValue((long)player.MaxEnergy, 2);
				experienceBar.TextLabel.Text = ValueHelper.GetValue((long)player.Experience - currentLevelExperience, 2) + "/" + ValueHelper.GetValue((long)player.ExperienceOfNextLevel - currentLevelExperience, 2);
			}
			else
			{
				hitPointsBar.TextLabel.Text = "";
				energyPointsBar.TextLabel.Text = "";
				experienceBar.TextLabel.Text = "";
			}
		}

		/// <summary>
		/// Set the color of the little energy bar to color.
		/// </summary>
		public void SwitchEnergyBarColor(Color color)
		{
			// The bar is null when the view was constructed from content, so the call does nothing
			// then.
			if (energyPointsBar != null)
			{
				energyPointsBar.ProgressColor = color;
			}
		}
	}
}
