using Delta;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;

using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.Social.LadderSystem;

namespace Soulcraft.Social
{
    /// <summary>
    /// Helper Class for all methods related to Social Interaction
    /// </summary>
    public static class SocialHelper
    {
        #region leagues factors and sizes
        private static float[] leagueFactor = null;
        /// <summary>
        /// Gets the League factors.
        /// </summary>
        public static float[] LeagueFactor
        {
            get
            {
                if (SocialHelper.leagueFactor == null)
                {
                    // Built on first access and shared afterward; callers get the same array and
                    // can change it for all.
                    leagueFactor = new float[] { 2.0f, 1.80f, 1.70f, 1.60f, 1.50f, 1.40f, 1.20f, 1.0f, 1.0f, 1.0f };
                }
                return leagueFactor;
            }
        }

        /// <summary>
        /// The amount of ladders per league, can be used to determine whether a max rank has been reached
        /// </summary>
        public static int[] LeagueSizes = new int[] { 10, 10, 10, 10, 9, 8, 6, 5, 10, 5 };      
        #endregion
        
        #region Get Actual Challenge result without null        
        // there might be results like youth kills youth which result in NotChallenged and results like attacSuccesful/DefenseDidntKill which result in
        // a certain Win / loose / draw

        /// <summary>
        /// // there might be results like youth kills youth which result in NotChallenged and results like attacSuccesful/DefenseDidntKill which result in a certain Win / loose / draw
        /// This method changes Results to the specific Challenge Result types
        /// </summary>
        /// <param name="intermediateResult">The result as it came out of the challenge.</param>
        /// <returns>Victory, Draw, Defeat or NotChallenged.</returns>
        public static ChallengeResult GetFinalChallengeResult(ChallengeResult intermediateResult)
        {
            // Intermediate outcomes are folded into the three final ones; for instance DefenseWon
            // counts as a Draw, not a Defeat.
            switch (intermediateResult)
            {
                case ChallengeResult.Victory:
                case ChallengeResult.AttackWon:
                    return ChallengeResult.Victory;

                case ChallengeResult.Draw:
                case ChallengeResult.DefenseWon:
                    return ChallengeResult.Draw;

                case ChallengeResult.Defeat:
                case ChallengeResult.DefenseLost:
                case ChallengeResult.AttackLost:
                    return ChallengeResult.Defeat;
            }

            // Every other value, including NotChallenged itself, maps to NotChallenged.
            return ChallengeResult.NotChallenged;
        }
        #endregion
    }
}
