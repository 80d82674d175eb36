/*
 * Models a destructible enemy gate that carries its own list of triggers, keeps them at its
 * position and in its level, and ticks them once the player comes close enough. Tick shares three
 * pieces of state with the rest of the class. tickTriggers latches on when the player is in range.
 * activeTime counts active seconds and drives both the one-time kill quest and the damage bonus in
 * TakeDamage. triggersFinished tells whether the first wave trigger is done. On death the gate
 * rewards the player for the wave enemies it never spawned, and the trigger list travels through
 * XML and the multiplayer stream.
 */
using System.ComponentModel;
using System.Globalization;
using System.IO;
using BralaVan;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Quests;
using Soulcraft.Skills;
using Delta.UserInterface.I18n;
using Soulcraft.Effects;
using Math = System.Math;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Gate : BaseEnemy
    {
        #region Constants and Fields

        /// <summary>
        /// Names of the XML attributes and the list element used by SaveToXml and LoadFromXml; the
        /// RallyDistance attribute stores TriggerDistance.
        /// </summary>
        private const string TriggerListKeyword = "TriggerList";
        private const string RandomActiveProperty = "RandomActive";
        private const string TriggersActiveProperty = "TriggersActive";
        private const string RallyDistanceProperty = "RallyDistance";

        /// <summary>
        /// Backing list for TriggerList; the property setter keeps HandleTriggerAdded subscribed to
        /// whichever list is current.
        /// </summary>
        private EventList<BaseTrigger> triggerList;
        /// <summary>
        /// Set once the quest step in Tick has run, whether or not a quest was actually created, so
        /// that step runs at most once.
        /// </summary>
        private bool questGenerated;
        private string idleEffectName;
        private string dieEffectName;
        /// <summary>
        /// Created by LoadResources and driven by hand in Render while the gate is alive.
        /// </summary>
        private EditorEffect idleEffect;

        /// <summary>
        /// Latches to true the first time the player is within TriggerDistance and is never reset
        /// in this class.
        /// </summary>
        private bool tickTriggers;
        /// <summary>
        /// Seconds accumulated in Tick, only on ticks that pass the dead, inactive and frozen
        /// checks.
        /// </summary>
        private float activeTime;
        /// <summary>
        /// True when the first wave trigger has finished or no wave trigger exists; enables the
        /// damage multiplier in TakeDamage.
        /// </summary>
        private bool triggersFinished;

        #endregion Constants and Fields

        #region Properties

        [Browsable(true)]
        [Category("Trigger"), Description("If attached triggers are processed or not")]
        public bool TriggersActive { get; set; }

        /// <summary>
        /// Moving the gate moves every attached trigger onto the same position.
        /// </summary>
        public override Vector Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                // TriggerList stays null until the constructor body assigns it, so the check
                // covers any Position assignment made before that.
                if (TriggerList != null)
                {
                    foreach (var item in TriggerList)
                    {
                        item.Position = Position;
                    }
                }
            }
        }

        /// <summary>
        /// Passes the level on to each attached trigger so the triggers act in the same level as
        /// the gate.
        /// </summary>
        public override SoulcraftLevel ParentLevel
        {
            get
            {
                return base.ParentLevel;
            }
            set
            {
                base.ParentLevel = value;
                foreach (var item in TriggerList)
                {
                    item.ParentLevel = value;
                }
            }
        }

        [Browsable(true)]
        [Category("Trigger"), Description("List of triggers attached to unit")]
        public EventList<BaseTrigger> TriggerList
        {
            get
            {
                return triggerList;
            }
            set
            {
                // Unhooks the previous list so triggers added to it later are no longer
                // repositioned by this gate.
                if (triggerList != null)
                {
                    triggerList.ItemAddedEvent -= HandleTriggerAdded;
                }
                triggerList = value;
                triggerList.ItemAddedEvent += HandleTriggerAdded;
            }
        }

        [Browsable(true)]
        [Category("Gate"), Description("If this gate uses the random spawn logic")]
        public bool RandomActive { get; set; }

        [Browsable(true)]
        [Category("Gate"), Description("Distance for starting tick of triggers (player)")]
        public float TriggerDistance { get; set; }

        #endregion Properties

        #region Constructors and Destructors

        /// <summary>
        /// The default gate is named Hellgate and sits at the origin.
        /// </summary>
        public Gate()
            : this("Hellgate", Vector.Zero, Vector.Zero)
        {
        }

        public Gate(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public Gate(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            Type = EnemyType.Defensive;
            ArmorType = UnitArmor.Fortified;
            idleEffectName = "HellgateIdleFire";
            dieEffectName = "HellgateDestroyedFire";
            helpArrowType = HelpArrowType.Navigation;
            CountsToUnitLimit = false;

            // List of triggers attached to unit.
            TriggerList = new EventList<BaseTrigger>();

            // If this gate uses the random spawn logic.
            RandomActive = true;

            // If attached triggers are processed or not.
            TriggersActive = false;
            // The player must come within 30 units before the triggers start ticking; Tick
            // compares this squared.
            TriggerDistance = 30f;
            tickTriggers = false;
            triggersFinished = false;
            Stunable = false;
            IgnoreBuffs = true;
            ClientAddToLevel = false;

            physicObjectRadius = 1.3f;

            dieSoundName = "wpn_hit_fireball";

            ShadowMaterialName = "";
        }

        #endregion Constructors and Destructors

        #region Methods

        /// <summary>
        /// Places a trigger added at the zero vector next to the gate, one unit along +X and one
        /// along -Y; a trigger with any other position keeps it. The handler fires only for adds
        /// made after its list was assigned through TriggerList.
        /// </summary>
        private void HandleTriggerAdded(BaseTrigger item)
        {
            if (item.Position == Vector.Zero)
            {
                item.Position = Position + Vector.UnitX - Vector.UnitY;
            }
        }

        /// <summary>
        /// Visits the gate first, then every trigger, and stops as soon as any visit returns false,
        /// passing that false back to the caller.
        /// </summary>
        public override bool ForEachPickable(PickableDelegate pickableDelegate)
        {
            if (!base.ForEachPickable(pickableDelegate))
            {
                return false;
            }

            foreach (BaseTrigger item in TriggerList)
            {
                if (!item.ForEachPickable(pickableDelegate))
                {
                    return false;
                }
            }

            return true;
        }

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            base.OnDeathDirect(killer, damage);

            // Plays the destroyed effect at the ground-offset position even when the gate has no
            // level.
            EditorEffect.Activate(dieEffectName, Position + SoulcraftLevel.EffectOffsetFromGround);
            if (ParentLevel != null)
            {
                // A random-spawn gate asks the level to spawn the next random gate when it is
                // destroyed.
                if (RandomActive)
                {
                    ParentLevel.SpawnNextRandomGate();
                }
            }

            if (ParentLevel == null)
            {
                return;
            }

            if (ParentLevel.Player == null)
            {
                return;
            }

            // Calculate xp of all unspawned enemies of this gate.
            long xp = 0;
            int enemyCount = 0;
            // Only WaveTrigger entries contribute; each unspawned enemy adds its experience at the
            // player's current level and counts as one kill.
            foreach (BaseTrigger item in TriggerList)
            {
                WaveTrigger waveTrigger = item as WaveTrigger;
                if (waveTrigger != null)
                {
                    waveTrigger.ForEachUnspawnedEnemy(
                        delegate(BaseEnemy enemy)
                        {
                            xp += enemy.GetExperience(ParentLevel.Player.Level);
                            enemyCount++;
                            return true;
                        });
                }
            }

            // The unspawned enemies are credited as killed both for this level and in the overall
            // total.
            ParentLevel.Player.LevelKilledEnemies += enemyCount;
            ParentLevel.Player.KilledEnemies += enemyCount;
            // Adds a 25% bonus with integer division: 160 becomes 160 + 40 = 200, while 3 stays 3
            // because 3 / 4 is 0.
            xp += xp / 4;

            // With no unspawned enemies xp stays 0, and neither experience nor a soul entity is
            // given.
            if (xp > 0)
            {
                ParentLevel.Player.TakeExperience(xp);
                // Drops a soul entity worth half of the boosted total, so 200 yields 100.
                ParentLevel.Add(new SoulEntity(this, xp / 2, 0));
            }
        }

        /// <summary>
        /// Once the first wave trigger is finished (or there is none) and the gate has been active
        /// for at least 5 seconds, the damage strength is multiplied by 10 before the normal
        /// handling.
        /// </summary>
        public override void TakeDamage(ICaster dealer, Damage damage, bool showGetHit = true)
        {
            // Destroy giga hellgate quickly.
            if (triggersFinished && activeTime >= 5f)
            {
                damage.Strength *= 10;
            }
            base.TakeDamage(dealer, damage, showGetHit);
        }

        public override void Tick()
        {
            base.Tick();

            // Dead, inactive or frozen gates skip all trigger work and do not advance activeTime.
            if (IsDead || !TriggersActive || (ParentLevel != null && ParentLevel.IsFreezed))
            {
                return;
            }

            if (!tickTriggers)
            {
                if (ParentLevel != null && ParentLevel.Player != null)
                {
                    // Compares squared lengths to avoid a square root. With the default 30 the
                    // limit is 900, so a player offset by (20, 25) gives 400 + 625 = 1025 and does
                    // not start the triggers.
                    float squaredTriggerDistance = TriggerDistance * TriggerDistance;
                    if ((ParentLevel.Player.Position - Position).LengthSquared <= squaredTriggerDistance)
                    {
                        tickTriggers = true;
                    }
                }
            }

            // After 3.5 active seconds, the first wave trigger that has a WaveContainer gets a
            // kill quest for this gate. The flag is set even when no trigger qualifies.
            if (!questGenerated && activeTime > 3.5f)
            {
                foreach (BaseTrigger item in TriggerList)
                {
                    WaveTrigger waveTrigger = item as WaveTrigger;
                    if (waveTrigger != null)
                    {
                        if (waveTrigger.WaveContainer != null)
                        {
                            GenerateHellgateKillQuest(waveTrigger);
                            break;
                        }
                    }
                }
                questGenerated = true;
            }

            // Tick triggers up to the first wave trigger.
            if (tickTriggers)
            {
                // Assumes finished, then ticks the triggers in list order up to and including the
                // first WaveTrigger; if that trigger is still running the flag drops to false.
                // Triggers after it are not ticked here. With no wave trigger every trigger ticks
                // and the flag stays true.
                triggersFinished = true;
                foreach (BaseTrigger item in TriggerList)
                {
                    item.Tick();
                    WaveTrigger waveTrigger = item as WaveTrigger;
                    if (waveTrigger != null)
                    {
                        if (waveTrigger.IsFinished)
                        {
                            break;
                        }
                        triggersFinished = false;
                        break;
                    }
                }
            }

            activeTime += Time.Delta;
        }

        /// <summary>
        /// Adds and activates a single-kill quest against units named Gate, numbered by how many
        /// gates the level has already destroyed; nothing happens once the level is won or failed.
        /// </summary>
        public void GenerateHellgateKillQuest(WaveTrigger waveTrigger)
        {
            if (ParentLevel == null || ParentLevel.LevelWon || ParentLevel.LevelFailed)
            {
                return;
            }

            if (ParentLevel != null && ParentLevel.Player != null)
            {
                KillQuest quest = new KillQuest();
                quest.QuestId = "DestroyHellgates";
                // The localization key is built from the next gate number: with 2 gates killed the
                // key ends in 3.
                quest.QuestName =
                Localization.Get("quest_hellgate_destroy" + (ParentLevel.KilledGatesCount + 1));
                quest.RewardBaseLevel = ParentLevel.UnitBaseLevel;
                quest.RewardType = QuestRewardType.Random;
                // The quest ends the level when this gate is the last one counted by the wave
                // container: 2 killed and BlockCount 3 gives 2 + 1 == 3, so true.
                quest.EndLevel = ParentLevel.KilledGatesCount + 1 == waveTrigger.WaveContainer.BlockCount;
                quest.RemoveOnLevelEnd = true;
                quest.ReviveDecrease = false;
                quest.EnemyName = "Gate";
                quest.KillCount = 1;
                ParentLevel.Player.QuestManager.AddQuest(quest);
                ParentLevel.Player.QuestManager.ActivateQuest(quest.QuestId);
            }
        }

        /// <summary>
        /// Returns one of four offsets of length 1.5 along +X, -X, +Y or -Y, cycling with the
        /// teleport number: 5 % 4 = 1 gives -X. A negative number keeps its sign under C# %,
        /// matches no case and yields Vector.Zero.
        /// </summary>
        public static Vector GetTeleportOffset(int teleportNumber)
        {
            teleportNumber %= 4;
            switch (teleportNumber)
            {
                case 0:
                    return Vector.UnitX * 1.5f;

                case 1:
                    return -Vector.UnitX * 1.5f;

                case 2:
                    return Vector.UnitY * 1.5f;

                case 3:
                    return -Vector.UnitY * 1.5f;
            }
            return Vector.Zero;
        }

        public override void Render()
        {
            base.Render();

            // The idle effect follows the gate every frame. It is activated at the ground-offset
            // position when inactive and otherwise moved there, and its pause state is mirrored
            // from the level before Run advances it.
            if (idleEffect != null)
            {
                if (!IsDead)
                {
                    if (!idleEffect.Effect.IsActive)
                    {
                        idleEffect.Effect.Activate(
                            Position + SoulcraftLevel.EffectOffsetFromGround);
                    }
                    else
                    {
                        idleEffect.Effect.Position = Position + SoulcraftLevel.EffectOffsetFromGround;
                    }

                    if (ParentLevel.IsPaused && !idleEffect.Effect.IsPaused)
                    {
                        idleEffect.Effect.IsPaused = true;
                    }

                    if (!ParentLevel.IsPaused && idleEffect.Effect.IsPaused)
                    {
                        idleEffect.Effect.IsPaused = false;
                    }

                    idleEffect.Effect.Run();
                }
            }

            // In debug rendering a white line joins the gate to each trigger, and each trigger
            // renders itself.
            if (Setup.RenderDebug)
            {
                foreach (var item in TriggerList)
                {
                    Line.Draw(Position, item.Position, Color.White);
                    item.Render();
                }
            }
        }

        #region Serialization

        /// <summary>
        /// The gate's attributes and trigger list are written only in instance mode.
        /// TriggerDistance uses the invariant culture so the decimal separator does not depend on
        /// the machine locale.
        /// </summary>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                node.AddAttribute(RandomActiveProperty, RandomActive.ToString());
                node.AddAttribute(TriggersActiveProperty, (TriggersActive).ToString());
                node.AddAttribute(RallyDistanceProperty,
                    TriggerDistance.ToString(CultureInfo.InvariantCulture.NumberFormat));
                info.ListToXml(node, TriggerListKeyword, TriggerList);
            }

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Each attribute is read only when its CheckVersion call passes; otherwise the
                // property keeps its constructor default.
                if (info.CheckVersion(35))
                {
                    RandomActive = bool.Parse(node.GetAttribute(RandomActiveProperty));
                }
                if (info.CheckVersion(36))
                {
                    TriggersActive = bool.Parse(node.GetAttribute(TriggersActiveProperty));
                }

                if (info.CheckVersion(55))
                {
                    TriggerDistance = float.Parse(node.GetAttribute(RallyDistanceProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                }

                // Load list contents.
                var list = info.ListFromXml<BaseTrigger>(node, TriggerListKeyword);

                // Triggers are copied into a fresh EventList before it is assigned, so
                // HandleTriggerAdded is not subscribed during these adds and loaded positions,
                // including zero ones, are kept. Assigning through TriggerList then hooks the
                // handler for later adds.
                var eventlist = new EventList<BaseTrigger>();
                foreach (var trigger in list)
                {
#pragma warning disable RefactoringEssentials.ConvertNullableToShortForm
                    eventlist.Add(trigger);
#pragma warning restore RefactoringEssentials.ConvertNullableToShortForm
                }
                TriggerList = eventlist;
            }
        }

        /// <summary>
        /// Registers both gate effects with the counts 2 and 1, then lets every trigger add its own
        /// preload data.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Add resources for dieEffect.
            data.AddEffect(dieEffectName, 2);

            // Add resources for idleEffect.
            data.AddEffect(idleEffectName, 1);

            foreach (var item in TriggerList)
            {
                item.GetPreloadData(data);
            }
        }

        public override void LoadResources()
        {
            base.LoadResources();

            // Creates the idle effect only once, even if resources are loaded again; with
            // IsManaged false, Render activates, moves, pauses and runs it itself.
            if (idleEffect == null)
            {
                idleEffect = new EditorEffect(idleEffectName, false);
                idleEffect.Effect.IsManaged = false;
            }
        }

        #region Multiplayer

        /// <summary>
        ///     Helper function for writing a message from the server with updated unit values into the given stream.
        /// </summary>
        /// <param name="writer"> The <see cref="BinaryWriter"/>. </param>
        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);
            // Only full messages carry the trigger list; other modes send just the base unit
            // values.
            if (mode == ReadWriteMode.Full)
            {
                ObjectHelper.ListToStream(writer, mode, TriggerList);
            }
        }

        /// <summary>
        ///     Helper function for reading a message from the server with updated unit values from the given stream.
        /// </summary>
        /// <param name="reader"> The <see cref="BinaryReader"/>. </param>
        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);
            // Mirrors WriteToStream: the list is read only in full mode and rebuilt the same way
            // as in LoadFromXml, so the handler is hooked only after the adds.
            if (mode == ReadWriteMode.Full)
            {
                // Load list contents.
                var list = ObjectHelper.ListFromStream<BaseTrigger>(reader, mode);
                var eventlist = new EventList<BaseTrigger>();
                foreach (var trigger in list)
                {
#pragma warning disable RefactoringEssentials.ConvertNullableToShortForm
                    eventlist.Add(trigger);
#pragma warning restore RefactoringEssentials.ConvertNullableToShortForm
                }
                TriggerList = eventlist;
            }
        }

        #endregion Multiplayer

        #endregion Serialization

        #endregion Methods
    }
}
