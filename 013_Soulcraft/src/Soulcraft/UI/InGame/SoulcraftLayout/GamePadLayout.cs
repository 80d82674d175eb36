/*
 * Builds the gamepad HUD by registering layout data for a magic controller and for the attack,
 * skill and potion buttons, all anchored to the bottom-right of InGameHud. Every size and margin
 * is a fraction of Setup.HudSize, so the whole group scales together. The side buttons also scale
 * with Hud.ButtonSizeMultiplier, while the attack button does not. Several positions are derived
 * from the same locals: the armor button shares the attack button's center column, and the magic
 * controller's origin depends on the side button height. All of this work happens in the
 * constructor.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Soulcraft.Multiplayer;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class GamePadLayout : DefaultHudLayout
    {
        public GamePadLayout(BaseElement parentElement) : base(parentElement)
        {
            // Margins
            var baseMargin = 0.0125f * Setup.HudSize * 1.3f;
            // Reused as the magic controller Radius below, and halved when placing that
            // controller's origin.
            var buttonSpacing = 0.2f * Setup.HudSize;
            
            var attackButtonSizeValue = 0.1171875f * Setup.HudSize ;
            var attackButtonSize = new Size(attackButtonSizeValue);
            // Subtracting half the width puts the button's center, not its edge, at baseMargin +
            // 0.11 × HudSize from the right. With HudSize 1 the right margin is 0.01625 + 0.11 −
            // 0.0586 ≈ 0.0677.
            var attackButtonMargin = new Margin(0, 0, baseMargin + 0.11f * Setup.HudSize - attackButtonSize.WidthHalf , baseMargin);
            Add("AttackButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = attackButtonSize,
                Margin = attackButtonMargin,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                UserInputControlOffsetMultiplier = 3f
            });

            // The edge length of the side buttons.
            // It grows with Hud.ButtonSizeMultiplier, while the attack button does not.
            var sideButtonEdge = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var sideButtonSize = new Size(sideButtonEdge);
            // Used as the magic controller origin. Adding half the side button height and removing
            // half of buttonSpacing ties the origin to the side buttons. With HudSize 1 and
            // multiplier 1 the bottom is 0.01625 + 0.08 + 0.0513 − 0.1 ≈ 0.0475, so a change to
            // ButtonSizeMultiplier also moves the origin.
            var skillButtonMargin = new Margin(0, 0, baseMargin + 0.09f * Setup.HudSize * 1.13f, baseMargin + 0.08f * Setup.HudSize + sideButtonSize.HeightHalf - buttonSpacing * 0.5f);

            Add("MagicController", new SoulcraftControllerLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Strech,
                Radius = buttonSpacing,
                
                // Inputpoint placed at detached point for better visual experience and button crossing
                OriginHorizontalAlignment = HorizontalAlignmentType.Right,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
                OriginMargin = skillButtonMargin
            });

            // Has the same bottom margin as MovementSkillButton, so both sit on one row; this one
            // is further in from the right edge.
            Add("MagicSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = sideButtonSize,
                Margin = new Margin(0, 0, baseMargin + 0.14f * Setup.HudSize * 1.08f, baseMargin + 0.08f * Setup.HudSize),
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            var movementSkillButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var movementSkillButtonSize = new Size(movementSkillButtonSizeValue);
            // Only a fifth of baseMargin from the right, which puts this button nearest the screen
            // edge.
            var movementSkillButtonMargin = new Margin(0, 0, baseMargin * 0.2f, baseMargin + 0.08f * Setup.HudSize);
            Add("MovementSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = movementSkillButtonSize,
                Margin = movementSkillButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            var armorSkillButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var armorSkillButtonSize = new Size(armorSkillButtonSizeValue);
            // Uses the same right-margin formula as the attack button, so both share a center
            // column; the larger bottom margin lifts this button above the attack button.
            var armorSkillButtonMargin = new Margin(0, 0, baseMargin + 0.11f * Setup.HudSize - armorSkillButtonSize.WidthHalf, baseMargin + 0.11f * Setup.HudSize * 1.09f);
            Add("ArmorSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = armorSkillButtonSize,
                Margin = armorSkillButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });

            // No Size is given here, so only alignment, margin and offset multiplier come from
            // this entry; the 0.22 factor stacks it above the other buttons.
            Add("PotionButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                Margin = new Margin(0, 0, baseMargin, baseMargin + 0.22f * Setup.HudSize),
                UserInputControlOffsetMultiplier = 3f
            });
        }
    }
}
