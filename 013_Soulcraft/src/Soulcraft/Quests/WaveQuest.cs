/*
 * A quest that is solved once its linked wave trigger reports that it has finished. The trigger is
 * stored as an XML reference rather than inline data. Both saving and loading resolve it through a
 * callback registered on info, since the trigger may not exist yet while the quest node is being
 * handled.
 */
using System.Collections.Generic;
using Soulcraft.Entities.Trigger;
using Soulcraft.Quests.Events;
using Delta.Utilities.Xml;

namespace Soulcraft.Quests
{
    /// <summary>
    /// A quest, that gets fullfiled, after the wave has passed.
    /// </summary>
    public class WaveQuest : Quest
    {
        /// <summary>
        /// Wave that need to finish
        /// </summary>
        public WaveTrigger WaveTrigger;

        private string WaveTriggerReferenceKeyword = "WaveTriggerReference";

        /// <summary>
        /// Create a WaveQuest.
        /// </summary>
        public WaveQuest() : base()
        {
            WaveTrigger = null;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            if (WaveTrigger != null)
            {
                // Needs to be finished later, because during this method call the trigger might not be loaded yet.
                info.AddFinishedCallback(delegate (XmlInfo finishedInfo) { finishedInfo.ReferenceToXml(node, WaveTriggerReferenceKeyword, WaveTrigger); });
            }

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // The callback is registered even when no reference was saved; it reads the child node
            // only when it runs, and WaveTrigger stays null if there is none.
            info.AddFinishedCallback(delegate (XmlInfo finishedInfo)
            {
                XmlNode refNode = node.GetChild(WaveTriggerReferenceKeyword);
                if (refNode != null)
                {
                    WaveTrigger = finishedInfo.ReferenceFromXml<WaveTrigger>(refNode);
                }
            });
        }

        public override void ProcessEvents(List<QuestEvent> eventList)
        {
            base.ProcessEvents(eventList);

            if (State != QuestState.Active)
            {
                return;
            }

            foreach (QuestEvent evt in eventList)
            {
                SecondElapsedEvent secondEvent = evt as SecondElapsedEvent;
                // The trigger is checked only when a SecondElapsedEvent arrives, so the quest is
                // solved up to a second after the wave ends; with no trigger it can end only
                // through the base timeout or through the manager.
                if (secondEvent != null)
                {
                    if (WaveTrigger != null)
                    {
                        if (WaveTrigger.IsFinished)
                        {
                            State = QuestState.Solved;
                            return;
                        }
                    }
                }
            }
        }
    }
}
