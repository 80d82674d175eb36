/*
 * Holds the string names of the in-game HUD root and its panels, skill buttons, controllers and
 * labels. Because these are const fields, their values are compiled into every caller.
 */
namespace Soulcraft.UI.InGame
{
    public static class HudIdentifier
    {
        public const string Hud = "InGameHud";
        public const string PlayerStatusViewPanel = "PlayerStatusViewPanel";

        #region GuardianSkills
        public const string GuardianAttackButton = "GuardianAttackButton";
        public const string GuardianArmorSkillButton = "GuardianArmorSkillButton";
        public const string GuardianMovementSkillButton = "GuardianMovementSkillButton";
        public const string GuardianMagicSkillButton = "GuardianMagicSkillButton";
        #endregion

        /// <summary>
        /// The constant name and its value differ here: ActivateGuardianButton holds
        /// "ToggleGuardianButton".
        /// </summary>
        public const string ActivateGuardianButton = "ToggleGuardianButton";
        /// <summary>
        /// Likewise, MeleeAttackButton holds the plain value "AttackButton".
        /// </summary>
        public const string MeleeAttackButton = "AttackButton";
        public const string MagicSkillButton = "MagicSkillButton";
        public const string ArmorSkillButton = "ArmorSkillButton";
        public const string MovementSkillButton = "MovementSkillButton";
        public const string PotionButton = "PotionButton";
        public const string SoulViewPanel = "SoulViewPanel";
        public const string LevelDifficultyViewPanel = "LevelDifficultyViewPanel";

        public const string MovementController = "MovementController";
        public const string MagicController = "MagicController";
        public const string FlashbackBorderPanel = "FlashbackBorderPanel";

        public const string CritComboHitsAmountLabel = "CritComboHitsAmountLabel";
    }
}
