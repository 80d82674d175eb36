/*
 * Exercises the touch layouts that arrange the in-game controls. PhoneLayout, TabletLayout and
 * GamePadLayout are applied in turn to one identifier-keyed set of controllers, buttons and the
 * soul panel. Because they reuse the same elements, each Apply must take an element off its
 * previous parent. Hud is checked to pick its layout from Setup.TabletControls and from the
 * player's guardian spirit. Tests that change that global flag or the multiplayer session restore
 * them in finally blocks.
 */
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Guardian;
using Soulcraft.Multiplayer;
using Soulcraft.UI.InGame;
using Soulcraft.UI.InGame.SoulcraftLayout;
using Soulcraft.UI.Widgets;
using Xunit;

namespace Soulcraft.Tests.UI
{
	[Collection("Engine")]
	public class HudLayoutTests
	{
		private readonly Panel hud = new Panel { Identifier = "InGameHud" };
		private readonly Dictionary<string, BaseElement> elements = new Dictionary<string, BaseElement>();

		public HudLayoutTests()
		{
			// The layouts look elements up by these identifiers, so each must be unique.
			Add(new SoulcraftController("", "") { Identifier = "MagicController" });
			Add(new SoulcraftController("", "") { Identifier = "MovementController" });
			foreach (string button in new[] { "AttackButton", "ArmorSkillButton", "MovementSkillButton", "PotionButton" })
			{
				Add(new Panel { Identifier = button });
			}
			Add(new ViewStatPanel { Identifier = "SoulViewPanel" });
		}

		private void Add(BaseElement element)
		{
			// Keys by Identifier; a duplicate identifier makes Dictionary.Add throw
			// ArgumentException.
			elements.Add(element.Identifier, element);
		}

		[Fact]
		public void PhoneLayoutPutsTheButtonsOnTheMagicControllerAndGamePadLayoutOnTheHud()
		{
			float baseMargin = 0.0125f * Setup.HudSize;
			BaseElement attack = elements["AttackButton"];
			var magic = (SoulcraftController)elements["MagicController"];

			new PhoneLayout(hud).Apply(elements);
			Assert.Same(magic, attack.Parent);
			Assert.Same(hud, magic.Parent);
			Assert.Equal(HorizontalAlignmentType.Right, attack.HorizontalAlignment);
			Assert.Equal(VerticalAlignmentType.Bottom, attack.VerticalAlignment);
			Assert.Equal(baseMargin, attack.Margin.Right, 5);
			// Expected radius is 1.15 times 0.2 of Setup.HudSize; with a HudSize of 1 that is
			// 0.23.
			Assert.Equal(0.2f * Setup.HudSize * 1.15f, magic.Radius, 5);
			// The parts every HUD shows keep their place in the top right corner.
			Assert.Same(hud, elements["SoulViewPanel"].Parent);
			Assert.Equal(HorizontalAlignmentType.Right, elements["SoulViewPanel"].HorizontalAlignment);

			// Applying the game pad layout after the phone layout must take the button off the
			// magic controller and put it back on the hud.
			new GamePadLayout(hud).Apply(elements);
			Assert.Same(hud, attack.Parent);
			Assert.Null(magic.GetChild("AttackButton"));
			// The game pad layout sets an offset multiplier of 3 and a bottom margin of the base
			// margin times 1.3.
			Assert.Equal(3f, attack.UserInputControlOffsetMultiplier);
			Assert.Equal(baseMargin * 1.3f, attack.Margin.Bottom, 5);

			// Switching back checks that the move works in both directions and leaves no copy on
			// the hud.
			new PhoneLayout(hud).Apply(elements);
			Assert.Same(magic, attack.Parent);
			Assert.Null(hud.GetChild("AttackButton"));
		}

		[Fact]
		public void TabletLayoutRaisesTheAttackButtonAboveThePhonePlace()
		{
			BaseElement attack = elements["AttackButton"];

			new PhoneLayout(hud).Apply(elements);
			// Read after the phone layout so the tablet's raise can be stated relative to it.
			float phoneBottom = attack.Margin.Bottom;
			new TabletLayout(hud).Apply(elements);

			// The tablet places it a spacing of 0.09 above the phone's base margin.
			Assert.Equal(phoneBottom + 0.09f * Setup.HudSize, attack.Margin.Bottom, 5);
			Assert.Equal(0.2f * Setup.HudSize, ((SoulcraftController)elements["MovementController"]).Radius, 5);
		}

		[Fact]
		public void HudTakesTheTabletLayoutWithTabletControlsAndThePhoneLayoutWithout()
		{
			// Setup.TabletControls is global, so the old value is saved here and put back in
			// finally for the tests that follow.
			bool tabletControls = Setup.TabletControls;
			try
			{
				Setup.TabletControls = true;
				// Hud picks its touch layout when it is built, so the flag is set before each
				// construction.
				var tabletHud = new Hud(new Human(), Color.White, "");
				Assert.IsType<TabletLayout>(tabletHud.touchLayout);

				Setup.TabletControls = false;
				var phoneHud = new Hud(new Human(), Color.White, "");
				Assert.IsType<PhoneLayout>(phoneHud.touchLayout);
				// The true argument searches nested children, because the button hangs under the
				// controller and not directly under the hud.
				BaseElement attack = phoneHud.GetChild("AttackButton", true);
				Assert.Equal("MagicController", attack.Parent.Identifier);
			}
			finally
			{
				Setup.TabletControls = tabletControls;
			}
		}

		[Fact]
		public void TheHintFingerCirclesTheGivenPositionAfterPointingAtAButton()
		{
			var button = new Panel { Size = new Size(0.1f, 0.1f) };
			// Updated once so its draw area is computed before the finger points at it.
			button.Update();
			var stick = new Point(0.2f, 0.6f);
			var finger = new TutorialFinger();
			finger.Point(button);
			// Circle after Point replaces the pointing target; both fingers get the same second
			// argument, 0, so they can be compared directly.
			finger.Circle(stick, 0);
			finger.Update();

			// It lands where a finger that only circled that position lands.
			var circling = new TutorialFinger { Visible = true };
			// A reference finger that never pointed at anything; the two margins must match within
			// four decimal places.
			circling.Circle(stick, 0);
			circling.Update();
			Assert.Equal(circling.Margin.Left, finger.Margin.Left, 4);
			Assert.Equal(circling.Margin.Top, finger.Margin.Top, 4);
		}

		[Fact]
		public void TheGuardianHudIsBuiltForAPlayerWithAGuardianSpirit()
		{
			bool tabletControls = Setup.TabletControls;
			// The session runs in GuardianSingle mode while the hud is built and is switched back
			// to Single in finally, so later tests do not start inside it.
			MultiplayerSystem.StartMultiplayerSession(MultiplayerMode.GuardianSingle);
			try
			{
				Setup.TabletControls = false;
				var human = new Human();
				human.GuardianSpirit = new FireGuardian(human);
				var guardianHud = new Hud(human, Color.White, "");
				Assert.IsType<GuardianPhoneLayout>(guardianHud.touchLayout);
			}
			finally
			{
				Setup.TabletControls = tabletControls;
				MultiplayerSystem.StartMultiplayerSession(MultiplayerMode.Single);
			}
		}
	}
}
