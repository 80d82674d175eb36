/*
 * Hands a list of quests to the player and activates each one when the trigger action fires. In
 * XML the list is stored under one keyword and is read back only when the version check for 32
 * passes. In binary streams it is carried only in full read/write mode, after the base class data,
 * with reading mirroring the order of writing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Soulcraft.Level;
using Soulcraft.Quests;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class QuestActivateAction : TriggerAction
    {
        /// <summary>
        /// XML identifier for the quest list.
        /// </summary>
        private const string QuestListKeyword = "QuestList";

        /// <summary>
        /// List of quests to add.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Quest which will be given and activated.")]
        public IList<Quest> QuestList
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for the action
        /// </summary>
        public QuestActivateAction() : base() 
        {
            // Starts empty, so Execute has a list to loop over when no quests were configured or
            // the XML load skipped the list.
            QuestList = new List<Quest>();
        }
        
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            { 
                if (level != null)
                {
                    if (level.Player != null)
                    {
                        foreach (Quest quest in QuestList)
                        {
                            // Add the quest to the list and activate it
                            level.Player.QuestManager.AddQuest(quest);
                            // Each quest is added before it is activated by its QuestId. The order
                            // of QuestList decides the order of these calls.
                            level.Player.QuestManager.ActivateQuest(quest.QuestId);
                        }
                    }
                }
            }
            return true;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            info.ListToXml(node, QuestListKeyword, QuestList);

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // When the version check fails, QuestList keeps whatever it already held, which is the
            // empty list for a newly constructed action.
            if (info.CheckVersion(32))
            {
                QuestList = info.ListFromXml<Quest>(node, QuestListKeyword);
            }
        }

        public override void WriteToStream(BinaryWriter writer, Multiplayer.ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Quests are streamed only in Full mode, and other modes carry only the base data.
            // ReadFromStream must be called with the same mode so the reader stays aligned with
            // what was written.
            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                ObjectHelper.ListToStream(writer, mode, QuestList);
            }
        }

        public override void ReadFromStream(BinaryReader reader, Multiplayer.ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                QuestList = ObjectHelper.ListFromStream<Quest>(reader, mode);
            }
        }
    }
}
