namespace Soulcraft.Entities.Units.Enemies
{
    /// <summary>
    /// Specifies the different enemy types.
    /// </summary>
    public enum EnemyType
    {
        /// <summary>
        /// The hero enemy.
        /// </summary>
        Basic,
        /// <summary>
        /// A defensive enemy e.g. archer.
        /// </summary>
        Defensive,
        /// <summary>
        /// An offensive enemy e.g. caster.
        /// </summary>
        Offensive,
        /// <summary>
        /// A suicidal enemy e.g. suicidial.
        /// </summary>
        Suicidal,
        /// <summary>
        /// An offensive enemy with melee attacks.
        /// </summary>
        OffensiveMelee,
        /// <summary>
        /// Massive Unit e.g. Pyron/Emperor
        /// </summary>
        Massive
    }
}
