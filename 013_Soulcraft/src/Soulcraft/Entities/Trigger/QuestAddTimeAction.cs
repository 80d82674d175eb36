/*
 * Adds an amount of time, described as seconds, to one of the player's quests, named by QuestId,
 * when the trigger action fires. The id and the amount are stored as XML attributes. In full
 * read/write mode they also go to binary streams as a string followed by a 32-bit integer, after
 * the base class data. WriteToStream and ReadFromStream must keep that order.
 */
using System;
using System.ComponentModel;
using System.IO;
using Soulcraft.Level;
using Soulcraft.Quests;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class QuestAddTimeAction : TriggerAction
    {
        /// <summary>
        /// XML identifier for the questId
        /// </summary>
        public const string QuestIdProperty = "QuestId";

        /// <summary>
        /// XML identifier for the amount of time to add
        /// </summary>
        public const string TimeAmountProperty = "TimeAmount";

        /// <summary>
        /// Id of the quest to add time.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Quest which will get more time")]
        public string QuestId
        {
            get;
            set;
        }

        /// <summary>
        /// Amount of time to add for the action.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Seconds to add for the quest.")]
        public int TimeAmount
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for the action
        /// </summary>
        public QuestAddTimeAction() : base() 
        {
            QuestId = "";
            // A newly placed action adds 30 once its QuestId is set.
            TimeAmount = 30;
        }
        
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            { 
                if (level != null)
                {
                    if (level.Player != null)
                    {
                        // TimeAmount is passed unchanged, so a negative value reaches
                        // AddTimeToQuest as it is. The quest manager does the lookup of QuestId.
                        level.Player.QuestManager.AddTimeToQuest(QuestId, TimeAmount);
                    }
                }
            }

            return true;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            node.AddAttribute(QuestIdProperty, QuestId);
            // Written with ToString and read back by Convert.ToInt32, both using the current
            // culture, so a value like 30 round-trips as the text 30.
            node.AddAttribute(TimeAmountProperty, TimeAmount.ToString());

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            QuestId = node.GetAttribute(QuestIdProperty, false);
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
            // is not an integer.
            TimeAmount = Convert.ToInt32(node.GetAttribute(TimeAmountProperty, false));
        }

        public override void WriteToStream(BinaryWriter writer, Multiplayer.ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                // BinaryWriter writes the string with a length prefix, which ReadString reads
                // back, and then writes four bytes for the int read by ReadInt32.
                writer.Write(QuestId);
                writer.Write(TimeAmount);
            }
        }

        public override void ReadFromStream(BinaryReader reader, Multiplayer.ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                QuestId = reader.ReadString();
                TimeAmount = reader.ReadInt32();
            }
        }
    }
}
