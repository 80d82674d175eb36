namespace Soulcraft.Level
{
    /// <summary>
    /// Represents the different difficulty types.
    /// </summary>
    public enum DifficultyType
    {
        /// <summary>
        /// Easy type.
        /// </summary>
        Easy, 
        /// <summary>
        /// Medium type.
        /// </summary>
        Medium, 
        /// <summary>
        /// Hard type.
        /// </summary>
        Hard, 
        //Levels between Hard and Insane
        /// <summary>
        /// Very hard type.
        /// </summary>
        VeryHard,
        /// <summary>
        /// Insane type.
        /// </summary>
        Insane,
        /// <summary>
        /// Tutorial type.
        /// </summary>
        Tutorial
    }
}
