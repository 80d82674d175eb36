/*
 * Holds a friend's daily challenge score, time and yesterday's rank, serialized as one Int64
 * followed by four Int32 fields in the same order both ways.
 */
using System.IO;
using Delta.Utilities.Authentication;

namespace Soulcraft.Social.LadderSystem
{
	public class DailyChallengeFriend
	{
		public long UserId;
		public int Score;
		public int Seconds;
		public int YesterdayRank;
		public int YesterdayRankCount;

		public float RankPercentage
		{
			get
			{
				// Rank 1 of 50 gives 0 and rank 26 of 50 gives 50; a missing rank or count gives
				// 100.
				if (YesterdayRankCount > 0 && YesterdayRank > 0) {
					return ((YesterdayRank - 1.0f) / YesterdayRankCount) * 100;
				} else {
					return 100;
				}
			}
		}

		public DailyChallengeFriend ()
		{
		}

		public void WriteToStream (BinaryWriter writer)
		{
			writer.Write (this.UserId);
			writer.Write (this.Score);
			writer.Write (this.Seconds);
			writer.Write (this.YesterdayRank);
			writer.Write (this.YesterdayRankCount);
		}

		public void ReadFromStream (BinaryReader reader)
		{
			this.UserId = reader.ReadInt64 ();
			this.Score = reader.ReadInt32 ();
			this.Seconds = reader.ReadInt32 ();
			this.YesterdayRank = reader.ReadInt32 ();
			this.YesterdayRankCount = reader.ReadInt32 ();
		}
	}
}
