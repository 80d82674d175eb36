/*
 * Carries one tracker event and turns it into a URL query string of short key=value pairs. The
 * user id, version and platform are copied in at construction. The timestamp is sent as an age,
 * computed at the moment the string is built rather than when the event was created.
 */
using System;
using System.Text;
using Delta.Utilities.Helpers;
namespace Delta.Utilities.Tracker
{
	public class Event : IEvent
    {
        public long UserId;
        public long TimeStamp;
        public int Version;
        public int Platform;
        public int EventType;
        public int PlayerLevel;
        public int Amount;
        public int Param1;
        public int Param2;
        public string Param3;
        public string CustomIp;

        public Event(long userid, long timestamp, int version, int platform, int eventype, int playerlevel, int amount, int param1, int param2, string param3, string customIp)
        {
            UserId = userid;
            TimeStamp = timestamp;
            Version = version;
            Platform = platform;
            EventType = eventype;
            PlayerLevel = playerlevel;
            Amount = amount;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
            CustomIp = customIp;
        }		

        /// <summary>
        /// Writes one escaped pair; only the first pair is written without a leading "&amp;", so
        /// the result reads like "uid=5&amp;td=120&amp;ver=3...". A null value is written as an
        /// empty value.
        /// </summary>
        private void AppendData(StringBuilder builder, string key, string val, bool withPrefix)
        {
            try
            {
                if (withPrefix)
                    builder.Append("&");
                builder.Append(Uri.EscapeUriString(key));
                builder.Append("=");
                builder.Append(Uri.EscapeUriString(val ?? ""));
            }
            catch
            {
                // Any failure while escaping or appending is rethrown with this one message, so
                // the original exception type is not visible to callers.
                throw new System.Exception("UTF-8 not supported");
            }
        }

        public string ToPostString()
        {
            StringBuilder builder = new StringBuilder();
            AppendData(builder, "uid", UserId.ToString(), false);			
            // Sends the time elapsed since TimeStamp, not the timestamp itself: an event stamped
            // at 10000 ms and serialised at 12500 ms gives td=2500.
            AppendData(builder, "td", (TimeHelper.TotalMilliseconds - TimeStamp).ToString(), true);

            AppendData(builder, "ver", Version.ToString(), true);
            AppendData(builder, "pla", Platform.ToString(), true);
            AppendData(builder, "et", EventType.ToString(), true);
            AppendData(builder, "pl", PlayerLevel.ToString(), true);
            AppendData(builder, "amt", Amount.ToString(), true);
            AppendData(builder, "p1", Param1.ToString(), true);
            AppendData(builder, "p2", Param2.ToString(), true);
            AppendData(builder, "p3", Param3, true);
            // The ip pair is added only when CustomIp is non-empty; Tracker.TrackEvent passes an
            // empty string, so those events never carry it. CustomIp must not be null here,
            // because Equals is called on it.
            if (!CustomIp.Equals(""))
                AppendData(builder, "ip", CustomIp, true);

            return builder.ToString();
        }
    }
}
