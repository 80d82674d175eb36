namespace Soulcraft.Social.LadderSystem
{
    /// <summary>
    /// Represents challangeResults.
    /// </summary>
    public enum ChallengeResult
    {
        /// <summary>
        /// Chellange still running.
        /// </summary>
        NotChallenged = 0, 

        /// <summary>
        /// Challenge was finished and won on attack side.
        /// </summary>
        AttackWon = 1, 
        /// <summary>
        /// Challenge was finished and lost on attack side.
        /// </summary>
        AttackLost = 2, 
        /// <summary>
        /// Challenge was finished and won on defense side.
        /// </summary>
        DefenseWon = 3, 
        /// <summary>
        /// Challenge was finished and lost on defense side.
        /// </summary>
        DefenseLost = 4,

        /// <summary>
        /// Challenge was finished and won on your side.
        /// </summary>
        Victory = 5,
        /// <summary>
        /// Challenge was finished and lost on your side.
        /// </summary>
        Defeat = 6,
        /// <summary>
        /// Challenge is a draw.
        /// </summary>
        Draw = 7
    }
}
