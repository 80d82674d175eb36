using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Soulcraft.Quests.Events;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using Soulcraft.I18n;
using Soulcraft.Multiplayer;

using Globalization = System.Globalization;

namespace Soulcraft.Quests
{
    /// <summary>
    /// A quest the player needs to complete.
    /// </summary>
    public class Quest : IXmlSavable, INetworkData
    {
        /// <summary>
        /// Xml-Keyword.
        /// </summary>
        public const string QuestKeyword = "Quest";

        private const string QuestIdProperty = "QuestId";
        private const string FollowUpQuestIdProperty = "FollowUpQuestId";
        private const string QuestNameProperty = "QuestName";
        private const string TimeoutProperty = "Timeout";
        private const string SolveOnTimeoutProperty = "SolveOnTimeout";
        private const string RewardTypeProperty = "RewardType";
        private const string RewardLevelProperty = "RewardLevel";
        private const string RewardBaseLevelProperty = "RewardBaseLevel";
        private const string StateProperty = "State";
        private const string EndLevelProperty = "EndLevel";
        private const string RemoveOnLevelEndProperty = "RemoveOnLevelEnd";
        private const string QuestTypeProperty = "QuestType";

        /// <summary>
        /// Quest identifier.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Quest identifier. Must be globally unique.")]
        public string QuestId { get; set; }
        /// <summary>
        /// Name of quest, which needs to be localized.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Name of Quest as displayed ingame")]
        public string QuestName { get; set; }
        /// <summary>
        /// QuestId of the quest which gets activated once this quest is solved.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("Id of Quest which gets activated, once this quest is solved")]
        public string FollowUpQuestId { get; set; }
        /// <summary>
        /// XpCode given, when quest is finished.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("How many Xp points this quest rewards when solved (in steps).")]
        public QuestRewardLevel RewardLevel { get; set; }
        /// <summary>
        /// Defines the reward base level. This is the level all rewards will be scaled to. This will implicitly scale the reward according to given RewardLevel.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("This scaled given reward to given baselevel.")]
        public int RewardBaseLevel { get; set; }

        /// <summary>
        /// Type of the given item.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("What type of reward is given on quest solve.")]
        public QuestRewardType RewardType { get; set; }

        /// <summary>
        /// Current quest state.
        /// </summary>
        [Browsable(false)]
        public QuestState State { get; protected set; }

        /// <summary>
        /// If quest is failed, after we sucessfully solved it prevoiusly, determines if this quest is repeatable.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsRepeatableAfterFail
        {
            get
            {
                return true;
            }
        }

        public int questTime;

        /// <summary>
        /// If quest is not finished after X seconds, quest ends (solved or failed, see SolveOnTimeout).
        /// Is neccessary if you want to know if a player survived for a certain amount ot time etc.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("If this quest is over after given time in seconds.")]
        public int Timeout { get; set; }

        /// <summary>
        /// Define what happens after timeout.
        /// True if quest is solved, false if quest is failed after timeout.
        /// Only neccessary if Timeout is set.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("If quest is solved or failed after timeout.")]
        public bool SolveOnTimeout { get; set; }

        /// <summary>
        /// End the level with victory or defeat, depending on if the quest was solved or failed.
        /// </summary>
        [Browsable(true)]
        [Category("Quest")]
        [Description("If enabled, solving or failing the quest will also end the current level with victory or defeat.")]
        public bool EndLevel { get; set; }

        [Browsable(true)]
        [Category("Quest")]
        [Description("If quest should be removed on level end.")]
        public bool RemoveOnLevelEnd { get; set; }

        [Browsable(true)]
        [Category("Quest")]
        [Description("Type of the quest (For the effect to show)")]
        public QuestType QuestType { get; set; }

        /// <summary>
        /// Create a new quest.
        /// </summary>
        public Quest()
        {
            State = QuestState.Inactive;
            QuestId = "";
            QuestName = "";
            FollowUpQuestId = "";
            RewardBaseLevel = 1;
            RewardLevel = QuestRewardLevel.NoReward;
            RewardType = QuestRewardType.Random;
            EndLevel = false;
            RemoveOnLevelEnd = true;
        }

        /// <summary>
        /// Process the given events.
        /// </summary>
        /// <param name="eventList">Events.</param>
        public virtual void ProcessEvents(List<QuestEvent> eventList)
        {
            if (State != QuestState.Active)
            {
                return;
            }

            foreach (QuestEvent evt in eventList)
            {
                if (evt is SecondElapsedEvent && Timeout > 0)
                {
                    questTime++;

                    if (questTime >= Timeout)
                    {
                        State = SolveOnTimeout ? QuestState.Solved : QuestState.Failed;
                    }
                }
            }
        }

        /// <summary>
        /// Get the string which gets displayed ingame
        /// </summary>
        /// <returns>string to display.</returns>
        public virtual string GetDisplayName()
        {
            if (Timeout > 0 && questTime <= Timeout && State == QuestState.Active)
            {
                return Language.Get(QuestName) + " (" + ValueHelper.SecondsToTime(Timeout - questTime) + ")";
            }
            else
            {
                return Language.Get(QuestName);
            }
        }

        public virtual void InitializeQuest()
        {
            questTime = 0;
        }

        /// <summary>
        /// Set quest state.
        /// </summary>
        /// <param name="state">New quest state.</param>
        public virtual void SetState(QuestState state)
        {
            if (state == QuestState.Active)
            {
                InitializeQuest();
            }
            State = state;
        }

        /// <summary>
        /// Set identifier for this object.
        /// To be used by LoadFromXml on references.
        /// Do not use this after you set it once!
        /// </summary>
        public void SetIdentifier(int identifier)
        {

        }

        /// <summary>
        /// Get identifier for a reference partner.
        /// For references only.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Save the obj in given XmlNode.
        /// </summary>
        /// <param name="parentNode">Parent node to save obj to.</param>
        /// <param name="info">Additional xml info.</param>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, QuestKeyword, this);
            node.AddAttribute(QuestIdProperty, QuestId);
            node.AddAttribute(FollowUpQuestIdProperty, FollowUpQuestId);
            node.AddAttribute(QuestNameProperty, QuestName);
            node.AddAttribute(StateProperty, State.ToString());
            node.AddAttribute(RewardLevelProperty, RewardLevel.ToString());
            node.AddAttribute(RewardTypeProperty, RewardType.ToString());
            node.AddAttribute(RewardBaseLevelProperty, RewardBaseLevel.ToString(Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(TimeoutProperty, Timeout.ToString(Globalization.CultureInfo.InvariantCulture.NumberFormat));
            node.AddAttribute(SolveOnTimeoutProperty, SolveOnTimeout.ToString());
            node.AddAttribute(EndLevelProperty, EndLevel.ToString());
            node.AddAttribute(RemoveOnLevelEndProperty, RemoveOnLevelEnd.ToString());
            node.AddAttribute(QuestTypeProperty, QuestType.ToString());

            return node;
        }

        /// <summary>
        /// Load this obj from given xml node.
        /// </summary>
        /// <param name="node">Node to load from.</param>
        /// <param name="info">Additional xml info.</param>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            QuestId = node.GetAttribute(QuestIdProperty);
            FollowUpQuestId = node.GetAttribute(FollowUpQuestIdProperty);
            QuestName = node.GetAttribute(QuestNameProperty);
            Timeout = Int32.Parse(node.GetAttribute(TimeoutProperty), Globalization.CultureInfo.InvariantCulture.NumberFormat);
            SolveOnTimeout = Boolean.Parse(node.GetAttribute(SolveOnTimeoutProperty));
            if (info.CheckVersion(25))
            {
                State = EnumHelper.ToEnum<QuestState>(node.GetAttribute(StateProperty));
                RewardLevel = EnumHelper.ToEnum<QuestRewardLevel>(node.GetAttribute(RewardLevelProperty));
                RewardType = EnumHelper.ToEnum<QuestRewardType>(node.GetAttribute(RewardTypeProperty));
                RewardBaseLevel = Int32.Parse(node.GetAttribute(RewardBaseLevelProperty), Globalization.CultureInfo.InvariantCulture.NumberFormat);
            }
            if (info.CheckVersion(29))
            {
                EndLevel = Boolean.Parse(node.GetAttribute(EndLevelProperty));
            }
            if (info.CheckVersion(31))
            {
                RemoveOnLevelEnd = Boolean.Parse(node.GetAttribute(RemoveOnLevelEndProperty));
            }
            if (info.CheckVersion(102))
            {
                QuestType = EnumHelper.ToEnum<QuestType>(node.GetAttribute(QuestTypeProperty));
            }
        }

        /// <summary>
        /// Convert the quest to a string
        /// </summary>
        /// <returns>String name</returns>
        public override string ToString()
        {
            return QuestId + "(" + QuestName + ")";
        }

        public virtual void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            if (mode == ReadWriteMode.Full)
            {
                writer.Write(QuestId);
                writer.Write(FollowUpQuestId);
                writer.Write(QuestName);
                writer.Write((int)State);
                writer.Write((int)RewardLevel);
                writer.Write((int)RewardType);
                writer.Write(RewardBaseLevel);
                writer.Write(Timeout);
                writer.Write(SolveOnTimeout);
                writer.Write(EndLevel);
                writer.Write(RemoveOnLevelEnd);
                writer.Write((int)QuestType);
            }
        }

        public virtual void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            if (mode == ReadWriteMode.Full)
            {
                QuestId = reader.ReadString();
                FollowUpQuestId = reader.ReadString();
                QuestName = reader.ReadString();
                State = (QuestState)reader.ReadInt32();
                RewardLevel = (QuestRewardLevel)reader.ReadInt32();
                RewardType = (QuestRewardType)reader.ReadInt32();
                RewardBaseLevel = reader.ReadInt32();
                Timeout = reader.ReadInt32();
                SolveOnTimeout = reader.ReadBoolean();
                EndLevel = reader.ReadBoolean();
                RemoveOnLevelEnd = reader.ReadBoolean();
                QuestType = (QuestType)reader.ReadInt32();
            }
        }
    }
}
