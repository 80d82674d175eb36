namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// Specifies the different UI elements to draw tutorial hints.
    /// </summary>
    public enum UIActionType
    {
        /// <summary>
        /// Movement controller.
        /// </summary>
        Move,
        /// <summary>
        /// Armor Skill Button.
        /// </summary>
        Armor,
        /// <summary>
        /// Magic Skill button.
        /// </summary>
        Magic,
        /// <summary>
        /// Movement Skill Button.
        /// </summary>
        Movement,
        /// <summary>
        /// Weapon and attack button.
        /// </summary>
        Attack,
        /// <summary>
        /// Potion button.
        /// </summary>
        Potion,
        /// <summary>
        /// Player status view panel.
        /// </summary>
        TopUI,
        /// <summary>
        /// All elements.
        /// </summary>
        All,
        /// <summary>
        /// Player status view panel, but left only.
        /// </summary>
        TopUILeft,
        /// <summary>
        /// Player status view panel, but right only.
        /// </summary>
        TopUIRight
    }
}
