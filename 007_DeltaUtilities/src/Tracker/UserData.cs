/*
 * Plain record of one user's id, version, platform, player level and story level, filled by the
 * constructor and kept in writable public fields.
 */
using System;

namespace Delta.Utilities.Tracker
{
	public class UserData
	{
		public long UserId;
		public int Version;
		public int Platform;
		public int Playerlevel;
		public int CurrentStoryLevel;

		public UserData(long userid, int version, int platform, int playerlevel, int currentStoryLevel)
		{
			this.UserId = userid;
			this.Version = version;
			this.Platform = platform;
			this.Playerlevel = playerlevel;
			this.CurrentStoryLevel = currentStoryLevel;
		}
	}
}
