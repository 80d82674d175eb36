/*
 * Reward kinds and progress states for bet quests. Both enums keep 0 for an unset value
 * (Undefined, Unassigned), so a default-initialized field reads as unset.
 */
using Delta.Utilities;

namespace Soulcraft.Campaign.Bet
{
    #region constant enums
    public enum BetQuestRewardType : int
    {
        Undefined = 0,
        EssenceLight = 1,
        EssenceFire = 2,
        EssenceEarth = 3,
        EssenceWater = 4,
        EssenceAir = 5,
        Item = 6,
        EpicItem = 7
    }

    public enum BetQuestState
    {
        Unassigned = 0,
        Initial = 1,
        Available = 2,
        Won = 3,
        Defeat = 4,
        Final = 5
    }

    #endregion
}
