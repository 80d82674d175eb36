namespace Soulcraft.Entities.Units
{
    /// <summary>
    /// Specifies the different unit AI states.
    /// </summary>
    public enum UnitAIStates
    {
        /// <summary>
        /// A spawn of an enemy.
        /// </summary>
        Spawn,
        /// <summary>
        /// An idle state, nothing planned.
        /// </summary>
        Idle,
        /// <summary>
        /// A walk state to move into any direction.
        /// </summary>
        Walk,
        /// <summary>
        /// An attack state, fight ahead.
        /// </summary>
        Attack,
        /// <summary>
        /// A heal state, restore unit points.
        /// </summary>
        Heal,
        /// <summary>
        /// No state set.
        /// </summary>
        None
    }
}
