using System.Collections.Generic;

namespace Soulcraft.Social.LadderSystem
{
    /// <summary>
    /// Tells which league players are new to the own player: those who attacked the own
    /// character in the ladder's events.
    /// </summary>
    public class LeagueNotificationManager
    {
        #region Properties

        private static LeagueNotificationManager instance;

        public static LeagueNotificationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LeagueNotificationManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Pairs of user id and character id, one for each attack on the own character.
        /// </summary>
        public List<long[]> LatestUpdates
        {
            get
            {
                List<long[]> updates = new List<long[]>();
                LadderContainer ladder = Program.RootScene.LadderContainer;
                foreach (LadderEvent evt in ladder.LadderEvents)
                {
                    if (evt.UserId2 == ladder.OwnPlayer.UserId && evt.CharacterId2 == ladder.OwnPlayer.CharacterId)
                    {
                        updates.Add(new long[] { evt.UserId1, evt.CharacterId1 });
                    }
                }
                return updates;
            }
        }

        #endregion
    }
}
