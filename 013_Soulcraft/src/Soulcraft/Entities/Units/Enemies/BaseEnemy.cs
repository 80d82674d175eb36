/*
 * Defines the shared enemy behaviour and four enemy kinds built on it: cannon fodder, boss, healer
 * and a crystal. BaseEnemy adds a health bar, a help arrow registered with the level on each tick,
 * an optional boss circle, level-based scaling and spawn effects. The subclasses differ mainly in
 * their enemy type and in the states they register in their constructors. LoadResources must run
 * before Render can draw the bar or the boss circle, since both are created there. Crystal is a
 * player-team objective that passes damage on to the player, draws other teams' units onto itself
 * and creates or joins a defend quest once it is active.
 */
using System.ComponentModel;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AI.States.Enemies;
using Soulcraft.AI.States.Enemies.Boss;
using Soulcraft.AI.States.Enemies.CannonFodder;
using Soulcraft.AI.States.Enemies.Healer;
using Soulcraft.AI.States.Enemies.Mage;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.UI.InGame;

namespace Soulcraft.Entities.Units.Enemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class BaseEnemy : BaseUnit
    {
        /// <summary>
        /// Checked only in LoadResources, so setting it later does not remove a boss circle that
        /// already exists.
        /// </summary>
        public bool HideBossEffect;

        /// <summary>
        /// Null until LoadResources creates it; Crystal clears it again there, so no bar is drawn
        /// for crystals.
        /// </summary>
        protected EnemyHealthBar healthBar;
        protected string effectSpawnSoundName;

        /// <summary>
        /// Boss circle, created only for boss units; its effect is unmanaged, so Tick moves it and
        /// Render runs it by hand.
        /// </summary>
        private EditorEffect bossEffect;

        [Browsable(false)]
        public EnemyType Type { get; protected set; }

        /// <summary>
        /// Only Crystal sets this to false.
        /// </summary>
        public bool CountsToUnitLimit { get; protected set; }

        /// <summary>
        /// Set for the enemies that defend another player's level in the social mode.
        /// </summary>
        public bool IsDefenseUnit { get; set; }

        /// <summary>
        /// Passed to the level on each tick; Crystal switches it to Navigation.
        /// </summary>
        protected HelpArrowType helpArrowType;

        #region Constructor

        /// <summary>
        /// The parameterless and two-argument constructors forward to the three-argument one, using
        /// a default name and zero vectors.
        /// </summary>
        public BaseEnemy()
            : this("BaseEnemy", Vector.Zero, Vector.Zero)
        { }

        public BaseEnemy(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        { }

        /// <summary>
        /// Every enemy starts with a default weapon skill; subclass constructors run after this to
        /// add skills and build their state machine.
        /// </summary>
        public BaseEnemy(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            IsGlobal = true;
            helpArrowType = HelpArrowType.Enemy;
            CountsToUnitLimit = true;

            SkillSystem.AddSkill(new DefaultWeaponSkill(this));
            effectSpawnSoundName = "enemyspawn";
            LifeStealHealEffectName = "DarkHealImpact";
        }

        #endregion

        #region Tick

        public override void Tick()
        {
            base.Tick();

            if (healthBar != null)
            {
                healthBar.Update();
            }

            // The arrow is added again on every tick while the enemy lives, so a dead enemy simply
            // stops registering one.
            if(ParentLevel != null && !IsDead)
            {
                // True only for the Enemy arrow type, so a Crystal's Navigation arrow passes
                // false.
                bool healerBox = helpArrowType == HelpArrowType.Enemy;
                ParentLevel.AddHelpArrow(this, helpArrowType, healerBox);
            }

            if (bossEffect != null)
            {
                // The boss circle is unmanaged, so it is moved here to stay under the unit.
                bossEffect.Effect.Position = Position;
            }
        }

        #endregion

        #region Render

        public override void Render()
        {
            base.Render();

            // Hidden or invisible enemies draw neither their health bar nor their boss circle.
            if(!IsVisible || BuffProperties.Invisible || BuffProperties.HideModel)
			{
				return;
			}
			
            // The bar is skipped while the enemy is inactive or the level is paused or frozen.
            if (healthBar != null && IsActive && ParentLevel != null && !ParentLevel.IsPaused && !ParentLevel.IsFreezed)
            {
                healthBar.Draw();
            }

            if (bossEffect != null)
            {
                bossEffect.Effect.Run();
            }
        }
		
		#endregion

        #region LoadResources

        public override void LoadResources()
        {
            base.LoadResources();

            // This check keeps repeated resource loads from replacing an existing bar.
            if (healthBar == null)
            {
                healthBar = new EnemyHealthBar(this);
            }

            CalculateLevel();
            SkillSystem.LoadResources();
            UpdateValuesByLevel();
            // Scale grows by a third of the multiplier's excess over one: a StatMultiplier of 4
            // gives 1 + 3/3 = 2, doubling DefaultScale, while a multiplier of 1 leaves it
            // unchanged.
            Scale = DefaultScale * (1f + (StatMultiplier - 1f) / 3f);

            // create the boss effect
            if (bossEffect == null && IsBossUnit && !HideBossEffect)
            {
                // Activated at the current position; after that, Tick keeps it positioned and
                // Render runs it.
                bossEffect = new EditorEffect("BossCircle", false);
                bossEffect.Effect.IsManaged = false;
                bossEffect.Effect.Activate(Position);
            }
        }

        #endregion

        #region Spawn

        /// <summary>
        /// This enemy is spawned a new, either at the start or while a wave is spawning.
        /// </summary>
        public override void Spawn()
        {
            base.Spawn();
            // Only the base spawn runs once the player is dead or the level is already won or
            // failed.
            if (ParentLevel.Player != null && ParentLevel.Player.Health > 0 && !ParentLevel.LevelFailed && !ParentLevel.LevelWon)
			{
				if(fsm != null)
				{
					// CannonFodder, Boss, BaseHealer and Crystal each register EnemySpawn, so this
					// state exists for all of them.
					fsm.State = (int)StateName.EnemySpawn;
				}
				
				if(ParentLevel.Playtime > 2)
				{
					// Play wave start effect if the level exists already for a small amount of time.
					EditorEffect.Activate("Spawn", Position + SoulcraftLevel.EffectOffsetFromGround);
					// Up to two sounds play, this shared spawn sound and the unit's own
					// spawnSoundName, each skipped when its name is empty. Both take their volume
					// from the player's position relative to the enemy.
					if(effectSpawnSoundName != "")
					{
						Sound.Play(effectSpawnSoundName, Sound.GetVolume(ParentLevel.Player.Position, Position));
					}
					// playing the spawn sound is also good
					if(spawnSoundName != "")
					{
						Sound.Play(spawnSoundName, Sound.GetVolume(ParentLevel.Player.Position, Position));
					}
				}
			}
        }

        #endregion
		
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // load default scale
            if (info.Mode == LoadSaveMode.InstanceMode && info.CheckVersion(1, 6))
            {
                // Other loads keep whatever DefaultScale already holds.
                DefaultScale = Vector.FromString(node.GetAttribute(DefaultScaleProperty, false));
            }
        }
		
		public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddSound(effectSpawnSoundName);
            if (IsBossUnit)
            {
                // One circle is preloaded, matching the single one that LoadResources creates.
                data.AddEffect("BossCircle", 1);
            }

            // A temporary bar is built only to report its resources; it is not stored in the
            // healthBar field.
            EnemyHealthBar healthBar = new EnemyHealthBar(this);
            healthBar.GetPreloadData(data);
        }
    }

    /// <summary>
    /// Basic enemy that registers spawn, idle, walk and attack states.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class CannonFodder : BaseEnemy
    {
        #region Constructor

        public CannonFodder()
            : this("CannonFodder", Vector.Zero, Vector.Zero)
        { }

        public CannonFodder(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        { }

        public CannonFodder(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Basic;
            fsm = new StateMachine(this);
            fsm.Add((int)StateName.EnemySpawn, new BaseEnemySpawnState());
            fsm.Add((int)StateName.CannonFodderIdle, new CannonFodderIdleState());
            fsm.Add((int)StateName.CannonFodderWalk, new CannonFodderWalkState());
            fsm.Add((int)StateName.CannonFodderAttack, new CannonFodderAttackState());
        }

        #endregion
    }

    [System.ComponentModel.Description("High health, big damage, tons of abilities, alone in a group.")]
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class Boss : BaseEnemy
    {
        #region Constructor

        public Boss()
            : this("Boss", Vector.Zero, Vector.Zero)
        { }

        public Boss(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        { }

        public Boss(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
			// The boss circle depends on IsBossUnit, not on this class or its type.
			Type = EnemyType.Massive;
            fsm = new StateMachine(this);
            fsm.Add((int)StateName.EnemySpawn, new BaseEnemySpawnState());
            fsm.Add((int)StateName.BossIdle, new BossIdleState());
            fsm.Add((int)StateName.BossWalk, new BossWalkState());
            fsm.Add((int)StateName.BossAttack, new BossAttackState());
        }

        #endregion
    }

    /// <summary>
    /// Defensive enemy whose state machine has a heal state in place of an attack state.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public abstract class BaseHealer : BaseEnemy
    {
        #region Constructor

        public BaseHealer()
            : this("Healer", Vector.Zero, Vector.Zero)
        { }

        public BaseHealer(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        { }

        public BaseHealer(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            Type = EnemyType.Defensive;
            fsm = new StateMachine(this);
            fsm.Add((int)StateName.EnemySpawn, new BaseEnemySpawnState());
            fsm.Add((int)StateName.HealerIdle, new HealerIdleState());
            fsm.Add((int)StateName.HealerWalk, new HealerWalkState());
            fsm.Add((int)StateName.HealerHeal, new HealerHealState());

            ImmuneToAggro = true;
        }

        #endregion

        /// <summary>
        /// Get the target to heal.
        /// </summary>
        /// <returns>The target, priority is: first the player unit, then random skeleton unit.</returns>
        public virtual BaseUnit GetHealingTarget(bool unlimitedRange)
        {
            // Returns no target unless a subclass overrides this method.
            return null;
        }
    }

    /// <summary>
    /// Player-team objective crystal. Enemies are drawn to it, the player takes part of the damage
    /// it receives, and it can start a defend quest.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Crystal : BaseEnemy
    {
        /// <summary>
        /// XML attribute name shared by LoadFromXml and SaveToXml.
        /// </summary>
        private string AutoGenerateQuestProperty = "AutoGenerateQuest";
        
        #region Attributes

        [Browsable(true)]
        [Category("Defend")]
        [System.ComponentModel.Description("If a defend this crystal quest will be auto generated.")]
        public bool AutoGenerateQuest { get; set; }

        #endregion

        /// <summary>
        /// Ensures that GenerateQuest is attempted at most once per crystal.
        /// </summary>
        private bool generatedQuest = false;
        private string idleEffectName;
        private EditorEffect idleEffect;

        #region Constructor

        public Crystal()
            : this("CrystalMesh", Vector.Zero, Vector.Zero)
        { }

        public Crystal(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        { }

        public Crystal(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
			Race = UnitRace.Angel;
            Type = EnemyType.Defensive;
            // Being on the player team makes other teams' units its aggro targets in Tick, and
            // makes TakeDamage ignore hits from player-team dealers.
            Team = UnitTeam.Player;
			ArmorType = UnitArmor.Fortified;

            idleEffectName = "CrystalEffect";
            helpArrowType = HelpArrowType.Navigation;
            CountsToUnitLimit = false;
            AutoGenerateQuest = true;
            generatedQuest = false;
            Stunable = false;
            IgnoreBuffs = true;

            // Frostball is added alongside the inherited default weapon and is used through the
            // mage states.
            SkillSystem.AddSkill(new FrostballSkill(this));
			
			fsm = new StateMachine(this);
            fsm.Add((int)StateName.EnemySpawn, new BaseEnemySpawnState());
            fsm.Add((int)StateName.MageIdle, new MageIdleState());
            fsm.Add((int)StateName.MageWalk, new MageWalkState());
            fsm.Add((int)StateName.MageAttack, new MageAttackState());
        }

        #endregion
		
		#region Tick

        public override void Tick()
        {
            base.Tick();

            // An inactive or frozen crystal neither creates quests nor pulls aggro.
            if (!IsActive || (ParentLevel != null && ParentLevel.IsFreezed))
            {
                return;
            }

            // The flag is set before the call, so if the level or player is still missing the
            // quest is never retried.
            if (!generatedQuest && AutoGenerateQuest)
            {
                generatedQuest = true;
                GenerateQuest();
            }

            if (ParentLevel != null)
            {
                ParentLevel.ForEachEntity((entity) =>
                {
                    // On every tick, each non-neutral unit from another team is told to aggro onto
                    // this crystal, with IdleWaitTime passed along.
                    if (entity is BaseUnit unit && unit.Team != Team && unit.Team != UnitTeam.Neutral)
                    {
                        unit.SetAggro(this, IdleWaitTime);
                    }
                    return true;
                });
            }
        }

        #endregion

        #region Render

        public override void Render()
        {
            base.Render();

            if (idleEffect != null && !IsDead)
            {
                // LoadResources only creates the idle effect, so it is activated here on the first
                // render and then moved to follow the crystal.
                if (!idleEffect.Effect.IsActive)
                {
                    idleEffect.Effect.Activate(Position + SoulcraftLevel.EffectOffsetFromGround);
                }
                else
                {
                    idleEffect.Effect.Position = Position + SoulcraftLevel.EffectOffsetFromGround;
                }

                // The effect's pause flag mirrors the level's and changes only when the two
                // differ.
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

        #endregion
		
		public override void TakeDamage(ICaster dealer, Damage damage, bool showGetHit = true)
        {
            // Hits from the crystal's own team are ignored.
            if (dealer != null && dealer.Team == Team)
            {
                return;
            }

            if (ParentLevel != null && ParentLevel.Player != null)
            {
                // The crystal loses no health here. Instead a quarter of each hit goes to the
                // player, so 40 damage costs the player 10. Strength is scaled on the passed
                // Damage object itself.
                damage.Strength *= 0.25f;
                ParentLevel.Player.TakeDamage(dealer, damage, showGetHit);
            }
        }

        protected override void ShowDamage(float damage, bool crit)
        {
            if (healthNumbers != null)
            {
                // Damage numbers appear at the head bone position.
                healthNumbers.AddStatus(HeadBoneMatrix.Translation, ValueHelper.GetValue(MathHelper.Round(damage), 2), crit ? Color.Red : Color.Red, crit ? 1.0f : 1.0f);
            }
        }

        private void GenerateQuest()
        {
            if (ParentLevel != null && ParentLevel.Player != null && AutoGenerateQuest)
            {
                // A defend the crystal quest is available.
                Quests.DefendQuest quest = null;
                // The first active defend quest whose id contains DefendCrystalQuest is joined, so
                // several crystals can share one quest.
                if (Quests.DefendQuest.ActiveDefendQuests.Count > 0)
                {
                    foreach (Quests.DefendQuest defendQuest in Quests.DefendQuest.ActiveDefendQuests)
                    {
                        if (defendQuest.QuestId.Contains("DefendCrystalQuest"))
                        {
                            quest = defendQuest;
                            quest.DefendUnits.Add(this);
                            break;
                        }
                    }
                }

                if (quest == null)
                {
                    quest = new Quests.DefendQuest();
                    // A shared counter numbers each new quest: with DefendQuestNumber at 0, the id
                    // is DefendCrystalQuest0 and the counter becomes 1.
                    quest.QuestId = "DefendCrystalQuest" + Quests.DefendQuest.DefendQuestNumber++;
                    quest.QuestName = Localization.Get("quest_defend_crystal");
                    quest.RewardBaseLevel = ParentLevel.UnitBaseLevel;
                    quest.RewardType = Quests.QuestRewardType.Random;
                    quest.EndLevel = true;
                    quest.RemoveOnLevelEnd = true;
                    quest.DefendUnits.Add(this);
                    Quests.DefendQuest.ActiveDefendQuests.Add(quest);
                    // The quest is registered in the global list, handed to the player's quest
                    // manager and then activated with a delay.
                    ParentLevel.Player.QuestManager.AddQuest(quest);
                    ParentLevel.Player.QuestManager.ActivateQuestDelayed(quest.QuestId);
                }
            }
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.InstanceMode && info.CheckVersion(45))
            {
                // bool.Parse throws on any text other than true or false, ignoring case and
                // surrounding whitespace.
                AutoGenerateQuest = bool.Parse(node.GetAttribute(AutoGenerateQuestProperty, false));
            }
        }

        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            Delta.Utilities.Xml.XmlNode exportNode = base.SaveToXml(parentNode, info);
            
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Written as the text that LoadFromXml parses back.
                exportNode.AddAttribute(AutoGenerateQuestProperty, AutoGenerateQuest.ToString());
            }
            
            return exportNode;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // The base call still adds health bar data, even though LoadResources discards the bar
            // for crystals.
            data.AddEffect(idleEffectName, 1);
        }

        public override void LoadResources()
        {
            base.LoadResources();

            if (healthBar != null)
            {
                // The base has just created a health bar; clearing it means Tick and Render draw
                // none for the crystal.
                healthBar = null;
            }

            if (idleEffect == null)
            {
                // Created unmanaged and not yet activated; Render activates it, moves it and runs
                // it.
                idleEffect = new EditorEffect(idleEffectName, false);
                idleEffect.Effect.IsManaged = false;
            }
        }
    }
}
