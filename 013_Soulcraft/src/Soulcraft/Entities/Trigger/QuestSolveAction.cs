/*
 * Marks one of the player's quests, named by QuestId, as solved through the quest manager when the
 * trigger action fires. The id is saved as an XML attribute. In full read/write mode only, it is
 * also written to binary streams as a length-prefixed string after the base class data and read
 * back from the same place.
 */
using System.ComponentModel;
using System.IO;
using Soulcraft.Level;
using Soulcraft.Quests;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class QuestSolveAction : TriggerAction
    {
        /// <summary>
        /// XML identifier for the questId
        /// </summary>
        public const string QuestIdProperty = "QuestId";

        /// <summary>
        /// Id of the quest to solve.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Quest which will be solved")]
        public string QuestId
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for the action
        /// </summary>
        public QuestSolveAction() : base() 
        {
            QuestId = "";
        }
        
        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            { 
                if (level != null)
                {
                    if (level.Player != null)
                    {
                        // Runs only when both the level and its player exist. Execute still
                        // returns true if either is missing or the base check fails.
                        level.Player.QuestManager.SolveQuest(QuestId);
                    }
                }
            }
            return true;
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            node.AddAttribute(QuestIdProperty, QuestId);

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            QuestId = node.GetAttribute(QuestIdProperty, false);
        }

        public override void WriteToStream(BinaryWriter writer, Multiplayer.ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Other modes write nothing here, so the reader must pass the same mode or the data
            // that follows would be misread.
            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                writer.Write(QuestId);
            }
        }

        public override void ReadFromStream(BinaryReader reader, Multiplayer.ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                QuestId = reader.ReadString();
            }
        }
    }
}
