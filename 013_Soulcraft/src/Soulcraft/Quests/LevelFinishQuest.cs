/*
 * A quest that is solved when a level-end event reports the configured level number and, unless
 * NeedToWin is false, a won level. It extends Quest with two settings. These are written to XML
 * attributes and to the full-mode binary stream after the base fields. Level-end events are
 * checked only after the base timeout handling has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Delta.Utilities.Xml;
using Soulcraft.Multiplayer;
using Soulcraft.Quests.Events;

namespace Soulcraft.Quests
{
    /// <summary>
    /// Quest to finish with a certain level.
    /// </summary>
    public class LevelFinishQuest : Quest
    {
        /// <summary>
        /// Attribute names shared by SaveToXml and LoadFromXml; renaming one stops previously saved
        /// XML from loading these values.
        /// </summary>
        private const string NeedToWinProperty = "NeedToWin";
        private const string LevelNumberProperty = "LevelNumber";

        /// <summary>
        /// If you need to win the level.
        /// </summary>
        [Browsable(true)]
        [Category("LevelFinishQuest")]
        [Description("If you need to win the level (leave true)")]
        public bool NeedToWin { get; set; }
        /// <summary>
        /// Which level you need to finish.
        /// </summary>
        [Browsable(true)]
        [Category("LevelFinishQuest")]
        [Description("Which level you need to finish")]
        public int LevelNumber { get; set; }

        /// <summary>
        /// Create a LevelFinishQuest.
        /// </summary>
        public LevelFinishQuest() : base()
        {
            LevelNumber = 0;
            // Defaults are level 0 with a win required.
            NeedToWin = true;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            node.AddAttribute(NeedToWinProperty, NeedToWin.ToString());
            // Invariant culture keeps the number parseable by the matching Int32.Parse in
            // LoadFromXml under any locale.
            node.AddAttribute(LevelNumberProperty, LevelNumber.ToString(CultureInfo.InvariantCulture.NumberFormat));

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // These reads have no version check, unlike several base fields, and Boolean.Parse
            // throws on text that is not a boolean string.
            NeedToWin = Boolean.Parse(node.GetAttribute(NeedToWinProperty));
            LevelNumber = Int32.Parse(node.GetAttribute(LevelNumberProperty), CultureInfo.InvariantCulture.NumberFormat);
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Other modes write nothing here, as ReadFromStream reads nothing. The write order
            // must match its read order, or later stream data is misread.
            if (mode == ReadWriteMode.Full)
            {
                writer.Write(NeedToWin);
                writer.Write(LevelNumber);
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                NeedToWin = reader.ReadBoolean();
                LevelNumber = reader.ReadInt32();
            }
        }

        public override void ProcessEvents(List<QuestEvent> eventList)
        {
            base.ProcessEvents(eventList);

            // Base processing runs first, so a timeout that solved or failed the quest in this
            // same batch skips the level checks.
            if (State != QuestState.Active)
            {
                return;
            }

            foreach (QuestEvent evt in eventList)
            {
                LevelEndEvent levelEvent = evt as LevelEndEvent;
                if (levelEvent != null)
                {
                    // With NeedToWin true and LevelWon false the event is skipped; with NeedToWin
                    // false a lost level also counts.
                    if (NeedToWin == false || levelEvent.LevelWon == true)
                    {
                        if (LevelNumber == levelEvent.LevelNumber)
                        {
                            State = QuestState.Solved;
                            // Solving stops at the first matching event, so the rest of the list
                            // is not examined.
                            return;
                        }
                    }
                }
            }
        }
    }
}
