/*
 * Defines the player HUD for tablets: a right-anchored MagicController and a left-anchored
 * MovementController, both stretched vertically with radius armorSpacing, followed by attack,
 * skill and potion buttons parented to MagicController. As in the guardian tablet layout, xOffset
 * is a height used as a shared center line. The attack and magic buttons are centered on it,
 * movement hangs movementSpacing below it and armor rises movementSpacing above it, so those two
 * mirror each other. The toggle guardian button is registered only when the multiplayer mode is
 * host at construction time.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.Multiplayer;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class TabletLayout : DefaultHudLayout
    {
        public TabletLayout(BaseElement parentElement) : base(parentElement)
        {
            // Margins
            var baseMargin = 0.0125f * Setup.HudSize;
            var attackSpacing = 0.09f * Setup.HudSize;
            var magicSpacing = 0.05f * Setup.HudSize;
            var movementSpacing = 0.06f * Setup.HudSize;
            var armorSpacing = 0.2f * Setup.HudSize;
            
            var attackButtonSizeValue = 0.1171875f * Setup.HudSize;
            var sideButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            // Height of the center line. With HudSize 1 it is 0.0125 + 0.09 + 0.0586 ≈ 0.1611.
            var xOffset = baseMargin + attackSpacing + attackButtonSizeValue * 0.5f;

            // Both origin margins subtract half the radius. With HudSize 1 the bottom is xOffset −
            // 0.1 ≈ 0.0611, and the right offset is 0.0125 + 0.06 + 0.05 + 0.0586 − 0.1 ≈ 0.0811,
            // so it follows the movement and magic spacings and half the attack size.
            Add("MagicController", new SoulcraftControllerLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Strech,
                Radius = armorSpacing,
                
                // Inputpoint placed at detached point for better visual experience and button crossing
                OriginHorizontalAlignment = HorizontalAlignmentType.Right,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
                OriginMargin = new Margin
                {
                    Left = 0.0f,
                    Right = baseMargin + movementSpacing + magicSpacing + attackButtonSizeValue * 0.5f - armorSpacing * 0.5f,
                    Top = 0.0f,
                    Bottom = xOffset - armorSpacing * 0.5f
                }
            });

            // Has the same origin height as the magic controller, so the two input points line up
            // horizontally; this origin sits only baseMargin from the left edge.
            Add("MovementController", new SoulcraftControllerLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Left,
                VerticalAlignment = VerticalAlignmentType.Strech,
                Radius = armorSpacing,
                
                // Inputpoint placed at detached point for better visual experience and button crossing
                OriginHorizontalAlignment = HorizontalAlignmentType.Left,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
                OriginMargin = new Margin
                {
                    Left = baseMargin,
                    Right = 0.0f,
                    Top = 0.0f,
                    Bottom = xOffset - armorSpacing * 0.5f,
                }
            });

            var attackButtonSize = new Size(attackButtonSizeValue);
            // The bottom margin works out to baseMargin + attackSpacing, which centers the button
            // on xOffset at the right edge.
            Add("AttackButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = attackButtonSize,
                Margin = new Margin(0, 0, baseMargin, xOffset - attackButtonSizeValue * 0.5f),
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Bottom
            });

            var movementSkillButtonSize = new Size(sideButtonSizeValue);
            // Both the spacing and the full button height are subtracted, so the button's top edge
            // lands movementSpacing below the center line.
            Add("MovementSkillButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = movementSkillButtonSize,
                Margin = new Margin(0, 0, baseMargin + magicSpacing, xOffset - movementSpacing - sideButtonSizeValue),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            var magicSkillButtonSize = new Size(sideButtonSizeValue);
            // A right margin of baseMargin + 0.125 × HudSize places it further in than the
            // movement and armor buttons, centered on the center line.
            Add("MagicSkillButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = magicSkillButtonSize,
                Margin = new Margin(0, 0, baseMargin + magicSpacing * 0.5f + armorSpacing * 0.5f, xOffset - sideButtonSizeValue * 0.5f),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            var armorSkillButtonSize = new Size(sideButtonSizeValue);
            // Its bottom edge is movementSpacing above the center line, mirroring the movement
            // button's gap below it.
            Add("ArmorSkillButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                Size = armorSkillButtonSize,
                Margin = new Margin(0, 0, baseMargin + magicSpacing, xOffset + movementSpacing),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            // No Size is given here; 0.28 × HudSize stacks it above the armor button.
            Add("PotionButton", new LayoutData
            {
                ParentIdentifier = "MagicController",
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                Margin = new Margin(0, 0, baseMargin, baseMargin + 0.28f * Setup.HudSize),
                UserInputControlOffsetMultiplier = 3f
            });

            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
            {
    
                // Positioned relative to MovementController with the same margins as in the phone
                // layout.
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
