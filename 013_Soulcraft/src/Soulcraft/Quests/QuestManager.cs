/*
 * Owns the quests of one player and drives them each tick. A static map of default quests, shared
 * by every manager, backs a per-player map keyed by QuestId; activation takes a quest from either
 * map, marks it Active and adds it to the active list. Game code reports events through
 * AddQuestEvent, Tick adds a SecondElapsedEvent once a second and hands the batch to every active
 * quest, and quests that become Solved or Failed are ended with messages, sounds, an optional
 * level result and queued follow-ups. Delayed activations leave their queue one every two seconds.
 */
using System;
using System.Collections.Generic;
using Delta.Rendering.Basics.Fonts;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;
using Delta.Utilities.Tracker;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Effects;
using Soulcraft.Quests.Events;
using Delta.ContentSystem.Xml;
using Delta.Rendering.Enums;
using Tracker = Delta.Utilities.Tracker.Tracker;
using Delta.UserInterface.I18n;

namespace Soulcraft.Quests
{
    /// <summary>
    /// Contains and manages all quests.
    /// </summary>
    public class QuestManager : IXmlSavable, IPreloadable<PreloadData>
    {
        private const float AnimationStayTime = 3.5f;
        private const float AnimationMoveTime = 1.0f;

        #region "Content Variables"

        /// <summary>
        /// Default Content Name of quests.
        /// </summary>
        public const string DefaultContentName = "Quests";

        private const string QuestFileKeyword = "QuestFile";
        private const string QuestManagerKeyword = "QuestManager";
        private const string DefaultQuestListProperty = "DefaultQuestList";
        private const string QuestListProperty = "QuestList";

        #endregion

        /// <summary>
        /// Shared by every QuestManager and created by the first constructor call; StaticMode XML
        /// loading and SetDefaultQuests replace its contents for all instances.
        /// </summary>
        private static Dictionary<string, Quest> defaultQuestMap;

        /// <summary>
        /// This player's quests keyed by QuestId, including default quests once they have been
        /// activated; ids must be unique because loading uses Dictionary.Add.
        /// </summary>
        private Dictionary<string, Quest> questMap;
        /// <summary>
        /// Quests activated since the last clean or populate, in activation order; quests that have
        /// ended stay in the list, and Tick skips them because their State is no longer Active.
        /// </summary>
        private List<Quest> activeQuestList;
        /// <summary>
        /// Kept index-aligned with activeQuestList: every add and clear changes both lists
        /// together.
        /// </summary>
        private List<float> activeQuestTime;
        private Font textFont;
        private BasePlayer player;
        /// <summary>
        /// Events collected since the last processing pass; AddQuestEvent and Tick append to it,
        /// and Tick clears it once all active quests have seen it.
        /// </summary>
        private List<QuestEvent> eventList;
        /// <summary>
        /// Seconds accumulated toward the next delayed activation. It is reset to zero when an id
        /// is queued onto an empty queue and after each activation.
        /// </summary>
        private float questActivateTime;
        private Queue<string> delayedQuestActivateQueue;

        /// <summary>
        /// Sound names played when a quest is given, solved or failed; an empty string turns that
        /// sound off and skips its preload.
        /// </summary>
        private string questGiveSoundName;
        private string questSolvedSoundName;
        private string questFailedSoundName;

        /// <summary>
        /// Position of the Quest Manager.
        /// Unused.
        /// </summary>
        public Point Position { get; set; }

        /// <summary>
        /// Create a new quest manager
        /// </summary>
        public QuestManager(BasePlayer player)
        {
            // The static map is created only once and never reset here, so quests loaded into it
            // earlier stay available to managers created later.
            if (defaultQuestMap == null)
            {
                defaultQuestMap = new Dictionary<string, Quest>();
            }
            this.player = player;
            questMap = new Dictionary<string, Quest>();
            activeQuestList = new List<Quest>();
            activeQuestTime = new List<float>();
            eventList = new List<QuestEvent>();
            delayedQuestActivateQueue = new Queue<string>();
            textFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(30), RenderLayer.UI);
            questGiveSoundName = "drum2";
            questSolvedSoundName = "general_skill_level_up";
            questFailedSoundName = "menu_set_nav_point";
        }

        private void AddTestQuests()
        {
            Quest quest = new Quest();
            quest.QuestId = "quest1";
            quest.QuestName = "Walk to map center";
            quest.Timeout = 15;
            quest.SolveOnTimeout = false;
            quest.RewardBaseLevel = 1;
            quest.RewardLevel = QuestRewardLevel.Level5;
            quest.RewardType = QuestRewardType.Soul;
            AddQuest(quest);
        }

        /// <summary>
        /// Add a new quest to campaign.
        /// </summary>
        /// <param name="quest">Quest to add.</param>
        public void AddQuest(Quest quest)
        {
            // The quest is forced to Inactive so that ActivateQuest will accept it; an existing
            // entry with the same QuestId is replaced rather than added twice.
            quest.SetState(QuestState.Inactive);
            questMap[quest.QuestId] = quest;
        }

        /// <summary>
        /// Check, if quest has certain state
        /// </summary>
        /// <param name="questId">ID of the quest</param>
        /// <param name="questState">State of the quest</param>
        public bool HasQuestState(string questId, QuestState questState)
        {
            // An unknown id returns false for every state, so asking for Inactive cannot tell a
            // missing quest from one that has not started.
            if (!questMap.ContainsKey(questId))
            {
                return false;
            }
            return questMap[questId].State == questState;
        }

        /// <summary>
        /// Activate a quest with the help of a delay.
        /// First quest activation is prompted, if no quest is given already.
        /// Standard Delay is two seconds
        /// </summary>
        /// <param name="questId">Id of quest to activate.</param>
        public void ActivateQuestDelayed(string questId)
        {
            // The timer restarts only when the queue was empty, so adding ids to a waiting queue
            // does not delay the one already counting down. Example: queueing A and then B
            // activates A about two seconds later and B about two seconds after A.
            if (delayedQuestActivateQueue.Count <= 0)
            {
                questActivateTime = 0.0f;
            }
            delayedQuestActivateQueue.Enqueue(questId);
        }

        /// <summary>
        /// Activate a previously added Quest.
        /// </summary>
        /// <param name="questId">Id of quest.</param>
        public void ActivateQuest(string questId)
        {
            // The per-player map is searched first, so a quest there hides a default quest with
            // the same id.
            Quest activeQuest = null;

            // Check for quest on campaign level
            if (questMap.ContainsKey(questId))
            {
                activeQuest = questMap[questId];
            }

            // Check for default quest
            if (activeQuest == null && defaultQuestMap.ContainsKey(questId))
            {
                // The default quest instance itself, not a copy, is reset to Inactive and put into
                // this player's map, so its later state changes are also seen through the static
                // default map.
                activeQuest = defaultQuestMap[questId];
                activeQuest.SetState(QuestState.Inactive);
                questMap.Add(activeQuest.QuestId, activeQuest);
            }

            // Activate the quest, once we found one
            if (activeQuest != null)
            {
                // Only an Inactive quest starts; calling this again for an active, solved or
                // failed quest does nothing and logs no warning.
                if (activeQuest.State == QuestState.Inactive)
                {
                    activeQuest.SetState(QuestState.Active);
                    activeQuestList.Add(activeQuest);
                    activeQuestTime.Add(0.0f);

                    switch (activeQuest.QuestType)
                    {
                        case QuestType.Default:
                            // Create effect message
                            IngameMessageEffectParameters parameter = StandardEffects.QuestGivenEffect(activeQuest.GetDisplayName());
                            // Without a parent level the quest is still activated; only the
                            // on-screen message is skipped.
                            if (player.ParentLevel != null)
                            {
                                player.ParentLevel.MessageQueue.Enqueue(parameter);
                            }
                            break;

                        case QuestType.Tutorial:
                            if (player.ParentLevel != null)
                            {
                                // Tutorial quests show their name in the level's tutorial effect
                                // instead of the message queue.
                                player.ParentLevel.IngameTutorialEffect.MessageText = activeQuest.GetDisplayName();
                                player.ParentLevel.IngameTutorialEffect.Activate();
                                player.ParentLevel.IngameTutorialEffect.ActiveTime = 0.0f;
                            }
                            break;
                    }


                    if (player != null && player.ParentLevel != null)
                    {
                        if (player.ParentLevel.IsTutorial && player.ParentLevel.MetaLevel != null)
                        {
                            // On tutorial levels the quest is reported to the tracker using the
                            // part of the id after its first character. Example: id "t12" gives
                            // "12" and numberId 12; an id of length 1, or one whose remainder is
                            // not an integer, is not tracked.
                            if (questId.Length > 1)
                            {
                                string id = questId.Substring(1, questId.Length - 1);
                                int numberId = 0;
                                if (int.TryParse(id, out numberId))
                                {
                                    Tracker.Instance.TrackEvent(
                                        (int)Soulcraft.Tracking.TrackingEventType.TutorialIngame,
                                        player.Level,
                                        0,
                                        player.ParentLevel.CampaignLevelMetaInfo != null
                                            ? player.ParentLevel.CampaignLevelMetaInfo.LevelId
                                            : player.ParentLevel.MetaLevel.LevelId,
                                        numberId);
                                }
                            }
                        }
                    }

                    if (questGiveSoundName != "")
                    {
                        Sound.Play(questGiveSoundName);
                    }
                }
            }
            else
            {
                // Unknown ids are only logged; nothing is queued or thrown.
                Log.Warning("The quest with ID: " + questId + " does not exist!");
            }
        }

        /// <summary>
        /// End given quest.
        /// Gives reward.
        /// </summary>
        /// <param name="quest">Quest to end.</param>
        public void EndQuest(Quest quest)
        {
            // EndQuest does not change State: callers set Solved or Failed first, and the branch
            // below is chosen from that state. Without a player, nothing happens at all.
            if (player == null)
            {
                return;
            }


            // A failed quest shows the failure message, plays its sound, marks the level failed
            // when EndLevel is set, and returns, so its FollowUpQuestId is never activated.
            if (quest.State == QuestState.Failed)
            {
                // Create effect message
                IngameMessageEffectParameters parameter = StandardEffects.QuestFailedEffect(Localization.Get("uimessage_failed"));
                if (player.ParentLevel != null)
                {
                    player.ParentLevel.MessageQueue.Enqueue(parameter);
                }

                if (questFailedSoundName != "")
                {
                    Sound.Play(questFailedSoundName);
                }

                if (quest.EndLevel)
                {
                    if (player.ParentLevel != null)
                    {
                        player.ParentLevel.LevelFailed = true;
                    }
                }
                return;
            }

            // Give reward
            switch (quest.QuestType)
            {
                case QuestType.Default:
                    // Create effect message
                    IngameMessageEffectParameters parameter = StandardEffects.QuestSolvedEffect(Localization.Get("uimessage_completed"));

                    if (player.ParentLevel != null)
                    {
                        player.ParentLevel.MessageQueue.Enqueue(parameter);
                    }
                    break;

                case QuestType.Tutorial:
                    // The localization key is built from the random number, so every value it can
                    // return needs a matching tutorial_completed_ entry.
                    int randomNumber = RandomHelper.RandomInt(5);
                    if (player.ParentLevel != null)
                    {
                        player.ParentLevel.IngameTutorialEffect.MessageText = Localization.Get("tutorial_completed_" + randomNumber);
                        player.ParentLevel.IngameTutorialEffect.ActiveTime = 2f;
                    }
                    break;
            }


            if (questSolvedSoundName != "")
            {
                Sound.Play(questSolvedSoundName);
            }

            // End level, need to be done here, before quest is changed.
            if (quest.EndLevel)
            {
                if (player.ParentLevel != null)
                {
                    player.ParentLevel.LevelWon = true;
                }
            }

            // Every state other than Failed reaches this point, and the follow-up goes through the
            // two-second delay queue instead of being activated at once.
            if (quest.FollowUpQuestId != "")
            {
                ActivateQuestDelayed(quest.FollowUpQuestId);
            }
        }

        /// <summary>
        /// Add time to a quest.
        /// Quest must have a timeout.
        /// </summary>
        /// <param name="questId">ID of the quest</param>
        /// <param name="timeAmount">how long to prolong the quest</param>
        public void AddTimeToQuest(string questId, int timeAmount)
        {
            // Only an active quest's Timeout grows. Because the base quest compares its second
            // counter with Timeout, this extends the remaining time. Example: Timeout 30 at
            // questTime 25 plus 10 leaves 15 seconds. The raised value is also what SaveToXml and
            // WriteToStream store.
            if (questMap.ContainsKey(questId))
            {
                Quest quest = questMap[questId];
                if (quest.State == QuestState.Active)
                {
                    quest.Timeout += timeAmount;
                }
            }
        }

        /// <summary>
        /// Solve a quest listed in campaign.
        /// </summary>
        /// <param name="questId">Id of quest.</param>
        public void SolveQuest(string questId)
        {
            // Only an active quest can be solved here; the state is set before EndQuest because
            // EndQuest chooses its branch from it.
            if (questMap.ContainsKey(questId))
            {
                Quest quest = questMap[questId];
                if (quest.State == QuestState.Active)
                {
                    quest.SetState(QuestState.Solved);
                    EndQuest(quest);
                }
            }
        }

        /// <summary>
        /// Fails a quest listed in campaign.
        /// </summary>
        /// <param name="questId">Id of quest.</param>
        public void FailQuest(string questId)
        {
            // Mirrors SolveQuest: an active quest is marked Failed, then EndQuest shows the
            // failure and may fail the level.
            if (questMap.ContainsKey(questId))
            {
                Quest quest = questMap[questId];
                if (quest.State == QuestState.Active)
                {
                    quest.SetState(QuestState.Failed);
                    EndQuest(quest);
                }
            }
        }

        /// <summary>
        /// Make sure all active quests of this quest manager are initialized correctly.
        /// </summary>
        public void PopulateActiveQuests()
        {
            // Rebuilds the active lists from questMap: quests that are Inactive or Active become
            // Active with a fresh countdown, while Solved and Failed ones are left out. Unlike
            // ActivateQuest, no message, sound or tracking happens here.
            activeQuestList.Clear();
            activeQuestTime.Clear();

            // Add all quests, with states that we can not tell in which state they really are, as active quests
            foreach (Quest quest in questMap.Values)
            {
                if (quest.State == QuestState.Inactive || quest.State == QuestState.Active)
                {
                    quest.SetState(QuestState.Active);
                    activeQuestList.Add(quest);
                    activeQuestTime.Add(0.0f);
                }
            }
        }

        /// <summary>
        /// Remove all active quests from quest manager (for new level)
        /// Default quests are not removed.
        /// Also clears static variables.
        /// </summary>
        public void CleanActiveQuests()
        {
            // Remove all active quests
            for (int c = 0; c < activeQuestList.Count; c++)
            {
                // Only quests in the active list are handled, including ones that have already
                // ended; quests that were never activated stay in questMap untouched.
                Quest quest = activeQuestList[c];

                // A quest flagged RemoveOnLevelEnd leaves this player's map, and this also applies
                // to default quests pulled in by ActivateQuest; those stay in the static default
                // map and can be activated again.
                if (quest.RemoveOnLevelEnd == true)
                {
                    questMap.Remove(quest.QuestId);
                }
                else
                {
                    // A kept quest goes back to Inactive if it was still running, or if it failed
                    // and is repeatable, so ActivateQuest can start it again; a solved quest stays
                    // Solved and cannot be reactivated.
                    if (quest.State == QuestState.Active || (quest.State == QuestState.Failed && quest.IsRepeatableAfterFail))
                    {
                        quest.SetState(QuestState.Inactive);
                    }
                }
            }

            // Clear static caches
            DefendQuest.ActiveDefendQuests.Clear();

            // Clear.
            activeQuestList.Clear();
            activeQuestTime.Clear();
        }

        /// <summary>
        /// Tick quests.
        /// </summary>
        public void Tick()
        {
            // Only the head of the delayed queue counts down. After at least two seconds it is
            // activated and the timer restarts from zero, so any time beyond two seconds is
            // dropped.
            if (delayedQuestActivateQueue.Count > 0)
            {
                questActivateTime += Time.Delta;
                if (questActivateTime >= 2.0f)
                {
                    questActivateTime = 0.0f;
                    ActivateQuest(delayedQuestActivateQueue.Dequeue());
                }
            }

            // At most one SecondElapsedEvent is added per tick, on ticks where Time.EverySecond is
            // set.
            if (Time.EverySecond)
            {
                eventList.Add(new SecondElapsedEvent());
            }

            for (int q = 0; q < activeQuestTime.Count; q++)
            {
                activeQuestTime[q] += Time.Delta;
            }

            // Process events
            if (eventList.Count > 0)
            {
                // Process quest states
                for (int c = 0; c < activeQuestList.Count; c++)
                {
                    // Every active quest sees the same batch of events. A quest that ends during
                    // processing is ended at once through EndQuest, which may queue a follow-up
                    // but leaves the quest in the list. The batch is cleared afterwards even if no
                    // quest was active.
                    Quest quest = activeQuestList[c];
                    if (quest.State == QuestState.Active)
                    {
                        quest.ProcessEvents(eventList);
                        if (quest.State == QuestState.Solved || quest.State == QuestState.Failed)
                        {
                            EndQuest(quest);
                        }
                    }
                }

                // Clear events
                eventList.Clear();
            }
        }

        /// <summary>
        /// Rendering.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>
        /// Load default quests
        /// </summary>
        /// <param name="fromContent">Load from content or file.</param>
        public void LoadDefaultValues(bool fromContent)
        {
            XmlNode rootNode = null;
            if (fromContent)
            {
                XmlContent content = new XmlContent(DefaultContentName);
                rootNode = content.XmlData;
            }
            else
            {
                string filename = DirectoryHelper.GetBaseDirectory() + "/Content/" + DefaultContentName + ".xml";
                rootNode = XmlNode.LoadFile(filename);
            }

            if (rootNode != null)
            {
                XmlInfo info = new XmlInfo(rootNode);
                XmlNode node = rootNode.GetChild(QuestManagerKeyword);

                if (node != null)
                {
                    // Which map LoadFromXml fills depends on info.Mode for this root node, not on
                    // the fromContent flag.
                    LoadFromXml(node, info);
                    info.LoadSaveFinished();
                }
            }
        }

        /// <summary>
        /// Save default quests!!!
        /// </summary>
        /// <param name="filename">Filename.</param>
        public void SaveDefaultValues(string filename)
        {
            XmlNode rootNode = new XmlNode(QuestFileKeyword);
            // StaticMode makes SaveToXml write the shared default quests instead of this player's
            // map.
            XmlInfo info = new XmlInfo(rootNode, 162, LoadSaveMode.StaticMode);

            SaveToXml(rootNode, info);

            rootNode.Save(filename);
            info.LoadSaveFinished();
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
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, QuestManagerKeyword, this);

            // StaticMode writes the shared default map under DefaultQuestList and InstanceMode
            // writes this player's map under QuestList; any other mode leaves the node without
            // quests.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                List<Quest> questList = new List<Quest>();
                foreach (Quest quest in defaultQuestMap.Values)
                {
                    questList.Add(quest);
                }
                info.ListToXml(node, DefaultQuestListProperty, questList);
            }
            else if (info.Mode == LoadSaveMode.InstanceMode)
            {
                List<Quest> questList = new List<Quest>();
                foreach (Quest quest in questMap.Values)
                {
                    questList.Add(quest);
                }
                info.ListToXml(node, QuestListProperty, questList);
            }

            return node;
        }

        /// <summary>
        /// Load this obj from given xml node.
        /// </summary>
        /// <param name="node">Node to load from.</param>
        /// <param name="info">Additional xml info.</param>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // StaticMode replaces the default map for every manager; a repeated QuestId in the
                // list makes Dictionary.Add throw after the map has already been cleared.
                IList<Quest> questList = info.ListFromXml<Quest>(node, DefaultQuestListProperty);
                defaultQuestMap.Clear();
                foreach (Quest quest in questList)
                {
                    defaultQuestMap.Add(quest.QuestId, quest);
                }
            }
            else if (info.Mode == LoadSaveMode.InstanceMode)
            {
                IList<Quest> questList = info.ListFromXml<Quest>(node, QuestListProperty);
                foreach (Quest quest in questList)
                {
                    // Instance loading adds to the existing map without clearing it, so a QuestId
                    // that is already present makes Dictionary.Add throw.
                    questMap.Add(quest.QuestId, quest);
                }
            }
        }

        /// <summary>
        /// Creates a copy of the default quest list.
        /// </summary>
        /// <returns></returns>
        public List<Quest> GetDefaultQuestList()
        {
            // The list is new but holds the same Quest objects as the default map, so editing a
            // returned quest changes the default quest.
            List<Quest> questList = new List<Quest>();
            foreach (Quest quest in defaultQuestMap.Values)
            {
                questList.Add(quest);
            }
            return questList;
        }

        /// <summary>
        /// Replaces the shared default quests of all managers with the given list; a duplicate
        /// QuestId makes Add throw partway through, leaving the map only partly filled.
        /// </summary>
        public void SetDefaultQuests(List<Quest> questList)
        {
            defaultQuestMap.Clear();
            foreach (Quest quest in questList)
            {
                defaultQuestMap.Add(quest.QuestId, quest);
            }
        }

        /// <summary>
        /// Add a quest event, which is processed on the next tick for updating quests.
        /// </summary>
        /// <param name="questEvent">Event to add</param>
        public void AddQuestEvent(QuestEvent questEvent)
        {
            // The event waits in the batch until the next Tick hands it to all active quests;
            // after that pass the batch is cleared.
            eventList.Add(questEvent);
        }

        public void LoadResources()
        {
        }

        public void GetPreloadData(PreloadData data)
        {
            // Add needed preload element
            data.AddFont(32);

            if (questGiveSoundName != "")
            {
                Sound.Load(questGiveSoundName);
            }
            if (questSolvedSoundName != "")
            {
                Sound.Load(questSolvedSoundName);
            }
            if (questFailedSoundName != "")
            {
                Sound.Load(questFailedSoundName);
            }
        }
    }
}
