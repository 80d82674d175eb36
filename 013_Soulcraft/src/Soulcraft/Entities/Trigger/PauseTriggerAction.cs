/*
 * Changes the level's pause and freeze flags when the trigger action fires, either flipping each
 * selected flag or forcing it to one stored value. Four boolean settings choose which flags are
 * touched and how. SaveToXml writes them as XML attributes under the constant names, and
 * LoadFromXml parses them back under the same names, so the two methods must stay in step.
 */
using System.ComponentModel;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Engine;
using Delta.Rendering;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class PauseTriggerAction : TriggerAction
    {
        // XML tags to save pause und unpause properties
        private const string SwitchPauseProperty = "SwitchPause";
        private const string SwitchFreezeProperty = "SwitchFreeze";
        private const string ToggleProperty = "Toggle";
        private const string WantedStateProperty = "WantedState";
 
        #region Properties
        [Browsable(true)]
        [Category("TriggerAction")]
        [Description("If Pause should be affected by toggle/switch")]
        public bool SwitchPause
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("TriggerAction")]
        [Description("If Freeze should be affected by toggle/switch")]
        public bool SwitchFreeze
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("TriggerAction")]
        [Description("If Pause/Freeze should be toggled, or directly set to WantedState")]
        public bool Toggle
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("TriggerAction")]
        [Description("State to which Pause/Freeze should be set (only if Toggle is false)")]
        public bool WantedState
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// With these defaults only the freeze flag is touched, and it is toggled: a newly placed
        /// action flips IsFreezed and leaves IsPaused alone. WantedState is ignored while Toggle is
        /// true.
        /// </summary>
        public PauseTriggerAction()
        {
            SwitchPause = false;
            SwitchFreeze = true;
            Toggle = true;
            WantedState = false;
        }

        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            {
                if (level != null)
                {
                    if (SwitchPause)
                    {
                        // With Toggle true the current value is inverted, so an unpaused level
                        // becomes paused. With Toggle false both selected flags are set to the
                        // same WantedState, so one action cannot set pause and freeze to different
                        // values.
                        level.IsPaused = Toggle ? !level.IsPaused : WantedState;
                    }
                    // This is checked independently of SwitchPause, so when both are set each flag
                    // flips from its own current value. For example, a paused but not frozen level
                    // with Toggle on ends up unpaused and frozen.
                    if (SwitchFreeze)
                    {
                        level.IsFreezed = Toggle ? !level.IsFreezed : WantedState;
                    }
                }
            }
            // Returns true even when the base check fails or level is null, so callers cannot tell
            // from the result whether a flag changed.
            return true;
        }

        /// <summary>
        /// Saves this object to the given xml node.
        /// </summary>
        /// <param name="parentNode">Xml node to store the information in.</param>
        /// <param name="info">Further informations about the serialization.</param>
        /// <returns>An xml node containing all information stored in this object.</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode childNode = base.SaveToXml(parentNode, info);

            childNode.AddAttribute(SwitchPauseProperty, SwitchPause.ToString());
            childNode.AddAttribute(SwitchFreezeProperty, SwitchFreeze.ToString());
            childNode.AddAttribute(ToggleProperty, Toggle.ToString());
            childNode.AddAttribute(WantedStateProperty, WantedState.ToString());

            return childNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // bool.Parse accepts the True and False text that bool.ToString writes in SaveToXml.
            // Any other text makes it throw, and a null string makes it throw
            // ArgumentNullException.
            SwitchPause = bool.Parse(node.GetAttribute(SwitchPauseProperty, false));
            SwitchFreeze = bool.Parse(node.GetAttribute(SwitchFreezeProperty, false));
            Toggle = bool.Parse(node.GetAttribute(ToggleProperty, false));
            WantedState = bool.Parse(node.GetAttribute(WantedStateProperty, false));
        }
    }
}
