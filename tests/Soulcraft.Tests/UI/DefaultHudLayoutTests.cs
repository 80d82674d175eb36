/*
 * Checks that DefaultHudLayout places the named HUD elements. Each test builds a fresh layout over
 * the same hud panel and passes the identifier-keyed dictionary to Apply. It then reads parent,
 * alignment and margin back from the elements. The dictionary is filled once in the constructor,
 * so every element the layout names must be keyed by its own Identifier. Reset and a later Add are
 * checked against values captured after a first Apply, so Apply has to run before either of them.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.InGame;
using Soulcraft.UI.InGame.SoulcraftLayout;
using Xunit;

namespace Soulcraft.Tests.UI
{
	/// <summary>
	/// Shares the "Engine" collection, so xUnit runs these tests one after another with the other
	/// engine tests instead of in parallel.
	/// </summary>
	[Collection("Engine")]
	public class DefaultHudLayoutTests
	{
		private readonly Panel hud = new Panel { Identifier = "InGameHud" };
		private readonly ViewStatPanel souls = new ViewStatPanel { Identifier = "SoulViewPanel" };
		private readonly Panel status = new Panel { Identifier = "PlayerStatusViewPanel" };
		/// <summary>
		/// Given a size up front so the test can show that a layout entry without a size leaves it
		/// alone.
		/// </summary>
		private readonly Panel combo = new Panel { Identifier = "CritComboHitsAmountLabel", Size = new Size(0.3f, 0.05f) };
		private readonly Panel knob = new Panel { Identifier = "Knob" };
		private readonly Dictionary<string, BaseElement> elements = new Dictionary<string, BaseElement>();

		public DefaultHudLayoutTests()
		{
			foreach (BaseElement element in new BaseElement[] { souls, status, combo, knob })
			{
				elements.Add(element.Identifier, element);
			}
		}

		[Fact]
		public void LayoutHangsEachElementUnderItsParentAndSetsOnlyTheGivenValues()
		{
			// Expected base margin is 0.0125 of Setup.HudSize, so the asserts hold for any HUD
			// size; with a HudSize of 2 it is 0.025.
			float baseMargin = 0.0125f * Setup.HudSize;
			var layout = new DefaultHudLayout(hud);
			// Knob gets only a parent and an alignment, so the test can check that Apply moves it
			// under the panel it names.
			layout.Add("Knob", new LayoutData
			{
				ParentIdentifier = "SoulViewPanel",
				HorizontalAlignment = HorizontalAlignmentType.Left
			});
			layout.Apply(elements);

			// The parts every HUD shows: the player status top left, the souls top right.
			Assert.Same(hud, status.Parent);
			Assert.Equal(HorizontalAlignmentType.Left, status.HorizontalAlignment);
			Assert.Equal(VerticalAlignmentType.Top, status.VerticalAlignment);
			Assert.Equal(baseMargin, status.Margin.Left, 5);
			Assert.Same(hud, souls.Parent);
			Assert.Equal(HorizontalAlignmentType.Right, souls.HorizontalAlignment);
			Assert.Equal(new Size(0.04f), souls.StatIconSize);
			Assert.Equal("SoulIcon", souls.StatIconMaterial.Name);

			// An element named as parent takes the child; values the layout leaves out stay.
			Assert.Same(souls, knob.Parent);
			Assert.Equal(new Size(0.3f, 0.05f), combo.Size);
			// Expected top margin is the base margin plus a fixed 0.1.
			Assert.Equal(baseMargin + 0.1f, combo.Margin.Top, 5);
		}

		[Fact]
		public void ResetPutsOneElementBackAndAddReplacesAnEarlierPlace()
		{
			var layout = new DefaultHudLayout(hud);
			layout.Apply(elements);
			// Captured after the first Apply so the Reset below can be compared with the place the
			// layout gives.
			Margin soulsMargin = souls.Margin;

			souls.Margin = new Margin(0.3f, 0.3f, 0.3f, 0.3f);
			status.HorizontalAlignment = HorizontalAlignmentType.Center;
			// Reset takes one identifier: only the souls panel is put back, and the status
			// alignment changed above stays Center.
			layout.Reset(elements, "SoulViewPanel");
			Assert.Equal(soulsMargin.Right, souls.Margin.Right, 5);
			Assert.Equal(soulsMargin.Top, souls.Margin.Top, 5);
			Assert.Equal(HorizontalAlignmentType.Center, status.HorizontalAlignment);

			// A second entry for an identifier that already has one replaces it, so the souls
			// panel moves under the status panel and is no longer a child of the hud.
			layout.Add("SoulViewPanel", new LayoutData { ParentIdentifier = "PlayerStatusViewPanel" });
			layout.Apply(elements);
			Assert.Same(status, souls.Parent);
			Assert.Null(hud.GetChild("SoulViewPanel"));
		}
	}
}
