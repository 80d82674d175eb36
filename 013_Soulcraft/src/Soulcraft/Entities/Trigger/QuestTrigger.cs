using System;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Trigger;
using Soulcraft.Quests;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class QuestTrigger : BaseTrigger
    {
        /// <summary>
        /// XML tag for quest id
        /// </summary>
        private const string QuestIdProperty = "QuestId";

        /// <summary>
        /// XML tag for quest state
        /// </summary>
        private const string QuestStateProperty = "QuestState";

        #region Properties

        /// <summary>
        /// An integer to identifiy the quest.
        /// </summary>
        public string QuestId
        {
            get;
            set;
        }

        /// <summary>
        /// The state of the quest.
        /// </summary>
        public QuestState QuestState
        {
            get;
            set;
        }
        #endregion

        public QuestTrigger() : this(Vector.Zero, null, "", QuestState.Solved) { }

        /// <summary>
        /// Creates a global trigger for the given quest and state.
        /// </summary>
        public QuestTrigger(Vector position, TriggerAction action, string questId, QuestState questState)
            : base()
        {
            // The position and action arguments are ignored; only the quest id and state are kept,
            // and the trigger is always global.
            IsGlobal = true;
            QuestId = questId;
            QuestState = questState;
        }

        public override void Tick()
        {
            if (!IsActive)
            {
                return;
            }
            
            // Start the action when the quest with the specified id has the same progress
            if (ParentLevel.Player != null)
            {
                // Activate runs every tick while the quest has the state and the trigger stays
                // active, so repeat handling rests on Activate and IsActive.
                if (ParentLevel.Player.QuestManager.HasQuestState(QuestId, QuestState))
                {
                    Activate();
                }
            }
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

            childNode.AddAttribute(QuestIdProperty, QuestId);
            childNode.AddAttribute(QuestStateProperty, QuestState.ToString());
            
            return childNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            QuestId = node.GetAttribute(QuestIdProperty, false);
            // Enum.Parse throws on a missing or unknown state name.
            QuestState = (QuestState) Enum.Parse(typeof(QuestState), node.GetAttribute(QuestStateProperty, false));
        }
    }
}
