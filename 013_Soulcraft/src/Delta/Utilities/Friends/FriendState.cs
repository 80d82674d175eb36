/*
 * Lists friendship states; Unknown is 0 and so the default value.
 */
namespace Delta.Utilities.Friends
{
    public enum FriendState
    {
        Unknown,
        InvitePending,
        YouAreInvited,
        Befriended,
        Blocked,
        Declined
    }
}
