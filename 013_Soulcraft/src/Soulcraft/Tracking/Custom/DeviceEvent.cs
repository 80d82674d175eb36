/*
 * Builds a tracking event from a device id, app version, platform and event type, turns it into a
 * key-value post string, and sends it to a fixed tracker address. The two static helpers gather
 * the current device id, the short int form of the running version and the platform number, and
 * differ only in the event type they pass, 0 or 1.
 */
using System.Text;
using static Delta.Platforms.MonoDroid.SystemInformation;
using Delta.Utilities.Tracker;
using Delta.Utilities.Helpers;

namespace Soulcraft.Tracking.Custom
{
    public class DeviceEvent : IEvent
    {
        public const string DeviceTrackerUrl = "http://tracker.example/game/devicetracker.ashx?";

        /// <summary>Persistent device id.</summary>
        public long DeviceId;

        /// <summary>Application Version Number.</summary>
        public int Version;

        /// <summary>Platform Id (Android/iOS).</summary>
        public int Platform;

        /// <summary>Event id (OpenedRegister, Login).</summary>
        public int EventType;

        public DeviceEvent(long deviceId, int version, int platform, int eventType)
        {
            this.DeviceId = deviceId;
            this.Version = version;
            this.Platform = platform;
            this.EventType = eventType;
        }

        /// <summary>
        /// Field order is did, ver, pla, et; only the first call passes false as its last argument,
        /// and the other three pass true.
        /// </summary>
        public string ToPostString()
        {
            var stringBuilder = new StringBuilder();
            EventHelper.AppendData(stringBuilder, "did", DeviceId.ToString(), false);
            EventHelper.AppendData(stringBuilder, "ver", Version.ToString(), true);
            EventHelper.AppendData(stringBuilder, "pla", Platform.ToString(), true);
            EventHelper.AppendData(stringBuilder, "et", EventType.ToString(), true);
            return stringBuilder.ToString();
        }

        public static bool TrackOpenedRegisterScreen()
        {
            var evt = new DeviceEvent(
                DeviceIdentifier.Value,
                VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion),
                (int)SoulcraftVersionInfo.PlatformHelper.GetPlatform().Platform,
                0);
            // Returns the result of SimpleTracker.SendData unchanged.
            return SimpleTracker.SendData(DeviceTrackerUrl, evt);
        }

        public static bool TrackLoginOrRegister()
        {
            var evt = new DeviceEvent(
                DeviceIdentifier.Value,
                VersionHelper.ToShortInt(SoulcraftVersionInfo.SoulcraftVersion.CurrentVersion),
                (int)SoulcraftVersionInfo.PlatformHelper.GetPlatform().Platform,
                1);
            // Same fields as TrackOpenedRegisterScreen, except event type 1 instead of 0.
            return SimpleTracker.SendData(DeviceTrackerUrl, evt);
        }
    }
}
