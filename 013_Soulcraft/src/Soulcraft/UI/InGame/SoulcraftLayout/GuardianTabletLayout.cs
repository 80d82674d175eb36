/*
 * Builds the guardian HUD for tablets, placed at the bottom-right of InGameHud. After the
 * full-screen border panel, every button is positioned relative to xOffset, a height from the
 * bottom that serves as a shared center line. The stretched attack controller and the magic button
 * are centered on that line, the movement button hangs below it and the armor button rises above
 * it. Spacings are fractions of Setup.HudSize, and the side buttons also scale with
 * Hud.ButtonSizeMultiplier.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class GuardianTabletLayout : DefaultHudLayout
    {
        public GuardianTabletLayout(BaseElement parentElement) : base(parentElement)
        {
            // Margins
            var baseMargin = 0.0125f * Setup.HudSize;
            var attackSpacing = 0.009f * Setup.HudSize;
            var magicSpacing = 0.09f * Setup.HudSize;
            var movementSpacing = 0.05f * Setup.HudSize;
            var armorSpacing = 0.06f * Setup.HudSize;

            var buttonSpacing = 0.2f * Setup.HudSize;
            
            var attackButtonSizeValue = 0.1171875f * Setup.HudSize;
            var attackButtonSize = new Size(attackButtonSizeValue);
            // Used only in bottom margins, as the height of the center line. With HudSize 1 it is
            // 0.0125 + 0.09 + 0.0586 ≈ 0.1611.
            var xOffset = baseMargin + magicSpacing + attackButtonSizeValue * 0.5f;

            Add("FlashbackBorderPanel", new ScreenBorderPanelLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Strech,
                VerticalAlignment = VerticalAlignmentType.Strech,
                BorderBlendColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                BorderAlpha = 1.0f,
                Layer = 10,
            });

            // Subtracting half the attack size centers it on xOffset, which leaves a bottom margin
            // of baseMargin + magicSpacing.
            var attackButtonMargin = new Margin(0, 0, baseMargin, xOffset - attackButtonSizeValue * 0.5f);
            // Unlike the controller guardian layout, the origin is anchored to the right, matching
            // the right-hand placement of the buttons.
            Add("GuardianAttackButton", new SoulcraftControllerLayoutData()
            {
                ParentIdentifier = "InGameHud",
                Margin = attackButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Strech,
                HorizontalAlignment = HorizontalAlignmentType.Strech,
                Size = Size.One,

                Radius = attackButtonSizeValue,
                OriginHorizontalAlignment = HorizontalAlignmentType.Right,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
            });

            var sideButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var sideButtonSize = new Size(sideButtonSizeValue);
            // The right margin clears the full attack width, so this button sits directly left of
            // the attack button and is centered on the same line.
            var skillButtonMargin = new Margin(
                                                0, 
                                                0, 
                                                baseMargin + (attackButtonSizeValue),
                                                xOffset - sideButtonSizeValue * 0.5f);

            Add("GuardianMagicSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = sideButtonSize,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                Margin = skillButtonMargin,
                UserInputControlOffsetMultiplier = 3f
            });
            
            var movementSkillButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var movementSkillButtonSize = new Size(movementSkillButtonSizeValue);
            // The full button height is subtracted along with armorSpacing, so the button's top
            // edge lands armorSpacing below the center line.
            var movementSkillButtonMargin = new Margin(0, 0, baseMargin + movementSpacing, xOffset - armorSpacing - movementSkillButtonSizeValue);
            Add("GuardianMovementSkillButton", new LayoutData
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
            // The bottom edge sits attackSpacing plus half a button above the center line. With
            // HudSize 1 and multiplier 1 that is 0.1611 + 0.009 + 0.0513 ≈ 0.2214.
            var armorSkillButtonMargin = new Margin(0, 0, baseMargin + movementSpacing, xOffset + attackSpacing + armorSkillButtonSizeValue * 0.5f);
            Add("GuardianArmorSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = armorSkillButtonSize,
                Margin = armorSkillButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Right,
                UserInputControlOffsetMultiplier = 3f
            });
        }
    }
}
