/*
 * Builds a stats popup that lists a player's combined values as rows of a text label plus a
 * right-aligned value. SetPlayer clears the inner panel, fills a fresh BuffProperties accumulator
 * from the player's level and the buffs of every non-null item, then emits rows through
 * AddDescription and group dividers through AddSeparator. Both helpers share the `lines` counter,
 * which sets each new element's vertical position, so it is reset before a rebuild and advanced
 * after every row. Clicking the close button hides the widget and forwards the command to
 * CloseClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using Soulcraft.AttributeModifiers;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.I18n;
using Soulcraft.Scenes;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Label = Soulcraft.UI.Labels.Label;

namespace Soulcraft.UI.Widgets
{
	public class CharacterDetailWidget : BaseWidget
	{
		/// <summary>
		/// One size serves both the row labels and helperFont, so the widths measured for wrapping
		/// match the drawn text.
		/// </summary>
		private const int TextFontSize = 18;				

		private CloseButton closeButton;
		private Label titleLabel;
		private Panel page;
		/// <summary>
		/// Never drawn; AddDescription uses it only to measure word widths when wrapping.
		/// </summary>
		private Font helperFont;
		/// <summary>
		/// Number of row slots already taken in page; each new row or separator goes at y = lines *
		/// 9.5/512.
		/// </summary>
		private int lines;		
		private Label[] labels;

		public event ControlInputEvent CloseClicked;

		public override RenderLayer Layer
		{
			get { return base.Layer; }
			// Title and close button sit one layer above the background so they draw over it; page
			// rows read Layer only when they are created.
			set
			{
				if (base.Layer != value)
				{
					base.Layer = value;

					this.closeButton.Layer = value + 1;
					this.titleLabel.Layer = value + 1;
				}
			}
		}

		public CharacterDetailWidget()
		{
			Identifier = "CharacterDetailWidget";			
			// Sizes are pixel counts over 512, so 237/512 is the popup width in the same units as
			// every child position.
			LocalArea = new Rectangle(0f, 0f, 237f / 512f, 215f / 512f);

			this.Design.Background = new Material2DColored("PopupSmall") { DrawLayer = Layer };
			
			this.titleLabel = new Label()
			{
				Position = new Point(0f, 0f),
				Size = new Size(237f / 512f, 40f / 512f),
				FontSize = 32,
				FontColor = Delta.Utilities.Datatypes.Color.Black,
				Layer = Layer + 1,
				Text = ""
			};
			this.Add(this.titleLabel);

			this.closeButton = new CloseButton()
			{
				Position = new Point(202.5f / 512f, 5.5f / 512f),
				Layer = this.Layer + 1
			};
			this.closeButton.Clicked += OnCloseButtonClicked;
			this.Add(this.closeButton);

			// All design materials are null, so only the rows added to this panel are drawn; it is
			// the container that SetPlayer empties and refills.
			this.page = new Panel()
			{
				Design = new UIElementDesign()
				{
					Background = null,
					DisabledBackground = null,					
					Hover = null
				},
				LocalArea = new Rectangle(37.5f / 512f, 40f / 512f, 162.5f / 512f, 184.5f / 512f)
			};
			this.Add(this.page);
			
			this.lines = 0;

			this.helperFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(TextFontSize), RenderLayer.UI);
		}

		public override void Preload()
		{
			base.Preload();

			this.titleLabel.Preload();
			this.closeButton.Preload();
		}

		public void SetPlayer(BasePlayer player)
		{
			this.titleLabel.Text = Language.Get("menu_stats");

			// Children are copied before removal so that Remove does not change the collection
			// being iterated.
			var children = new List<BaseUIElement>();
			children.AddRange(this.page.Children.ToArray());
			foreach (var child in children)
			{
				this.page.Remove(child);
			}

			// Without this reset, the rebuilt rows would start below the previous player's rows.
			this.lines = 0;

			// A new accumulator for each call keeps bonuses from a previous player out of the
			// totals.
			BuffProperties buff = new BuffProperties();
			buff.ResetAccumulators(player.Level, false);

			foreach (var item in player.Items)
			{
				// Empty item slots are null and contribute nothing.
				if (item != null)
				{
					foreach (BaseAttributeBuff mod in item.BuffList)
					{
						mod.ApplyValues(buff);
					}
				}
			}

			// Health is the level-scaled base value plus the item bonus, rounded to a whole
			// number.
			AddDescription(Language.Get("menu_health"), ((long)Delta.Utilities.Helpers.MathHelper.Round(UnitHelper.GetValueForLevel(player.BaseHealth, player.Level) + buff.MaximumHealth)).ToString());
			// The bracketed figure is the reduction, one minus the multiplier: a multiplier of 0.8
			// gives (1 - 0.8) * 100 = 20, shown as "20 %". The "0.##" format drops trailing zeros,
			// so 12.5 prints as "12.5".
			AddDescription(Language.Get("buff_armor"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.Armor)) + " (" + ((1f - buff.GetArmorMultiplier(player.Level)) * 100f).ToString("0.##") + " %)");
			AddDescription(Language.Get("buff_magicresist"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.MagicResistance)) + " (" + ((1f - buff.GetMagicResistanceMultiplier(player.Level)) * 100f).ToString("0.##") + " %)");
			// Unlike armor, this row shows the multiplier itself as a percentage rather than one
			// minus it.
			AddDescription(Language.Get("buff_movespeedinc"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.MovementSpeed)) + " (" + (buff.GetMovementSpeedMultiplier() * 100f).ToString("0.##") + " %)");
			AddSeparator();

			AddDescription(Language.Get("menu_mana"), ((long)Delta.Utilities.Helpers.MathHelper.Round(UnitHelper.GetValueForLevel(player.BaseEnergy, player.Level) + buff.MaximumEnergy)).ToString());
			AddDescription(Language.Get("buff_manareg"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.EnergyRegeneration)) + " / sec");
			AddDescription(Language.Get("buff_manacost"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.EnergyCostReduction)) + " (" + ((1f - buff.GetEnergyCostReductionMultiplier()) * 100f).ToString("0.##") + " %)");
			AddDescription(Language.Get("buff_cooldown"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.CooldownReduction)) + " (" + ((1f - buff.GetCooldownReductionMultiplier()) * 100f).ToString("0.##") + " %)");
			AddSeparator();

			AddDescription(Language.Get("buff_damage"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.Damage)) + " %");
			// Crit chance keeps up to two decimals instead of being rounded to a whole number.
			AddDescription(Language.Get("buff_critchance"), buff.CriticalChance.ToString("0.##") + " %");
			AddDescription(Language.Get("buff_critdamage"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.CriticalDamage)) + " %");
			AddDescription(Language.Get("buff_block"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.BlockChance)) + " (" + (buff.GetBlockChanceMultiplier() * 100f).ToString("0.##") + " %)");
			AddDescription(Language.Get("buff_stunchance"), ((long)Delta.Utilities.Helpers.MathHelper.Round(buff.StunChance)) + " (" + (buff.GetStunChanceMultiplier() * 100f).ToString("0.##") + " %)");
			// Only the derived percentage is shown here, with no raw value.
			AddDescription(Language.Get("buff_slowchance"), (buff.GetSlowChanceMultiplier() * 100f).ToString("0.##") + " %");
		}

		/// <summary>
		/// Word-wraps the uppercased description to the page width, adds one left-aligned label per
		/// wrapped row, and puts the value, right-aligned, on the first row only. Each row advances
		/// lines.
		/// </summary>
		protected void AddDescription(string description, string value)
		{
			string[] split = description.ToUpper().Split(' ');
			string line = "";
			float width = 0.0f;

			List<string> rows = new List<string>();

			for (int i = 0; i < split.Length; i++)
			{
				string s = split[i];
                // Every word after the first carries its separating space, so the measured width
                // includes it.
                if (i != 0) s = " " + s;
				float length = this.helperFont.TextWidth(s);

				width += length;
				// On overflow the current line is closed and the word starts a new row without its
				// space. For example, if "MAGIC" fits but " RESIST" pushes the width over, "MAGIC"
				// is stored and the next row starts as "RESIST" with only that word's width. If
				// the very first word is too wide, an empty first row is stored before it.
				if (width > page.LocalArea.Width)
				{
					rows.Add(line);
                    if (s.StartsWith(" "))
                    {
                        s = split[i];
                        length = this.helperFont.TextWidth(s);
                    }
                    width = length; 
					line = s;
				}
				else
				{
					line += s;
				}
			}
            // A row can begin with a space when the description itself starts with one; that space
            // is trimmed.
            if (line.StartsWith(" "))
            {
                line = line.Remove(0, 1);
            }
			rows.Add(line);

			// Same row height as in AddSeparator, so labels and dividers share one grid.
			float height = 9.5f / 512f;

			bool valueAdded = true;

			for (int i = 0; i < rows.Count; i++)
			{
				var label = new Label()
				{
					Position = new Point(0f, (lines * height)),
					Size = new Size(page.LocalArea.Width, height),
					FontSize = TextFontSize,
					FontColor = Delta.Utilities.Datatypes.Color.Black,
					Layer = this.Layer + 1,
					Text = rows[i],
					TextAlignment = TextAlignmentType.Left
				};

				this.page.Add(label);

				if (valueAdded)
				{
					// The value spans the same full-width box as the text but aligns right, so
					// both share the row.
					label = new Label()
					{
						Position = new Point(0f, (lines * height)),
						Size = new Size(page.LocalArea.Width, height),
						FontSize = TextFontSize,
						FontColor = Delta.Utilities.Datatypes.Color.Black,
						Layer = this.Layer + 1,
						Text = value,
						TextAlignment = TextAlignmentType.Right
					};

					this.page.Add(label);
					
					valueAdded = false;
				}

				this.lines++;
			}							
		}

		/// <summary>
		/// Draws a 1/512-high line centred in one row slot: y = lines*h + (h - 1/512)/2, which with
		/// h = 9.5/512 places it 4.25/512 below the slot's top. It takes up a row.
		/// </summary>
		protected void AddSeparator()
		{
			float lineHeight = 9.5f / 512f;

			this.page.Add(new Separator()
				{
					Position = new Point(0f, (lines * lineHeight) + ((lineHeight - (1f / 512f)) * 0.5f)),
					Size = new Size(page.LocalArea.Width, 1f / 512f),
					Layer = this.Layer + 1 
				});

			this.lines++;
		}

		/// <summary>
		/// The widget hides itself first. If no one subscribes to CloseClicked, the command is
		/// marked handled here; otherwise handling is left to the subscriber.
		/// </summary>
		private void OnCloseButtonClicked(BaseUIElement sender, Command e)
		{
			this.Visible = false;

			if (this.CloseClicked != null)
				CloseClicked(sender, e);
			else
				e.IsHandled = true;
		}
	}
}
