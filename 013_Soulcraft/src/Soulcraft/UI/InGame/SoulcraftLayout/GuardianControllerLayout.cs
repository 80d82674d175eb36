/*
 * Defines the guardian HUD for controller input, anchored to the bottom-left of InGameHud. A
 * full-screen border panel is added first. The attack control follows as a
 * SoulcraftControllerLayoutData stretched over the whole HUD, with a radius equal to the attack
 * button width. Three skill buttons come last, sized from Setup.HudSize and
 * Hud.ButtonSizeMultiplier: the magic button is centered on the same column as the attack offset,
 * and the movement and armor buttons flank it lower down.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class GuardianControllerLayout : DefaultHudLayout
    {
        public GuardianControllerLayout(BaseElement parentElement) : base(parentElement)
        {
            // Margins
            var baseMargin = 0.0125f * Setup.HudSize;
            var buttonSpacing = 0.002f * Setup.HudSize;

            // Stretched in both directions so the border covers the whole HUD.
            // ScreenBorderPanelLayoutData.Apply pushes the alpha and blend color only onto a
            // ScreenBorderPanel element.
            Add("FlashbackBorderPanel", new ScreenBorderPanelLayoutData
            {
                ParentIdentifier = "InGameHud",
                HorizontalAlignment = HorizontalAlignmentType.Strech,
                VerticalAlignment = VerticalAlignmentType.Strech,
                BorderBlendColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                BorderAlpha = 1.0f,
                Layer = 10,
            });

            var attackButtonSizeValue = 0.1171875f * Setup.HudSize ;
            var attackButtonSize = new Size(attackButtonSizeValue);
            // attackButtonSize is used only to compute the offset and the radius; the element
            // itself is stretched. With HudSize 1 the left margin is 0.0125 + 0.11 − 0.0586 ≈
            // 0.0639.
            var attackButtonMargin = new Margin(baseMargin + 0.11f * Setup.HudSize - attackButtonSize.WidthHalf, 0, 0, baseMargin);
            // OriginMargin is not assigned, so Apply leaves the controller's own origin margin as
            // it was.
            Add("GuardianAttackButton", new SoulcraftControllerLayoutData()
            {
                ParentIdentifier = "InGameHud",
                Margin = attackButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Strech,
                HorizontalAlignment = HorizontalAlignmentType.Strech,
                Size = Size.One,

                Radius = attackButtonSize.Width,
                OriginHorizontalAlignment = HorizontalAlignmentType.Left,
                OriginVerticalAlignment = VerticalAlignmentType.Bottom,
            });

            var skillButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var skillButtonSize = new Size(skillButtonSizeValue);
            // Subtracting half the width centers this button on the same column as the attack
            // offset, baseMargin + 0.11 × HudSize from the left edge.
            var skillButtonMargin = new Margin(baseMargin + 0.11f * Setup.HudSize - skillButtonSize.WidthHalf, 0, 0, baseMargin + 0.11f * Setup.HudSize);
            Add("GuardianMagicSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = skillButtonSize,
                HorizontalAlignment = HorizontalAlignmentType.Left,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                Margin = skillButtonMargin,
                UserInputControlOffsetMultiplier = 3f
            });
            
            var movementSkillButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var movementSkillButtonSize = new Size(movementSkillButtonSizeValue);
            // Movement hugs the left edge, while armor sits 0.14 × HudSize further right at the
            // same height of baseMargin + 0.08 × HudSize.
            var movementSkillButtonMargin = new Margin(baseMargin, 0, 0, baseMargin + 0.08f * Setup.HudSize);
            Add("GuardianMovementSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = movementSkillButtonSize,
                Margin = movementSkillButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Left,
                UserInputControlOffsetMultiplier = 3f
            });

            var armorSkillButtonSizeValue = 0.10253906f * Setup.HudSize * Hud.ButtonSizeMultiplier;
            var armorSkillButtonSize = new Size(armorSkillButtonSizeValue);
            var armorSkillButtonMargin = new Margin(baseMargin + 0.14f * Setup.HudSize, 0, 0, baseMargin + 0.08f * Setup.HudSize);
            Add("GuardianArmorSkillButton", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = armorSkillButtonSize,
                Margin = armorSkillButtonMargin,
                VerticalAlignment = VerticalAlignmentType.Bottom,
                HorizontalAlignment = HorizontalAlignmentType.Left,
                UserInputControlOffsetMultiplier = 3f
            });
        }
    }
}
