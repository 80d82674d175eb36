using System.Globalization;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    /// <summary>
    /// A global trigger that runs its action once the given number of seconds has passed since
    /// the level started or the trigger was reset.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class TimedTrigger : BaseTrigger
    {
        private const string TriggerTimeProperty = "TriggerTime";

        private float passedTime;

        /// <summary>
        /// Seconds after which the action runs.
        /// </summary>
        public float TriggerTime { get; set; }

        public TimedTrigger() : this(Vector.Zero, null, 0f) { }

        public TimedTrigger(Vector position, TriggerAction action, float triggerTime)
            : base(position, action)
        {
            IsGlobal = true;
            TriggerTime = triggerTime;
        }

        /// <summary>
        /// Arms the trigger again and starts counting from zero.
        /// </summary>
        public void Reset()
        {
            passedTime = 0f;
            IsActive = true;
        }

        public override void Tick()
        {
            if (!IsActive)
            {
                return;
            }

            passedTime += BralaVan.Time.Delta;
            if (passedTime >= TriggerTime)
            {
                Activate();
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode childNode = base.SaveToXml(parentNode, info);
            childNode.AddAttribute(TriggerTimeProperty, TriggerTime.ToString(CultureInfo.InvariantCulture.NumberFormat));
            return childNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            TriggerTime = float.Parse(node.GetAttribute(TriggerTimeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
