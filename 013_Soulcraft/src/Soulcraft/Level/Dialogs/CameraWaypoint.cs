/*
 * Describes one stop on a camera path: a target position, a look direction, the speed used to move
 * there and how long to wait after arriving. The four values are read from and written to
 * attributes of one XML node. The two floats are kept as invariant-culture text, so files read the
 * same under any locale.
 */
using System.ComponentModel;
using Delta.ContentSystem;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Soulcraft.Level.Dialogs
{
    public class CameraWaypoint : IXmlSavable
    {
        #region  Class Constants
        /// <summary>
        /// Element name passed to info.SaveToXml; the four constants below are attribute names
        /// shared by LoadFromXml and SaveToXml, so both sides must keep them identical.
        /// </summary>
        private const string CameraWaypointKeyword = "CameraWaypoint";
        private const string PositionProperty = "Position";
        private const string LookDirectionProperty = "LookDirection";
        private const string SpeedProperty = "Speed";
        private const string WaitTimeProperty = "WaitTime";
        #endregion

        #region  Class Members and Properties
        [Browsable(true)]
        [Category("General")]
        [Description("Target position of camera")]
        public Vector Position
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("General")]
        [Description("Look Direction at  of camera")]
        public Vector LookDirection
        {
            get;
            set;
        }
        
        [Browsable(true)]
        [Category("General")]
        [Description("Movement speed of camera while moving to this waypoint")]
        public float Speed
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("General")]
        [Description("How long the camera remains at waypoint after reaching it")]
        public float WaitTime
        {
            get;
            set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts at Vector.Zero with speed 2 and no wait; neither constructor assigns
        /// LookDirection.
        /// </summary>
        public CameraWaypoint()
            : this(Vector.Zero, 2.0f, 0f)
        {
        }

        public CameraWaypoint(Vector setPosition, float speed, float waitTime)
        {
            Position = setPosition;
            Speed = speed;
            WaitTime = waitTime;
        }
        #endregion

        #region IXmlSavable Interface

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            //unused by using instancemode for load + save
            return -1;
        }

        public void SetIdentifier(int identifier)
        {
            //unused by using instancemode for load + save
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            Position = Vector.FromString(node.GetAttribute(PositionProperty, false));
            LookDirection = Vector.FromString(node.GetAttribute(LookDirectionProperty, false));

            // tmp is reused for both floats; when an attribute is missing or not a valid number,
            // TryParse fails and the property keeps its current value, so a freshly constructed
            // waypoint keeps speed 2 and wait 0.
            float tmp;
            // Parsing with the invariant format reads "1.5" as one and a half even when the
            // machine's culture uses a comma as decimal separator, matching how SaveToXml writes
            // it.
            if (float.TryParse(node.GetAttribute(SpeedProperty, false), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out tmp))
            {
                Speed = tmp;
            }

            if (float.TryParse(node.GetAttribute(WaitTimeProperty, false), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out tmp))
            {
                WaitTime = tmp;
            }
        }

        /// <summary>
        /// Saves this configuration file in the specified xml parent node
        /// </summary>
        /// <param name="parentNode">The xml parent node</param>
        /// <param name="info">XmlSaveInfo</param>
        /// <returns>Returns the new xml node which contains the saved data</returns>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // The node is created under parentNode first, then receives the four attributes and is
            // returned to the caller.
            XmlNode node = info.SaveToXml<CameraWaypoint>(parentNode, CameraWaypointKeyword, this);
            node.AddAttribute(PositionProperty, Position.ToString());
            node.AddAttribute(LookDirectionProperty, LookDirection.ToString());
            // Invariant formatting stores a speed of 2.5 as "2.5", which the invariant parse in
            // LoadFromXml reads back unchanged.
            node.AddAttribute(SpeedProperty, Speed.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(WaitTimeProperty, WaitTime.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat));
            return node;
        }
        #endregion
    }
}
