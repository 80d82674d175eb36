/*
 * Records one play session: the platform, the UTC start time taken at construction and, once
 * EndSession runs, the length in whole seconds. All three are written as invariant-culture
 * attributes of a SessionData element. The setters are private, so outside the constructors only
 * EndSession and LoadFromXml change these values.
 */
using System;
using System.Globalization;
using Delta.Utilities.Xml;

namespace Soulcraft.Player
{
    public class SessionData : IXmlSavable
    {
        public const string SessionDataKeyword = "SessionData";
        private const string DeviceIdProperty = "DeviceId";
        private const string StartTimeProperty = "StartTime";
        private const string SessionLengthProperty = "SessionLength";

        public GamePlatform DeviceId { get; private set; }
        public DateTime StartTime { get; private set; }
        public int SessionLength { get; private set; }

        public SessionData()
        {
            DeviceId = GamePlatform.PC;
            // Start and end both use UtcNow, so the length does not shift when the local clock
            // changes, for example for daylight saving.
            StartTime = DateTime.UtcNow;
            SessionLength = 0;
        }

        public SessionData(GamePlatform deviceId) : this()
        {
            DeviceId = deviceId;
        }

        public void EndSession()
        {
            // The int cast drops fractions, so a session of 90.8 seconds stores 90. A later call
            // overwrites the length with the time since the start.
            SessionLength = (int)(DateTime.UtcNow - StartTime).TotalSeconds;
        }

        #region IXmlSavable Members

        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml<SessionData>(parentNode, SessionDataKeyword, this);

            // The platform is saved as its integer value and cast back to GamePlatform on load.
            node.AddAttribute(DeviceIdProperty, ((int)DeviceId).ToString(CultureInfo.InvariantCulture.NumberFormat));
            // The invariant general pattern keeps whole seconds only and no UTC marker, so a
            // parsed StartTime comes back with an unspecified kind.
            node.AddAttribute(StartTimeProperty, StartTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
            node.AddAttribute(SessionLengthProperty, SessionLength.ToString(CultureInfo.InvariantCulture.NumberFormat));

            return node;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            DeviceId = (GamePlatform)int.Parse(node.GetAttribute(DeviceIdProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            StartTime = DateTime.Parse(node.GetAttribute(StartTimeProperty, false), CultureInfo.InvariantCulture.DateTimeFormat);
            SessionLength = int.Parse(node.GetAttribute(SessionLengthProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        }

        #endregion
    }
}
