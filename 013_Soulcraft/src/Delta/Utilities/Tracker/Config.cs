/*
 * Holds the tracker address, user id, platform and version that every tracked event is stamped
 * with; the constructor leaves the three numbers at zero, which Tracker.Create rejects.
 */
using System;
namespace Delta.Utilities.Tracker
{
	public class Config
    {
        private const string DefaultTrackerUrl = "http://www.tracker-host.example/game/newlogevent.ashx?";

        public string TrackerUrl { get; set; }

        public long UserId { get; set; }

        public int Platform { get; set; }

        public int Version { get; set; }

        public Config()
        {
            TrackerUrl = DefaultTrackerUrl;
            Platform = 0;
            UserId = 0;
            Version = 0;
        }
    }
}
