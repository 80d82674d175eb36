/*
 * Sets up the player HUD for phones with two SoulcraftController regions stretched vertically, one
 * anchored right and one left, each with a radius of 0.23 × HudSize. The attack, skill and potion
 * buttons are parented to MagicController rather than InGameHud and arranged around its
 * bottom-right corner. Attack takes the corner, movement sits to its left, armor above it, magic
 * on the diagonal between them and potion higher up. The toggle guardian button is added under the
 * left controller only when the multiplayer mode is host, and that check runs once while the
 * layout is constructed.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.Multiplayer;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class PhoneLayout : DefaultHudLayout
    {
        public PhoneLayout(BaseElement parentElement) : base(parentElement)
        {
            // Margins
            var baseMargin = 0.0125f * Setup.HudSize;
            // mediumMargin is the step from the attack corner to the adjacent skill buttons;
            // bigMargin is the base of both controller radii.
            var mediumMargin = 0.15f * Setup.HudSize;
            // The side button edge length. It is widened by
            // widthMultiplier before use.
            var sideButtonEdge = 0.10253906f * Setup.HudSize  * Hud.ButtonSizeMultiplier;
            var bigMargin = 0.2f * Setup.HudSize;
            // The same 1.2 factor is applied to all three side buttons, so they stay equal in
            // size.
            var widthMultiplier = 1.2f;

            // Both origin margins are baseMargin + mediumMargin − half of bigMargin, so with
            // HudSize 1 the origin sits 0.0125 + 0.15 − 0.1 = 0.0625 in from the bottom-right
            // corner.
            Add("MagicController", new SoulcraftControllerLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Strech,
                Radius = bigMargin * 1.15f,
                
                // Inputpoint placed at detached point for better visual experience and button crossing
                OriginHorizontalAlignment = HorizontalAlignmentType.Right,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
                OriginMargin = new Margin
                {
                    Top = 0.0f,
                    Left = 0.0f,
                    Right = baseMargin + mediumMargin - bigMargin * 0.5f,
                    Bottom = baseMargin + mediumMargin - bigMargin * 0.5f
                }
            });

            // The origin sits just baseMargin from the bottom-left corner, closer to its edge than
            // the magic controller's origin.
            Add("MovementController", new SoulcraftControllerLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Left,
                VerticalAlignment = VerticalAlignmentType.Strech,
                Radius = bigMargin * 1.15f,
                
                // Inputpoint placed at detached point for better visual experience and button crossing
                OriginHorizontalAlignment = HorizontalAlignmentType.Left,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
                OriginMargin = new Margin
                {
                    Top = 0.0f,
                    Right = 0.0f,
                    Left = baseMargin,
                    Bottom = baseMargin,
                }
            });

            // A right margin of mediumMargin shifts this button left of the attack button on the
            // same baseline.
            Add("MovementSkillButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = new Size(sideButtonEdge * widthMultiplier),
                Margin = new Margin(0, 0, baseMargin + mediumMargin, baseMargin),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            // Both margins equal baseMargin + 0.125 × HudSize, halfway between the movement and
            // armor offsets, which puts this button on the diagonal.
            Add("MagicSkillButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = new Size(sideButtonEdge * widthMultiplier),
                Margin = new Margin(0, 0, baseMargin + mediumMargin * 0.5f + bigMargin * 0.25f, baseMargin + mediumMargin * 0.5f + bigMargin * 0.25f),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            // Attack button is larger than the rest
            var attackButtonSizeValue = 0.1171875f * Setup.HudSize * 1.1f;
            Add("AttackButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = new Size(attackButtonSizeValue),
                Margin = new Margin(0, 0, baseMargin, baseMargin),
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Bottom
            });

            // Mirror of the movement button: mediumMargin moves it up instead of left.
            Add("ArmorSkillButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = new Size(sideButtonEdge * widthMultiplier),
                Margin = new Margin(0, 0, baseMargin, baseMargin + mediumMargin),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            // No Size is given here; the 0.22 factor places it above the armor button.
            Add("PotionButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                Margin = new Margin(0, 0, baseMargin, baseMargin + 0.22f * Setup.HudSize),
                UserInputControlOffsetMultiplier = 3f
            });

            // Toggle guardian is available only on host
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
            {

                // Its 0.3 × HudSize bottom margin lifts it well above the movement controller's
                // origin.
                Add("ToggleGuardianButton", new LayoutData
                {
                    ParentIdentifier = "MovementController",
                    VerticalAlignment = VerticalAlignmentType.Bottom,
                    HorizontalAlignment = HorizontalAlignmentType.Left,
                    Margin = new Margin(baseMargin, 0, 0, baseMargin + 0.3f * Setup.HudSize),
                    UserInputControlOffsetMultiplier = 3f
                });
            }
        }
    }
}
