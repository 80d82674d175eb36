namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Represents the state of an action button.
    /// </summary>
    public enum ActionButtonState
    {
        /// <summary>
        /// Button states by implicit number from zero; Close is the default.
        /// </summary>
        Close,
        Continue,
        Delete,
        Dollar,
        Equip,
        Euro,
        Free,
        Gold,
        Locked,
        Owned,
        Read,
        Register,
        Souls,
        Unlocked,
        Back,
        Giveup,
        Logout,
        Reset,
        Unequip,
        Upgrade,
        Refresh,
        Play,
        Retry,
        Goldmember,
        Rename,
        Select,
        Create,
        Chapter,
        Skip,
        Targas,
        EssenceLight,
        EssenceFire,
        EssenceEarth,
        EssenceWater,
        EssenceAir,
        Preview,
        Coop,
        Detail,
        Daily,
        Heart,
        /// <summary>
        /// Sign-in states, one for each login provider.
        /// </summary>
        Googlesignin,
        Facebooksignin,
        Soulcraftsignin,
        Report,
        /// <summary>
        /// The states of the social pages, after the others so saved values keep their meaning.
        /// </summary>
        DefensePoints,
        Replace,
        Challenge,
        Befriend,
        Unfriend,
        No,
        ClanJoin,
        ClanCreate,
        Elitediscount
    }
}
