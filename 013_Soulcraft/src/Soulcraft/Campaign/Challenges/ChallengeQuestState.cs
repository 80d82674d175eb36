namespace Soulcraft.Campaign.Challenges
{
    /// <summary>
    /// Represents states of a challenge quest.
    /// </summary>
    public enum ChallengeQuestState
    {
        /// <summary>
        /// Implicit values from zero; Initial is the default, so inserting members renumbers the
        /// later ones.
        /// </summary>
        Initial,
        Won,
        Defeat,
        Final,
        Claimed
    }
}
