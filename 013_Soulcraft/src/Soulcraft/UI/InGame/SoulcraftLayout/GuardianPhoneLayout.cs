/*
 * Lays out the guardian HUD for phones at the bottom-left of InGameHud: a full-screen border
 * panel, a stretched attack controller and three skill buttons. Unlike the controller variant, the
 * skill positions are chained to the attack button's size and margin, so resizing the attack
 * button shifts the magic, movement and armor buttons with it. Movement and armor share one
 * column, stacked above the attack footprint and on its baseline, and magic sits to the right of
 * the attack footprint.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    public class GuardianPhoneLayout : DefaultHudLayout
    {
        public GuardianPhoneLayout(BaseElement parentElement) : base(parentElement)
        {
            // Margins
            var baseMargin = 0.0125f * Setup.HudSize;
            var buttonSpacing = 0.002f * Setup.HudSize;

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
            // The left margin centers the attack footprint at baseMargin + 0.11 × HudSize; its
            // Bottom is read again later for the movement button.
            var attackButtonMargin = new Margin(baseMargin + 0.11f * Setup.HudSize - attackButtonSize.WidthHalf, 0, 0, baseMargin);
            // Apply sets Radius and the two origin alignments only because they are assigned here;
            // the origin margin stays as the controller had it.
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
            // The left edge starts just past the attack width plus buttonSpacing. The bottom adds
            // baseMargin twice and removes half the button height, so the button's center sits at
            // 2 × baseMargin + 0.13 × HudSize.
            var skillButtonMargin = new Margin(baseMargin + attackButtonSize.Width + buttonSpacing, 0, 0, baseMargin + 0.13f * Setup.HudSize - skillButtonSize.HeightHalf + baseMargin);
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
            // The bottom equals the top of the attack footprint, which is 0.0125 + 0.1172 ≈ 0.1297
            // with HudSize 1. The left offset of baseMargin plus half the attack width is shared
            // with the armor button.
            var movementSkillButtonMargin = new Margin(baseMargin + attackButtonSize.WidthHalf, 0, 0, attackButtonMargin.Bottom + attackButtonSize.Height);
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
            // Same column as the movement button, but on the attack button's baseline of
            // baseMargin.
            var armorSkillButtonMargin = new Margin(baseMargin + attackButtonSize.WidthHalf, 0, 0, baseMargin);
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
