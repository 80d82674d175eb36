/*
 * Holds tracker settings: endpoint URL, user id, platform and version. A new instance starts with
 * the built-in URL, which ends in '?', and every numeric setting at zero.
 */
using System;

namespace Delta.Utilities.Tracker
{
	public class Config
	{
        public string TrackerUrl { get; set; }
        public long UserId { get; set; }
        public int Platform { get; set; }
        public int Version { get; set; }

        public Config()
        {
            this.TrackerUrl = "http://www.tracker.example/game/newlogevent.ashx?";
            this.Platform = 0;
            this.UserId = 0L;
            this.Version = 0;
        }

		private const string DefaultTrackerUrl = "http://www.tracker.example/game/newlogevent.ashx?";
    }
}
