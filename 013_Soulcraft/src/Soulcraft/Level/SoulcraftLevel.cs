/*
 * Runs one playable game level: it builds the level from an XML node or a built-in test setup,
 * keeps its terrain parts, lighting, fog and background planes, and stores its entities in a
 * global list plus a 2D block grid. Entities never enter or leave those containers directly: Add
 * and Remove only queue them, and ProcessAddRemoveEntities applies the queues, which Tick calls
 * once per frame after all entities have been ticked. InitializeBlocks creates the queues and the
 * grid, so it has to run before any Add. StartLevel must run before the first Tick, because its
 * first call trims random chests, crystals and gates and starts sound and physics. Render draws
 * the parts, the entities and the planes, and with advanced shaders it also runs a shadow pass and
 * post-processing. Save writes the same attributes and children that Load reads back, with the
 * file version kept in XmlVersion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Delta.Utilities.Helpers;
using Delta.ContentSystem.Xml;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Xml;
using Delta.Rendering;
using Delta.Rendering.Enums;
using Delta.Rendering.Basics.Drawing;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Models;
using Delta.Rendering.Cameras;
using Delta.Rendering.Effects;
using Delta.PhysicsEngine;
using Delta.UserInterface.Scenes;
using WelveVio.Geometry;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Engine.Achievements;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Trigger;
using Soulcraft.Level.Dialogs;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Skills;
using Soulcraft.Campaign;
using Delta.Rendering.Basics.Materials;
using BralaVan;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Equipment;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Level
{
    public class SoulcraftLevel
    {
        #region Constants
        /// <summary>
        /// Written into every saved file by Save through XmlInfo; Load passes thresholds such as 7,
        /// 85, 111 or 136 to CheckVersion to decide whether an older file carries a given group of
        /// attributes.
        /// </summary>
        public const int XmlVersion = 162;

        // Needed for Entity Navigation.
        private const float BlockSize = 20.0f;
        /// <summary>
        /// BlockSize (20 units) is the segment size of the entity grid and also the radius around
        /// the camera target used to pick which block entities are ticked and rendered; the half
        /// value (10) is used as the fog start, the test spawn position and the invincibility buff
        /// argument.
        /// </summary>
        private const float BlockSizeHalf = BlockSize / 2.0f;

        //Xml Keywords & Properties
        private const string LevelKeyword = "Level";
        /// <summary>
        /// These element and attribute names are shared by Save and Load and stored inside level
        /// files, so changing any of the strings stops existing files from providing that value.
        /// </summary>
        private const string EntitiesKeyword = "Entities";
        private const string LevelPartsKeyword = "LevelParts";

        private const string LevelPartOffsetProperty = "LevelPartOffset";

        private const string LightDirectionProperty = "LightDirection";
        private const string LightColorProperty = "LightColor";
        private const string AmbientLightColorProperty = "AmbientLightColor";
        private const string CameraRotationProperty = "CameraRotation";
        private const string CameraRotationListProperty = "CameraRotationList";

        private const string UnitBaseLevelProperty = "UnitBaseLevel";

        private const string WindForceProperty = "WindForce";
        private const string MaxWindVariationProperty = "MaxWindVariation";
        private const string MaxWindMassProperty = "MaxWindMass";
        private const string PlayerPhysicEffectNameProperty = "PlayerPhysicEffectName";
        private const string PlayerPhysicEffectOffsetProperty = "PlayerPhysicEffectOffset";

        private const string AmbientSoundNameProperty = "AmbientSoundName";
        private const string AmbientSoundVolumeProperty = "AmbientSoundVolume";

        private const string InitialDialogKeyword = "InitialDialog";
        private const string EndDialogKeyword = "EndDialog";

        /// <summary>
        /// Holds both background planes as one list; Load only takes it over when it contains
        /// exactly two entries, primary first and secondary second.
        /// </summary>
        private const string BackPlaneListKeyworkd = "BackplaneList";

        private const string ColorCorrectionLutTextureKeyword = "ColorCorrectionLUT";

        private const string FogColorProperty = "FogColor";
        private const string FogStartProperty = "FogStart";
        private const string FogEndProperty = "FogEnd";

        private const string GlowScaleProperty = "GlowScale";
        private const string GlowColorThresholdProperty = "GlowThreshold";

        public static readonly Vector EffectOffsetFromGround = new Vector(0, 0, 0.2f);

        /// <summary>
        /// InputDelay is the number of seconds gamepad input stays blocked after pausing or
        /// freezing, counted down in Tick; WinSoundDelay is the number of seconds between winning
        /// and the won sound.
        /// </summary>
        private const float InputDelay = 0.25f;
        private const float WinSoundDelay = 1.4f;
        #endregion

        #region Members
        /// <summary>
        /// Static, so it is shared by every level instance: the first level constructed with
        /// advanced shader features creates it, and later levels reuse it and only change its LUT
        /// through ColorCorrectionLutTexture.
        /// </summary>
        static RenderTargetManager RenderTargetManager = null;

        /// <summary>
        /// Name of level
        /// </summary>
        [Browsable(true),
        Category("General"),
        Description("Name of level")]
        public string Name
        {
            get { return name; }
        }
        private string name;

        /// <summary>
        /// Is level paused
        /// </summary>
        [Browsable(false)]
        public bool IsPaused
        {
            get { return isPaused; }
            // Pausing also pauses every effect and stops the player's step sound. Setting true
            // resets the gamepad delay to InputDelay and blocks gamepad input; Tick re-enables it
            // only after 0.25 unpaused seconds. Setting false does not unblock input directly.
            set 
            {
                isPaused = value;
                Effect.AllEffectsPaused = value;
                if (Player != null) { Player.DeactivateStepSound(); }

                if (value == true)
                {
                    gamepadInputDelayTimer = InputDelay;
                    IsGamepadInputAllowed = false;
                }
            }
        }
        private bool isPaused;

        public bool IsFreezed
        {
            get { return isFreezed; }
            // Like IsPaused it blocks gamepad input for InputDelay, but effects keep running and
            // Tick still updates entities; only arrow updates and the gamepad countdown stop while
            // frozen.
            set
            {
                isFreezed = value;
                if (Player != null) { Player.DeactivateStepSound(); }

                if (value == true)
                {
                    gamepadInputDelayTimer = InputDelay;
                    IsGamepadInputAllowed = false;
                }
            }
        }
        private bool isFreezed;

        /// <summary>
        /// The main player character
        /// </summary>
        private BasePlayer player;
        [Browsable(false)]
        public BasePlayer Player
        {
            get { return player; }
            // Assigning a new player queues the old one for removal, takes a random spawn point
            // and, unless this instance is a multiplayer client, teleports the player there. The
            // new player is then queued with Add, so it enters the level only on the next
            // ProcessAddRemoveEntities. Assigning the same player again does nothing.
            set
            {
                if (player == value) { return; }

                if (player != null) { Remove(player); }
                player = value;

                PlayerSpawnPoint spawn = GetPlayerSpawnPoint();
                if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                {
                    player.Teleport(spawn.Position);
                    player.Direction = spawn.Direction;
                }
                Add(player);

                // A pet is created only when none exists yet and the player has a pet skin
                // equipped; it is placed one unit off the spawn in X and Y and queued like the
                // player.
                if(Pet == null && player.EquippedPetSkin != null)
                {
                    Pet = new BasePet();
                    Pet.EquippedSkin = player.EquippedPetSkin;
                    Pet.Teleport(spawn.Position + new Vector(1, 1, 0));
                    Add(Pet);
                }

                // The camera is created only once, for the first player assigned, and it is
                // locked; later player assignments keep that camera. UpdateCameraValues applies
                // the current CameraRotation and field of view right away.
                if (PlayerCamera == null)
                {
                    PlayerCamera = new SoulcraftCamera(player, Vector.One);
                    PlayerCamera.IsLocked = true;
                    UpdateCameraValues();
                }
            }
        }
        /// <summary>
        /// Set by the Player setter when the player carries a pet skin; it is an ordinary level
        /// entity, so it is ticked, rendered and saved like the others.
        /// </summary>
        public BasePet Pet;

        /// <summary>
        /// Pathfinder of level for moving units
        /// </summary>
        [Browsable(true),
        Category("General"),
        Description("Pathfinder settings")]
        public Pathfinder Pathfinder { get; set; }
        
        /// <summary>
        /// Wind intensity in given direction
        /// </summary>
        [Browsable(true),
        Category("Physics"),
        Description("Wind intensity in given direction")]
        public Vector WindForce { get; set; }

        /// <summary>
        /// Wind variation based on location
        /// </summary>
        [Browsable(true),
        Category("Physics"),
        Description("Wind variation based on location")]
        public float MaxWindVariation { get; set; }

        /// <summary>
        /// Maximum mass which will be affected by wind
        /// </summary>
        [Browsable(true),
        Category("Physics"),
        Description("Maximum mass which will be affected by wind")]
        public float MaxWindMass { get; set; }

        /// <summary>
        /// Name of Player Physics effect
        /// </summary>
        [Browsable(true),
        Category("Physics"),
        Description("Name of Player Physics effect")]
        public string PlayerPhysicEffectName { get; set; }

        /// <summary>
        /// Offset for positioning the Player Physic Effect
        /// </summary>
        [Browsable(true),
        Category("Physics"),
        Description("Offset for positioning the Player Physic Effect")]
        public Vector PlayerPhysicEffectOffset { get; set; }

        /// <summary>
        /// Offset for level parts
        /// </summary>
        private Vector levelPartOffset;
        [Browsable(true),
        Category("General"),
        Description("Offset for level parts")]
        public Vector LevelPartOffset
        {
            get { return levelPartOffset; }
            // The offset is pushed to every level part, and the pathfinder is rebuilt because its
            // nodes come from the parts' ground physics; assigning an unchanged value skips both
            // steps.
            set
            {
                if (levelPartOffset != value)
                {
                    levelPartOffset = value;

                    foreach (LevelPart part in levelParts)
                    {
                        part.PositionOffset = levelPartOffset;
                    }

                    RegeneratePathfinder();
                }
            }
        }

        /// <summary>
        /// Sun position (Direction from origin to Sun)
        /// </summary>
        private Vector lightDirection;
        [Browsable(true),
        Category("Light"),
        Description("Sun position (Direction from origin to Sun)")]
        public Vector LightDirection
        {
            get { return lightDirection; }
            // The direction is normalized before it is stored and forwarded to the global Light,
            // so the getter returns a unit vector whatever length was assigned.
            set 
            {
                value.Normalize();
                lightDirection = value;
                Light.Direction = lightDirection;
            }
        }
        
        /// <summary>
        /// Sun color. Accepts values above 1.0 for special effects
        /// </summary>
        private PreciseColor lightColor;
        [Browsable(true),
        Category("Light"),
        Description("Sun color. Accepts values above 1.0 for special effects")]
        public PreciseColor LightColor
        {
            get { return lightColor; }
            set
            {
                lightColor = value;
                Light.DirectionalColor = lightColor;
            }
        }

        /// <summary>
        /// LUT texture name for the color correction
        /// </summary>
        private string colorCorrectionLutTexture;
        [Browsable(true),
        Category("Light"),
        Description("Color correction LUT texture name")]
        public string ColorCorrectionLutTexture
        {
            get { return colorCorrectionLutTexture; }
            // The name is always stored, but it reaches the renderer only when the shared
            // RenderTargetManager exists, which needs advanced shader features.
            set
            {
                colorCorrectionLutTexture = value;
                if (RenderTargetManager != null)
                {
                    RenderTargetManager.SetLUTTexture(colorCorrectionLutTexture);
                }
            }
        }

        /// <summary>
        /// Fog color.
        /// </summary>
        [Browsable(true),
        Category("Light"),
        Description("Fog color.")]
        public Color FogColor
        {
            // Fog settings live on the static BaseMaterial rather than on this instance, so every
            // level and material shares them and the level that wrote them last sets the fog for
            // all.
            get { return BaseMaterial.FogColor; }
            set { BaseMaterial.FogColor = value; }
        }

        /// <summary>
        /// Fog start value.
        /// </summary>
        [Browsable(true),
        Category("Light"),
        Description("Fog start value.")]
        public float FogStart
        {
            get { return BaseMaterial.FogStart; }
            set { BaseMaterial.FogStart = value; }
        }

        /// <summary>
        /// Fog end value.
        /// </summary>
        [Browsable(true),
        Category("Light"),
        Description("Fog end value.")]
        public float FogEnd
        {
            get { return BaseMaterial.FogEnd; }
            set { BaseMaterial.FogEnd = value; }
        }

        /// <summary>
        /// Glow scaling value.
        /// </summary>
        [Browsable(true),
        Category("Light"),
        Description("Glow scaling value.")]
        public float GlowScale
        {
            get {  return BaseMaterial.GlowScale; }
            set { BaseMaterial.GlowScale = value; }
        }

        /// <summary>
        /// Glow color threshold.
        /// </summary>
        [Browsable(true),
        Category("Light"),
        Description("Glow color threshold.")]
        public float GlowColorThreshold
        {
            // The threshold is kept in the Z component of the blur kernel offset, next to the
            // texel size in X and Y; at 1280x720 the setter stores (0.00078125, 0.0013889, value).
            // Without a RenderTargetManager the getter returns 0 and the setter drops the value.
            get { return RenderTargetManager != null
                ? RenderTargetManager.RawSceneImage.BlurKernelOffset.Z
                : 0;                }
            set 
            {
                if (RenderTargetManager != null)
                {
                    RenderTargetManager.RawSceneImage.BlurKernelOffset =
                        new Vector(1.0f / Settings.Resolution.Width, 1.0f / Settings.Resolution.Height, value);
                }
            } 
        }

        /// <summary>
        /// Ambient light color
        /// </summary>
        private Color ambientColor;
        [Browsable(true),
        Category("Light"),
        Description("Ambient light color")]
        public Color AmbientColor
        {
            get { return ambientColor; }
            set 
            { 
                ambientColor = value;
                Light.AmbientColor = ambientColor;
            }
        }

        /// <summary>
        /// Looped ambient sound name
        /// </summary>
        [Browsable(true),
        Category("General"),
        Description("Looped ambient sound name")]
        public string AmbientSoundName { get; set; }

        /// <summary>
        /// Volume of ambient sound
        /// </summary>
        [Browsable(true),
        Category("General"),
        Description("Volume of ambient sound")]
        public float AmbientSoundVolume { get; set; }

        /// <summary>
        /// Default Camera rotation for this level. Only used in editor
        /// </summary>
        private float cameraRotation;
        [Browsable(true),
        Category("General"),
        Description("Default Camera rotation for this level. Only used in editor")]
        public float CameraRotation
        {
            get { return cameraRotation; }
            // Stores the rotation and refreshes the camera offset; before a PlayerCamera exists
            // only the stored value changes, and the Player setter applies it once the camera is
            // created.
            set 
            { 
                cameraRotation = value;
                UpdateCameraValues();
            }
        }

        /// <summary>
        /// One of given rotations is used as camera rotation ingame
        /// </summary>
        [Browsable(true),
        Category("General"),
        Description("One of given rotations is used as camera rotation ingame")]
        public IList<FloatWrapper> CameraRotationList { get; set; }

        /// <summary>
        /// Camera reference position for this level (Position, target, etc.)
        /// </summary>
        [Browsable(false)]
        public SoulcraftCamera PlayerCamera { get; private set; }

        /// <summary>
        /// Background plane effect (sky, water, lava)
        /// </summary>
        [Browsable(true),
        Category("General"),
        Description("Background plane effect (sky, water, lava)")]
        public BackgroundPlane BackPlane { get; set; }

        /// <summary>
        /// SecondaryBackground plane effect (sky, water, lava)
        /// </summary>
        [Browsable(true),
        Category("ZOptional"),
        Description("SecondaryBackground plane effect (sky, water, lava)")]
        public BackgroundPlane SecondaryBackPlane { get; set; }

        /// <summary>
        /// Offset level value for each unit in this level.
        /// </summary>
        private int unitBaseLevel;
        [Browsable(true),
        Category("General"),
        Description("Offset level value for each unit in this level.")]
        public int UnitBaseLevel
        {
            get { return unitBaseLevel; }
            // Recomputes AggroFactor for the new base level, then makes every placed unit
            // recalculate its level and level-dependent values. Units still sitting in the add
            // queue are not visited by ForEachEntity.
            set 
            {
                unitBaseLevel = value;
                AggroFactor = UnitHelper.GetValueForLevel(1.0f, unitBaseLevel);
                
                ForEachEntity(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null) { unit.CalculateLevel(); unit.UpdateValuesByLevel(); }

                    return true;
                });
            }
        }

        [Browsable(false)]
        public float ElitePercentage { get; set; }

        /// <summary>
        /// Is level won already?
        /// </summary>
        private bool levelWon;
        [Browsable(false)]
        public bool LevelWon
        {
            get { return levelWon; }
            // The win sequence runs only on a false-to-true change: all enemies are killed, the
            // player gets invincibility and a soul suck range buff with modifier 15, loses control
            // and plays the win animation, and the end dialog runs if it is enabled. Any
            // assignment, including a repeat, stores the value and triggers the achievement check.
            set
            {
                if (value == true && levelWon == false)
                {
                    KillAllEnemies();
                    if (Player != null)
                    {
                        InvincibleBuff invincibility = new InvincibleBuff(Player, BlockSizeHalf);
                        invincibility.Activate(Player);

                        SoulSuckRangeBuff soulsuckbuff = new SoulSuckRangeBuff(Player);
                        soulsuckbuff.Modifier = 15.0f;
                        soulsuckbuff.Activate(Player);

                        Player.DisableControls = true;
                        Player.PlayWinAnimation(0);
                    }

                    if (EndDialog != null && EndDialog.Enabled)
                    {
                        EndDialog.Execute(this, false);
                    }
                }

                levelWon = value;
                AchievementManager.CheckLevelProgressAchievements(this);
            }
        }

        /// <summary>
        /// Under HdPhysics, Tick uses this flag to start or stop the effect that follows the
        /// player.
        /// </summary>
        public bool EnvironmentPhysicsEnabled;

        /// <summary>
        /// Is level lost already?
        /// </summary>
        private bool levelFailed;
        [Browsable(false)]
        public bool LevelFailed 
        {
            get { return levelFailed; }
            set { levelFailed = value; }
        }

        /// <summary>
        /// The Chapter level of this instance.
        /// </summary>
        [Browsable(false)]
        public int ChapterLevel { get; set; }

        /// <summary>
        /// The relative Chapter level of this instance.
        /// </summary>
        [Browsable(false)]
        public int RelativeChapterLevel { get; set; }

        /// <summary>
        /// The meta info of this instance.
        /// </summary>
        [Browsable(false)]
        public MetaLevel MetaLevel { get; set; }

        /// <summary>
        /// Level playtime stat
        /// </summary>
        [Browsable(false)]
        public long Playtime { get; private set; }

        [Browsable(false)]
        public int DifficultyLevel { get; set; }

        /// <summary>
        /// Level team-manager.
        /// </summary>
        [Browsable(false)]
        public TeamManager TeamManager { get; set; }

        /// <summary>
        /// The aggro factor for the whole level
        /// </summary>
        [Browsable(false)]
        public float AggroFactor { get; private set; }

        /// <summary>
        /// Counts gates spawned after the first one; SpawnNextGate increments it and the first
        /// StartLevel call resets it to zero.
        /// </summary>
        private int killedGatesCount;
        [Browsable(false)]
        public int KilledGatesCount
        {
            get { return killedGatesCount; }
        }

        private BaseScene currentScene;
        [Browsable(false)]
        public BaseScene CurrentScene
        {
            get { return currentScene; }
        }

        private EnvironmentUnit environmentUnit;

        [Browsable(false)]
        public EnvironmentUnit EnvironmentUnit
        {
            // Created on first access and bound to this level, with its level calculated from the
            // current UnitBaseLevel at that moment.
            get
            {
                if (environmentUnit == null)
                {
                    environmentUnit = new EnvironmentUnit();
                    environmentUnit.ParentLevel = this;
                    environmentUnit.CalculateLevel();
                }
                return environmentUnit;
            }
        }

        /// <summary>
        /// Render shows queued messages one at a time: each frame at most one is taken from the
        /// queue, and only when the previous message has finished.
        /// </summary>
        public Queue<IngameMessageEffectParameters> MessageQueue;
        public IngameMessageEffect IngameMessageEffect;
        public IngameTutorialEffect IngameTutorialEffect;

        /// <summary>
        /// Indicates whether the level is a tutorial level.
        /// </summary>
        [Browsable(false)]
        public bool IsTutorial
        {
            // True for a meta level whose LocationId is zero or below, or when the campaign type
            // is Tutorial; a level with no MetaLevel can still be a tutorial through its campaign
            // type.
            get {
                return (MetaLevel != null && MetaLevel.LocationId <= 0) || CampaignType == Soulcraft.Campaign.CampaignLevelType.Tutorial;
            }
        }

        /// <summary>
        /// BeginDialog
        /// </summary>
        [DisplayName("BeginDialog")]
        public DialogTriggerAction InitialDialog { get; set; }
        /// <summary>
        /// EndDialog
        /// </summary>
        public DialogTriggerAction EndDialog { get; set; }

        [Browsable(false)]
        public CampaignLevelType CampaignType { get; set; }

        private CampaignLevelMetaInfo campaignLevelMetaInfo;
        [Browsable(false)]
        public CampaignLevelMetaInfo CampaignLevelMetaInfo
        {
            get { return campaignLevelMetaInfo; }
            // The value is stored only when the campaign manager finds a matching level and
            // MetaLevel is set; otherwise the assignment is ignored and the previous value stays.
            // For Special and Tutorial levels the difficulty is copied from the campaign level's
            // meta level.
            set
            {
                CampaignLevel campaignLevel = CampaignManager.Instance.GetLevelByMetaInfo(value);
                if (campaignLevel != null && MetaLevel != null)
                {
                    // Set the meta level to the campaign level to spare level settings.
                    if (campaignLevel.Type == CampaignLevelType.Special || campaignLevel.Type == CampaignLevelType.Tutorial)
                    {
                        MetaLevel.Difficulty = campaignLevel.MetaLevel.Difficulty;
                        MetaLevel.DifficultyLevel = campaignLevel.MetaLevel.DifficultyLevel;
                    }

                    campaignLevelMetaInfo = value;
                }
            }
        }

        [Browsable(false)]
        public bool DisableGamelogicOptimization { get; set; }

        /// <summary>
        /// The gate chosen at random by the first StartLevel call, with its triggers activated; it
        /// stays null on multiplayer clients and when the level has no random gates.
        /// </summary>
        public Gate FirstGate { get; private set; }

        /// <summary>
        /// Cleared by the IsPaused and IsFreezed setters and set again by Tick once the input delay
        /// has counted down to zero.
        /// </summary>
        public bool IsGamepadInputAllowed { get; set; }

        private List<TriggerAction> actionList;
        public List<TriggerAction> ActionList
        {
            // Created on first access so that callers can append actions without a null check;
            // Tick executes the actions and drops each one whose TryExecute returns true.
            get
            {
                if (actionList == null)
                {
                    actionList = new List<TriggerAction>();
                }
                return actionList;
            }
            set
            {
                actionList = value;
            }
        }

        [Browsable(false)]
        public Dictionary<string, Hint> HintList { get; private set; }
        /// <summary>
        /// Caches one overlay material per material string so that hints using the same string
        /// share a single material and its animation.
        /// </summary>
        private Dictionary<string, Material2DColored> hintMaterials;

        private HelpArrowManager arrowManager;

        private float alphaValueForGameOverOverlay;
        
        private bool playedEndSound;

        private string levelWonSoundName;
        private string playerDiedSoundName;

        /// <summary>
        /// Counts down from WinSoundDelay after the level is won; the won sound plays once when it
        /// drops below zero.
        /// </summary>
        private float winSoundDelayTimer;

        private string[] musicNames;

        private Delta.Multimedia.Music playingMusic;

        private Delta.Multimedia.Sound ambientSound;

        /// <summary>
        /// The terrain pieces of the level; their ground physics feeds the pathfinder and their
        /// bounds size the entity grid.
        /// </summary>
        public List<LevelPart> levelParts;

        private EditorEffect playerPhysicEffect;

        /// <summary>
        /// The area triggers currently in the level, kept in step by ProcessAddRemoveEntities so
        /// that Tick can find the nearest active one without walking every entity.
        /// </summary>
        private List<AreaTrigger> areaTriggerList;

        /// <summary>
        /// Holds every non-global entity, bucketed by position, so that the area around the camera
        /// can be ticked and rendered without visiting the whole level.
        /// </summary>
        private Segmented2DList<BaseEntity> blocks;
  
        /// <summary>
        /// Filled directly by Load, before the add queue is processed, and again by
        /// ProcessAddRemoveEntities, which checks Contains so that a spawn point loaded from file
        /// is not listed twice.
        /// </summary>
        private List<PlayerSpawnPoint> playerSpawnPoints;
        #endregion

        #region Properties

        /// <summary>
        /// Recomputed on every unpaused Tick, counting only global, living BaseEnemy entities that
        /// count toward the unit limit; enemies stored in the block grid are not included.
        /// </summary>
        [Browsable(false)]
        public int EnemyCount { get; private set; }
        #endregion
        
        #region Constructors
        /// <summary>
        /// Defaults are set first, then physics, the background planes, the dialogs and the shared
        /// render target manager, and only then is the level content built, because Load replaces
        /// several of those defaults (planes, dialogs, light, fog). The name "test" and any name
        /// starting with "&lt;" build the test setup instead of loading a file.
        /// </summary>
        public SoulcraftLevel(String levelName)
        {
            HintList = new Dictionary<string, Hint>();
            hintMaterials = new Dictionary<string, Material2DColored>();

            AmbientSoundName = "";
            AmbientSoundVolume = 1.0f;
            DisableGamelogicOptimization = false;

            unitBaseLevel = 1;
            ChapterLevel = 1;
            RelativeChapterLevel = 1;
            DifficultyLevel = 1;
            Playtime = 0;
            EnemyCount = 0;
            AggroFactor = 1.0f;

            GlowColorThreshold = 0.8f;
            GlowScale = 2f;

            CampaignType = CampaignLevelType.Quest;

            PlayerPhysicEffectName = "";
            EnvironmentPhysicsEnabled = true;

            colorCorrectionLutTexture = "3DLutTest_Tileable";
            FogColor = new Color(0.3f, 0.3f, 0.4f, 0.0f);
            FogStart = BlockSizeHalf;
            FogEnd = 100.0f;

            name = FileHelper.GetFilename(levelName, true);
            Pathfinder = new Pathfinder(3.0f);
            levelParts = new List<LevelPart>();
            playerSpawnPoints = new List<PlayerSpawnPoint>();
            randomGates = new List<Gate>();

            CameraRotationList = new List<FloatWrapper>();

            TeamManager = new TeamManager();

            arrowManager = new HelpArrowManager();

            MessageQueue = new Queue<IngameMessageEffectParameters>();
            IngameMessageEffect = new IngameMessageEffect();
            IngameMessageEffect.LoadResources();

            IngameTutorialEffect = new IngameTutorialEffect();
            IngameTutorialEffect.LoadResources();

            // With HdPhysics the simulation starts paused and single-threaded with a default wind
            // field; the first StartLevel call unpauses it. Without HdPhysics the sign of the
            // default gravity is inverted.
            if (Setup.HdPhysics == true)
            {
                Physics.IsPaused = true;
                Physics.Gravity = Physics.DefaultGravity;
                Physics.Multithreading = false;

                WindForceField windForceField = Physics.CreateWindForceField(new Vector(0.5f, 0.5f, 9.5f), 0.3f);
                windForceField.Enabled = true;
            }
            else
            {
                Physics.Gravity = -Physics.DefaultGravity;
            }

            // Default sky plane that faces the camera; Load disposes it and takes the plane stored
            // in the file when one is present.
            BackPlane = new BackgroundPlane(100, 100, 0, "sky_Tileable", true)
            {
                TextureAnimation = new Point(0.005f, 0.0025f),
                FaceCamera = true,
                MoveFactor = 0.0f,
                TextureRepeat = 1.0f,
                CameraDistance = 50.0f
            };

            SecondaryBackPlane = new BackgroundPlane(100, 100, 0, "lava_new_Tileable", true)
            {
                Enabled = false,
                TextureAnimation = new Point(0.005f, 0.0025f),
                FaceCamera = false,
                MoveFactor = 0.0f,
                TextureRepeat = 1.0f,
                CameraDistance = 50.0f
            };

            // Empty dialogs bound to this level, so that LevelWon and StartLevel can test Enabled
            // without a null check even when the file has no dialogs.
            InitialDialog = new DialogTriggerAction();
            InitialDialog.ParentLevel = this;
            EndDialog = new DialogTriggerAction();
            EndDialog.ParentLevel = this;
            
            colorCorrectionLutTexture = "3DLutTest_Tileable";
            // Only the first level constructed with advanced shader features creates the static
            // manager; later levels reuse it.
            if (Settings.UseAdvancedShaderFeatures && RenderTargetManager == null)
            {
                RenderTargetManager = new RenderTargetManager(colorCorrectionLutTexture);
            }

            // Load runs before the sound and music names below are assigned, so nothing during
            // loading may depend on them.
            if (levelName == "test")
            {
                SetupFakeLevel(false);
            }
            else if(levelName.StartsWith("<"))
            {
                SetupFakeLevel(true);
            }
            else
            {
                Load(levelName);
            }

            levelWonSoundName = "ingame_won";
            playerDiedSoundName = "enmy_efx_angel_die_crusader";

            musicNames = new string[3];
            musicNames[0] = "Soulcraft_Atmo1";
            musicNames[1] = "Soulcraft_EpicScore1";
            musicNames[2] = "Soulcraft_EpicScore2";

            BaseMaterial.FogColor = FogColor;
            BaseMaterial.FogStart = FogStart;
            BaseMaterial.FogEnd = FogEnd;
        }

        /// <summary>
        /// Switches every mesh of every level part to one of its per-pass materials: the ScenePass
        /// material when shadows are requested and advanced shader features are on, and the
        /// ShadowPass material in every other case.
        /// </summary>
        public void SetShadowRendering(bool enable)
        {
            bool realEnable = enable && Settings.UseAdvancedShaderFeatures;

            if (realEnable)
            {
                foreach (LevelPart lp in levelParts)
                {
                    foreach (Mesh lpMesh in lp.groundLevel.levelMeshes)
                    {
                        lpMesh.Material = lpMesh.AddtionalPassMaterials[RenderPasses.ScenePass];
                    }
                }
            }
            else
            {
                foreach (LevelPart lp in levelParts)
                {
                    foreach (Mesh lpMesh in lp.groundLevel.levelMeshes)
                    {
                        lpMesh.Material = lpMesh.AddtionalPassMaterials[RenderPasses.ShadowPass];
                    }
                }
            }
        }

        /// <summary>
        /// Without advanced shader features every mesh gets its ShadowPass material, and the meshes
        /// and both background planes are forced onto the Normal draw layer; with them, every mesh
        /// gets its ScenePass material. StartLevel calls this on each start.
        /// </summary>
        public void PrepareAdvancedShaders()
        {
            if (!Settings.UseAdvancedShaderFeatures)
            {
                foreach (LevelPart lp in levelParts)
                {
                    foreach (Mesh lpMesh in lp.groundLevel.levelMeshes)
                    {
                        lpMesh.Material = lpMesh.AddtionalPassMaterials[RenderPasses.ShadowPass];
                        lpMesh.Material.DrawLayer = RenderLayer.Normal;
                    }
                }

                if (BackPlane != null)
                {
                    BackPlane.material.DrawLayer = RenderLayer.Normal;
                }

                if (SecondaryBackPlane != null)
                {
                    SecondaryBackPlane.material.DrawLayer = RenderLayer.Normal;
                }
            }
            else
            {
                foreach (LevelPart lp in levelParts)
                {
                    foreach (Mesh lpMesh in lp.groundLevel.levelMeshes)
                    {
                        lpMesh.Material = lpMesh.AddtionalPassMaterials[RenderPasses.ScenePass];
                    }
                }
            }
        }

        /// <summary>
        /// The zoom-in and zoom-out phases are given as fractions of the total duration; duration 2
        /// with 0.25 and 0.25 gives 0.5 seconds in, 0.5 seconds out and 1 second held at
        /// targetDistance.
        /// </summary>
        public static void AddZoom(float duration, float targetDistance, float zoomInPercentage, float zoomOutPercentage)
        {
            CameraModifier modifier = new CameraModifier();
            modifier.Duration = duration;
            modifier.ZoomDistance = targetDistance;
            modifier.ZoomInDuration = duration * zoomInPercentage;
            modifier.ZoomOutDuration = duration * zoomOutPercentage;
            modifier.Activate();
        }

        /// <summary>
        /// Creates and activates a camera modifier that only shakes; Tick advances modifiers
        /// through CameraModifier.ProcessModifiers only on its optimized, camera-culled path.
        /// </summary>
        public static void AddShake(float duration, float strength, float falloff)
        {
            CameraModifier modifier = new CameraModifier();
            modifier.Duration = duration;
            modifier.ShakeStrength = strength;
            modifier.ShakeFalloff = falloff;
            modifier.Activate();
        }
        #endregion

        #region "Transitional Code"
        /// <summary>
        /// Rotates the base camera offset from the game settings about the Z axis by
        /// CameraRotation, so the camera circles the player at a constant height and distance.
        /// </summary>
        public Vector GetCameraOffset()
        {
            Matrix camRotMatrix = Matrix.CreateRotationZ(CameraRotation);
            Vector offset = SoulcraftSettings.Instance.BaseCameraOffset;
            Vector offsetTransformed = Vector.Zero;
            Vector.Transform(ref offset, ref camRotMatrix, ref offsetTransformed);
            return offsetTransformed;
        }

        /// <summary>
        /// Does nothing until PlayerCamera exists; it is called from the CameraRotation setter and
        /// when the Player setter creates the camera.
        /// </summary>
        private void UpdateCameraValues()
        {
            if (PlayerCamera != null)
            {
                PlayerCamera.OffsetToTarget = GetCameraOffset();
                PlayerCamera.FOV = MathHelper.DegreeToRadians(SoulcraftSettings.Instance.FieldOfView);
            }
        }
        #endregion

        #region Level Methods (Initialize/Update/Render)

        /// <summary>
        /// Initialize the level blocks for entity management.
        /// </summary>
        private void InitializeBlocks()
        {
            // Initialize lists:
            globalEntities = new List<BaseEntity>();
            // All entity lists are recreated here, so any entities still queued by Add or Remove
            // are dropped; callers that rebuild the level collect the placed entities beforehand
            // and add them again afterwards.
            entityRemoveList = new List<BaseEntity>();
            entityAddList = new List<BaseEntity>();
            enemiesSpawnedWhileDead = new List<BaseEntity>();
            areaTriggerList = new List<AreaTrigger>();

            // Initialize blocks:
            BoundingBox box;
            // Without level parts the grid covers ±100 units in X and Y and ±30 in Z; otherwise it
            // covers the union of every part's ground physics bounds.
            if (levelParts.Count <= 0)
            {
                box = new BoundingBox(new Vector(-100.0f, -100.0f, -30.0f), new Vector(100.0f, 100.0f, 30.0f));
            }
            else
            {
                box = levelParts[0].GroundPhysics.GetBoundingBox();
            }
            Vector min = box.Min;
            Vector max = box.Max;
            foreach (LevelPart part in levelParts)
            {
                BoundingBox partBox = part.GroundPhysics.GetBoundingBox();
                min = Vector.Min(min, partBox.Min);
                max = Vector.Max(max, partBox.Max);
            }

            // The grid is built over that union with BlockSize as its segment size, so entities
            // outside every part's bounds lie outside the grid.
            levelBoundingBox = new BoundingBox(min, max);
            blocks = new Segmented2DList<BaseEntity>(BlockSize, min, max);
        }

        /// <summary>
        /// Rebuilds the navigation graph from scratch, one node per level part's ground physics,
        /// and then processes the nodes; it is needed whenever parts or their offset change.
        /// </summary>
        public void RegeneratePathfinder()
        {
            Pathfinder.Clear();
            foreach (LevelPart part in levelParts)
            {
                Pathfinder.AddNode(part.GroundPhysics);
            }
            Pathfinder.ProcessNodes();
        }

        private void AddLevelPart(LevelPart levelPart)
        {
            levelParts.Add(levelPart);
        }

        /// <summary>
        /// Replaces all level parts with a single part that uses the new render mesh and keeps the
        /// first part's ground and wall physics names. With no parts at all, both physics names are
        /// empty. Placed entities are collected before InitializeBlocks clears the lists, re-added,
        /// and processed immediately, so they are back in the level when the method returns, having
        /// gone through LoadResources and Spawn again.
        /// </summary>
        public void SetLevelMesh(string meshName)
        {
            LevelPart lp = levelParts.Count <= 0 ? null : levelParts[0];
            string oldGround = "";
            string oldWalls = "";
            if (lp != null)
            {
                oldGround = lp.GroundPhysicsMeshName;
                oldWalls = lp.WallPhysicsMeshName;
            }

            // Generate entity list:
            List<BaseEntity> allEntities = new List<BaseEntity>();
            ForEachEntity(entity =>
            {
                allEntities.Add(entity);
                return true;
            });

            // LevelPart takes the render mesh name, the ground physics name, the wall physics name
            // and the offset, in that order.
            LevelPart newLp = new LevelPart(meshName, oldGround, oldWalls, LevelPartOffset);
            levelParts.Clear();
            AddLevelPart(newLp);
            InitializeBlocks();

            foreach (BaseEntity entity in allEntities)
            {
                Add(entity);
            }
            ProcessAddRemoveEntities();
        }

        /// <summary>
        /// Needs at least one level part, since the first one is indexed directly. The first part's
        /// ground level name goes into the mesh slot, the new name into the ground physics slot,
        /// and the entities are carried over as in SetLevelMesh.
        /// </summary>
        public void SetGroundPhysics(string meshName)
        {
            LevelPart lp = levelParts[0];
            string oldGround = lp.GroundLevelName;
            string oldWalls = lp.WallPhysicsMeshName;

            // Generate entity list:
            List<BaseEntity> allEntities = new List<BaseEntity>();
            ForEachEntity(entity =>
            {
                allEntities.Add(entity);
                return true;
            });

            LevelPart newLp = new LevelPart(oldGround, meshName, oldWalls, LevelPartOffset);
            levelParts.Clear();
            
            AddLevelPart(newLp);
            InitializeBlocks();

            foreach (BaseEntity entity in allEntities)
            {
                Add(entity);
            }
            ProcessAddRemoveEntities();
        }

        /// <summary>
        /// Needs at least one level part. The first part's ground level name and ground physics
        /// name fill the mesh and ground slots, and the new name fills the wall slot; the entities
        /// are carried over as in SetLevelMesh.
        /// </summary>
        public void SetWallPhysics(string meshName)
        {
            LevelPart lp = levelParts[0];
            string oldGround = lp.GroundLevelName;
            string oldWalls = lp.GroundPhysicsMeshName;

            // Generate entity list:
            List<BaseEntity> allEntities = new List<BaseEntity>();
            ForEachEntity(entity =>
            {
                allEntities.Add(entity);
                return true;
            });

            LevelPart newLp = new LevelPart(oldGround, oldWalls, meshName, LevelPartOffset);
            levelParts.Clear();
            
            AddLevelPart(newLp);
            InitializeBlocks();

            foreach (BaseEntity entity in allEntities)
            {
                Add(entity);
            }
            ProcessAddRemoveEntities();
        }

        /// <summary>
        /// The opened scene becomes currentScene; Tick updates it even while the level is paused,
        /// and Render draws it while it is open.
        /// </summary>
        public void RunDialog(DialogParameters dialogParams)
        {
            DialogScene scene = new DialogScene(this, dialogParams);
            
            scene.Open();

            currentScene = scene;
        }


        /// <summary>
        /// Method to add Testdata
        /// </summary>
        private void SetupFakeLevel(bool empty)
        {
            // Light
            LightDirection = new Vector(-83.9798f, 95.56f, 110.004f);
            Vector lightPosition = new Vector(-3.75f, 0, 5);
            lightPosition.Normalize();
            lightPosition *= 13;

            CameraRotation = 45.0f;

            WindForce = new Vector(0.5f, 0.5f, 9.5f);
            MaxWindVariation = 0.3f;
            MaxWindMass = 0.0f;

            PlayerPhysicEffectName = "GlowingDots";

            // The grid and the entity queues have to exist before the spawn point can be queued;
            // the spawn point is placed at (10, 10, 0).
            InitializeBlocks();
            RegeneratePathfinder();
            PlayerSpawnPoint playerspawn = new PlayerSpawnPoint(new Vector(BlockSizeHalf, BlockSizeHalf, 0));
            Add(playerspawn);
        }

        /// <summary>
        /// Visits the placed entities first, then the entities queued by Add that
        /// ProcessAddRemoveEntities has not yet placed.
        /// </summary>
        public void ForEachEntity(Segmented2DList<BaseEntity>.ItemDelegate entityDelegate, bool includeAddList)
        {
            ForEachEntity(entityDelegate);

            foreach (BaseEntity entity in entityAddList)
            {
                if (!entityDelegate(entity))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Iterates over all entities of the level with a delegate.
        /// </summary>
        /// <param name="entityDelegate">
        /// Predicate that is called for every entity.
        /// Predicate should return true to keep going.
        /// </param>
        public void ForEachEntity(Segmented2DList<BaseEntity>.ItemDelegate entityDelegate)
        {
            // Iterate over global entities:
            foreach (BaseEntity entity in globalEntities)
            {
                // A false result stops the walk at once, and the block entities are then skipped
                // as well; global entities are always visited before the block grid.
                if (!entityDelegate(entity))
                {
                    return;
                }
            }

            // Iterate over block entities:
            blocks.ForEach(entityDelegate);
        }

        /// <summary>
        /// Block entities come from the grid query around position; if that pass returns false, the
        /// global entities are skipped. Global entities are then tested in 2D only, ignoring Z.
        /// </summary>
        public void ForEachEntity2D(Segmented2DList<BaseEntity>.ItemDelegate entityDelegate,
            Vector position, float radius)
        {
            // Iterate over block entities:
            if (!blocks.ForEach(entityDelegate, position, radius))
            {
                return;
            }

            // Iterate over global entities:
            Vector diff;
            float distanceSquared;
            float radiusTests = radius * radius;
            float positionTestsX = position.X;
            float positionTestsY = position.Y;
            float radiusTestsPlus;

            foreach (BaseEntity entity in globalEntities)
            {
                BaseUnit entityUnit = entity as BaseUnit;
                if (entityUnit != null)
                {
                    radiusTestsPlus = entityUnit.HitRadius * entityUnit.StatMultiplier;
                }
                else
                {
                    radiusTestsPlus = 0.0f;
                }
                diff.X = entity.Position.X - positionTestsX;
                diff.Y = entity.Position.Y - positionTestsY;
                distanceSquared = diff.X * diff.X + diff.Y * diff.Y;
                // A unit's hit radius, scaled by StatMultiplier, widens the test: at distance 5,
                // radius 4 and scaled hit radius 4.5, the check is 25 - 20.25 = 4.75 < 16, so the
                // entity is visited. Non-units use a hit radius of 0.
                if (distanceSquared - radiusTestsPlus * radiusTestsPlus < radiusTests)
                {
                    if (!entityDelegate(entity))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Only queues the entity; it gets its parent level, resources and spawn call, and joins
        /// the grid or the global list, on the next ProcessAddRemoveEntities. The queue exists only
        /// after InitializeBlocks.
        /// </summary>
        public void Add(BaseEntity entity)
        {
            entityAddList.Add(entity);
        }

        /// <summary>
        /// Remove an entity from the level on the next tick.
        /// </summary>
        /// <param name="entity"></param>
        public void Remove(BaseEntity entity)
        {
            // Like Add, this is deferred so that entities can remove themselves or others during
            // ticks while the entity lists are being walked.
            entityRemoveList.Add(entity);
        }

        /// <summary>
        /// Any hint with the same id is removed first, so adding again replaces it instead of
        /// throwing on the dictionary key. A material is created once per material string and its
        /// animation is started only at creation.
        /// </summary>
        public void AddHint(string id, string hintMaterialString, HintType hintType, HintAlignment hintAlignment)
        {
            RemoveHint(id);
            if (hintMaterials.ContainsKey(hintMaterialString) == false)
            {
                hintMaterials.Add(hintMaterialString, new Material2DColored(hintMaterialString) { DrawLayer = RenderLayer.Overlay });
                if (hintMaterials[hintMaterialString].IsAnimated)
                {
                    hintMaterials[hintMaterialString].StartAnimation();
                }
            }
            Material2DColored hintMaterial = hintMaterials[hintMaterialString];
            HintList.Add(id, new Hint(hintType, hintAlignment, hintMaterial));
        }

        public void RemoveHint(string id)
        {
            if (HintList.ContainsKey(id))
            {
                HintList.Remove(id);
            }
        }

        public void AddHelpArrow(BaseUnit unit, HelpArrowType arrowType, bool onEdge)
        {
            arrowManager.AddArrow(unit, arrowType, onEdge);
        }

        /// <summary>
        /// Each flag makes the matching random pruning in StartLevel happen only on the first call,
        /// so restarting the level does not thin out chests, crystals or gates a second time.
        /// </summary>
        private bool randomChestsRemoved;
        private bool randomGatesRemoved;
        private bool randomCrystalsRemoved;
        private List<Gate> randomGates;

        /// <summary>
        /// Draws one of the gates left in the pool by the first StartLevel call and removes it from
        /// the pool, so each gate spawns at most once; nothing happens after the level is won or
        /// failed or once the pool is empty.
        /// </summary>
        public void SpawnNextRandomGate()
        {
            if (LevelWon == true || LevelFailed == true)
            {
                return;
            }
            
            if (randomGates.Count > 0)
            {
                int index = RandomHelper.RandomInt(randomGates.Count);
                Gate nextGate = randomGates[index];
                randomGates.RemoveAt(index);

                SpawnNextGate(nextGate, false, false);                
            }
        }

        /// <summary>
        /// Handles the spawning of the next gate.
        /// </summary>
        /// <param name="nextGate"></param>
        /// <param name="firstGate"></param>
        /// <param name="direct"> Indicates if the gate has been spawned direct by MP event.</param>
        public void SpawnNextGate(Gate nextGate, bool firstGate, bool direct)
        {
            // The host and single player spawn the gate themselves; a client does so only when
            // told directly by a multiplayer event. Every gate after the first raises the
            // killed-gates count and kills all enemies before being queued, and the host then
            // sends a spawn event to its clients.
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client || direct)
            {
                nextGate.TriggersActive = true;
                if (firstGate == false)
                {
                    killedGatesCount++;
                    KillAllEnemies();
                }
                Add(nextGate);
            }
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
            {
                MultiplayerSystem.Instance.EventManager.AddSendEvent(
                    new SpawnHellgateEvent(nextGate, firstGate)
                );
            }
        }

        /// <summary>
        /// Tick method for when the player presses
        /// the "start game" button.
        /// </summary>
        public void StartLevel()
        {
            // The root scene's player is bound to this level and the shaders are prepared on every
            // call. A single entity pass then resets timed triggers, rolls the wave blocks and,
            // only before the first pruning, collects random chests, random-active gates and
            // crystals.
            if (Program.RootScene != null && Program.RootScene.Player != null)
            {
                Program.RootScene.Player.ParentLevel = this;
            }

            PrepareAdvancedShaders();

            List<Chest> chests = new List<Chest>();
            List<Crystal> crystals = new List<Crystal>();
            List<string> crystalNames = new List<string>();
            HashSet<string> randomCrystalNames = new HashSet<string>();

            ForEachEntity(entity =>
            {
                TimedTrigger timedTrigger = entity as TimedTrigger;
                if (timedTrigger != null)
                {
                    timedTrigger.Reset();
                }

                WaveContainer wave = entity as WaveContainer;
                if (wave != null)
                {
                    wave.GenerateRandomBlocks();
                }

                if (randomChestsRemoved == false)
                {
                    Chest chest = entity as Chest;
                    if (chest != null && chest.IsRandom)
                    {
                        chests.Add(chest);
                    }
                }

                if (randomGatesRemoved == false)
                {
                    Gate gate = entity as Gate;
                    if (gate != null && gate.RandomActive == true)
                    {
                        randomGates.Add(gate);
                    }
                }

                if (randomCrystalsRemoved == false)
                {
                    Crystal crystal = entity as Crystal;
                    if (crystal != null)
                    {
                        crystals.Add(crystal);
                        if (randomCrystalNames.Contains(crystal.Name) == false)
                        {
                            randomCrystalNames.Add(crystal.Name);
                            crystalNames.Add(crystal.Name);
                        }
                    }
                }
                return true;
            });
            
            // randomCrystalsRemoved is already true only on a call after the first, so the initial
            // dialog runs on restarts but not on the first start.
            if (randomCrystalsRemoved == true && InitialDialog != null && InitialDialog.Enabled)
            {
                InitialDialog.Execute(this, false);
            }

            if (randomCrystalsRemoved == false)
            {
                randomCrystalsRemoved = true;

                if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                {
                    // One crystal name is picked at random and every crystal with a different name
                    // is deactivated and removed, so all crystals that share the chosen name stay.
                    // A host also takes the removed crystals off its synced object list; clients
                    // skip the pruning entirely.
                    int index = RandomHelper.RandomInt(0, crystalNames.Count - 1);

                    foreach (Crystal crystal in crystals)
                    {
                        if (crystal.Name != crystalNames[index])
                        {
                            crystal.IsActive = false;
                            Remove(crystal);
                            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                            {
                                MultiplayerSystem.Instance.ObjectManager.RemoveFromLevelList(crystal);
                            }
                        }
                    }
                }
            }

            if (randomChestsRemoved == false)
            {
                randomChestsRemoved = true;

                if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                {
                    // The number of random chests kept depends on difficulty: Easy keeps 0, Medium
                    // 1, Hard and VeryHard 2, Insane 3; without a MetaLevel a warning is logged
                    // and 1 is kept.
                    int numberOfChests = 1;
                    if (MetaLevel != null)
                    {
                        switch (MetaLevel.Difficulty)
                        {
                            case DifficultyType.Easy:
                                numberOfChests = 0;
                                break;

                            case DifficultyType.Medium:
                                numberOfChests = 1;
                                break;

                            case DifficultyType.Hard:
                            case DifficultyType.VeryHard:
                                numberOfChests = 2;
                                break;

                            case DifficultyType.Insane:
                                numberOfChests = 3;
                                break;
                        }
                    }
                    else
                    {
                        Log.Warning("No MetaLevel has been set! Cannot determine the number of chests in the level. Using default value of 1 chest.", true);
                    }

                    // Kept chests are taken out of the list at random and everything still listed
                    // is removed from the level; with Hard and five random chests, two stay and
                    // three are removed. Chests that are not random are never collected, so they
                    // always stay.
                    while (numberOfChests > 0 && chests.Count > 0)
                    {
                        --numberOfChests;
                        chests.RemoveAt(RandomHelper.RandomInt(chests.Count));
                    }
                    foreach (Chest chest in chests)
                    {
                        Remove(chest);
                        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                        {
                            MultiplayerSystem.Instance.ObjectManager.RemoveFromLevelList(chest);
                        }
                    }
                }
            }

            if (randomGatesRemoved == false)
            {
                randomGatesRemoved = true;

                // One random gate becomes FirstGate with its triggers active. The others are
                // removed from the level but remain in randomGates, so SpawnNextRandomGate can add
                // them back later.
                FirstGate = null;
                killedGatesCount = 0;

                if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                {
                    if (randomGates.Count > 0)
                    {
                        int index = RandomHelper.RandomInt(randomGates.Count);
                        FirstGate = randomGates[index];
                        FirstGate.TriggersActive = true;
                        randomGates.RemoveAt(index);
                    }

                    foreach (Gate gate in randomGates)
                    {
                        Remove(gate);
                    }
                }


                // This block is inside the gate check, so ambient sound, the start sound,
                // unpausing physics, the win sound reset and the camera rotation roll all happen
                // only on the first start.
                if (ambientSound == null)
                {
                    if (AmbientSoundName != "")
                    {
                        ambientSound = Sound.Play(AmbientSoundName, AmbientSoundVolume, true);
                    }
                    Sound.Play("game_starts");
                }

                if (Setup.HdPhysics == true && Physics.IsPaused == true)
                {
                    Physics.IsPaused = false;
                    WelveVio.PhysicSystem<PhysicEntity>.Instance.IsPaused = false;
                }

                playedEndSound = false;
                winSoundDelayTimer = WinSoundDelay;

                int randomMusicNumber = RandomHelper.RandomInt(musicNames.Length);

                // A non-empty rotation list overrides the stored rotation with one random entry,
                // which also refreshes the camera offset through the setter.
                if (CameraRotationList.Count > 0)
                {
                    CameraRotation = CameraRotationList[RandomHelper.RandomInt(CameraRotationList.Count)].Value;
                }
            }
            // Runs on every call, so help arrows left from a previous run are cleared.
            arrowManager.Clear();
        }


        /// <summary>
        /// Returns how many spawn points are available in this level
        /// </summary>
        public int GetPlayerSpawnPointCount()
        {
            return playerSpawnPoints.Count;

        }

        public PlayerSpawnPoint GetPlayerSpawnPoint()
        {
            // With no spawn points a fresh default spawn point is returned; it is not added to the
            // level. Otherwise the choice is random, so two calls can give different points.
            if (playerSpawnPoints.Count <= 0)
            {
                return new PlayerSpawnPoint();
            }

            return playerSpawnPoints[RandomHelper.RandomInt(playerSpawnPoints.Count)];
        }

        /// <summary>
        /// Seconds left before gamepad input is accepted again; it is kept within 0 to InputDelay.
        /// </summary>
        private float gamepadInputDelayTimer;

        /// <summary>
        /// Update level and all units (ai) each tick
        /// </summary>
        public void Tick()
        {
            // The background planes and an open dialog scene are updated before the pause check,
            // so they keep animating and stay interactive while the game logic is paused.
            BackPlane.Tick();

            SecondaryBackPlane.Tick();

            if (CurrentScene != null && CurrentScene.IsOpen)
            {
                CurrentScene.Update();
            }

            if (IsPaused) { return; }

            if(Player != null)
            {
                // A dead player marks the level as failed; LevelFailed is never cleared here, and
                // it holds back newly queued enemies in ProcessAddRemoveEntities.
                if (Player.IsDead)
                {
                    LevelFailed = true;
                }                
            }

            // Update entities:
            int enemyCount = 0;
            // Global entities are ticked every frame regardless of where the camera is, and only
            // they feed EnemyCount.
            foreach (BaseEntity entity in globalEntities)
            {
                entity.Tick();
                BaseEnemy enemy = entity as BaseEnemy;
                if (enemy != null && enemy.IsDead == false && enemy.CountsToUnitLimit == true)
                {
                    enemyCount++;
                }
            }
            EnemyCount = enemyCount;

            Delta.Rendering.Cameras.BaseCamera cam = Delta.Rendering.Cameras.BaseCamera.Current;

            // Outside the editor and with optimization on, only block entities near the camera
            // target are ticked and camera modifiers are advanced; otherwise every block entity is
            // ticked and the modifiers are not advanced.
            if (cam != null && DisableGamelogicOptimization == false && BaseEntity.InsideEditor == false)
            {
                blocks.ForEach(entity => { entity.Tick(); return true; }, cam.Target, BlockSize, true);

                CameraModifier.ProcessModifiers();
            }
            else
            {
                blocks.ForEach(entity => { entity.Tick(); return true; }, true);
            }

            // When no arrow is showing, the nearest active area trigger, by squared distance to
            // the player, gets a navigation arrow; inactive triggers are ignored.
            if (arrowManager.IsEmpty && Player != null)
            {
                // if one of the triggers is being activated, it will give the player an arrow-navigation towards it
                float minDistance = 0.0f;
                AreaTrigger minAreaTrigger = null;
                for(int i = 0; i < areaTriggerList.Count; i++)
                {
                    AreaTrigger at = areaTriggerList[i];
                    if (at.IsActive == true)
                    {
                        float dist = (at.Position - Player.Position).LengthSquared;
                        if (minAreaTrigger == null || dist < minDistance)
                        {
                            minAreaTrigger = at;
                            minDistance = dist;
                        }
                    }                        
                }
                if (minAreaTrigger != null)
                {
                    arrowManager.AddArrow(minAreaTrigger, HelpArrowType.Navigation, false);
                }
            }

            // Update physics:
            if (Setup.HdPhysics == true)
            {
                // Handle player effects.
                if (playerPhysicEffect == null && PlayerPhysicEffectName != "")
                {
                    playerPhysicEffect = new EditorEffect(PlayerPhysicEffectName);
                    playerPhysicEffect.Effect.IsManaged = false;
                }

                // The player's physics effect is created once from its name, then deactivated
                // while environment physics is off, activated at the player's position plus the
                // offset when it is inactive, and otherwise moved along with the player and run.
                if (playerPhysicEffect != null && Player != null)
                {
                    if (playerPhysicEffect.Effect.IsActive == true && EnvironmentPhysicsEnabled == false)
                    {
                        playerPhysicEffect.Effect.Deactivate();
                    }
                    if (playerPhysicEffect.Effect.IsActive == false && EnvironmentPhysicsEnabled == true)
                    {
                        EditorEffect.Activate(playerPhysicEffect, Player.Position + PlayerPhysicEffectOffset);
                    }
                    else if(EnvironmentPhysicsEnabled == true)
                    {
                        playerPhysicEffect.Effect.Position = Player.Position + PlayerPhysicEffectOffset;
                        playerPhysicEffect.Effect.Run();
                    }
                }
            }

            // Add/Remove entities:
            ProcessAddRemoveEntities();

            // Process playtime:
            if (Time.CheckEvery(1.0f))
            {
                // Time.CheckEvery(1.0f) makes Playtime a count of unpaused seconds.
                Playtime += 1L;
            }

            // The Add and Remove calls made by entities during their Tick are applied just above,
            // once every entity walk has finished, so the lists are not changed while they are
            // being iterated.
            WelveVio.PhysicSystem<PhysicEntity>.Instance.Tick(Time.Delta);

            // A host runs queued trigger actions only once all clients are ready, so clients do
            // not miss their effects; single player and clients run them every frame.
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Host || (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && MultiplayerSystem.Instance.ClientsReady))
            {
                for (int i = 0; i < ActionList.Count; i++)
                {
                    if (ActionList[i].TryExecute(this))
                    {
                        // Stepping the index back after RemoveAt keeps the element that moved into
                        // slot i from being skipped.
                        ActionList.RemoveAt(i);
                        i--;
                    }
                }
            }

            // Arrows stop updating once the level is won, failed, frozen or paused.
            if (!IsPaused && !LevelWon && !LevelFailed && !IsFreezed)
            {
                arrowManager.Update(Player);
            }

            if (!IsFreezed && !IsPaused)
            {
                // The timer runs down only while neither frozen nor paused; at 60 frames per
                // second 0.25 seconds takes about 15 frames before input is allowed again.
                gamepadInputDelayTimer = MathHelper.Clamp(gamepadInputDelayTimer - Time.Delta, 0.0f, InputDelay);
                if (gamepadInputDelayTimer == 0.0f)
                {
                    IsGamepadInputAllowed = true;
                }
            }

            // play endsound
            if (LevelWon && !playedEndSound)
            {
                // The countdown starts when LevelWon is set and plays the won sound once,
                // WinSoundDelay seconds later; playedEndSound keeps it from repeating.
                winSoundDelayTimer -= Time.Delta;
                if (winSoundDelayTimer < 0.0f)
                {
                    if (levelWonSoundName != null && levelWonSoundName != "")
                    {
                        Soulcraft.Engine.Sound.Play(levelWonSoundName);
                    }

                    playedEndSound = true;
                }
            }

        }

        /// <summary>
        /// Updates add and remove entities.
        /// </summary>
        public void ProcessAddRemoveEntities()
        {
            // Process all remove entities
            foreach (BaseEntity entity in entityRemoveList)
            {
                // Removals are handled before additions, so an entity that is removed and re-added
                // in the same frame ends up in the level. Each removed entity is unloaded, unbound
                // from the level and taken out of its container and out of the trigger, spawn
                // point and team registries.
                if (entity.IsGlobal == true)
                {
                    entity.Unload();
                    entity.ParentLevel = null;
                    globalEntities.Remove(entity);
                }
                else
                {
                    entity.Unload();
                    entity.ParentLevel = null;
                    blocks.Remove(entity);
                }

                AreaTrigger areaTrigger = entity as AreaTrigger;
                if (areaTrigger != null)
                {
                    areaTriggerList.Remove(areaTrigger);
                }

                PlayerSpawnPoint pSpawn = entity as PlayerSpawnPoint;
                if (pSpawn != null)
                {
                    playerSpawnPoints.Remove(pSpawn);
                }

                BaseUnit baseUnit = entity as BaseUnit;
                if (baseUnit != null)
                {
                    TeamManager.Remove(baseUnit);
                }
            }
            entityRemoveList.Clear();

            // Process all adding entities
            foreach (BaseEntity entity in entityAddList)
            {
                // While the level is won or failed, newly queued enemies are held in
                // enemiesSpawnedWhileDead instead of being placed, so they do not load, spawn or
                // join a team.
                if (entity is BaseEnemy)
                {
                    // if a level won and enemies are added,
                    // give them death animation and remove them next time we process the lists
                    if (LevelWon == true || LevelFailed == true)
                    {
                        enemiesSpawnedWhileDead.Add(entity);
                        continue;
                    }
                }

                // Every placed entity gets the level, loads its resources and, outside the editor,
                // spawns; IsGlobal decides whether it goes into the global list or into the grid
                // by position.
                if (entity.IsGlobal == true)
                {
                    entity.ParentLevel = this;
                    entity.LoadResources();
                    if (BaseEntity.InsideEditor == false)
                    {
                        entity.Spawn();
                    }
                    globalEntities.Add(entity);
                }
                else
                {
                    entity.ParentLevel = this;
                    entity.LoadResources();
                    if (BaseEntity.InsideEditor == false)
                    {
                        entity.Spawn();
                    }
                    blocks.Add(entity);
                }

                AreaTrigger areaTrigger = entity as AreaTrigger;
                if (areaTrigger != null)
                {
                    areaTriggerList.Add(areaTrigger);
                }

                PlayerSpawnPoint pSpawn = entity as PlayerSpawnPoint;
                // Load has already registered the spawn points it read, so the Contains check
                // keeps them from being listed twice.
                if (pSpawn != null && !playerSpawnPoints.Contains(pSpawn))
                {
                    playerSpawnPoints.Add(pSpawn);
                }

                BaseUnit baseUnit = entity as BaseUnit;
                if (baseUnit != null)
                {
                    TeamManager.Add(baseUnit);
                }
            }
            entityAddList.Clear();

            // if the level was won but the next enemies should spawn, process them
            if (LevelWon == false && LevelFailed == false && enemiesSpawnedWhileDead.Count > 0)
            {
                // Once the level is neither won nor failed, the held enemies are queued again
                // through Add, so they are placed on the following call rather than in this one.
                foreach (BaseEntity entity in enemiesSpawnedWhileDead)
                {
                    Add(entity);
                }
                enemiesSpawnedWhileDead.Clear();
            }
        }

        /// <summary>
        /// globalEntities holds entities with IsGlobal, which are ticked and rendered every frame;
        /// the remove, add and held lists are all recreated by InitializeBlocks.
        /// </summary>
        private List<BaseEntity> globalEntities;
        private List<BaseEntity> entityRemoveList;
        private List<BaseEntity> entityAddList;
        private List<BaseEntity> enemiesSpawnedWhileDead;
        private BoundingBox levelBoundingBox;

        /// <summary>
        /// Draw level and all units to screen
        /// </summary>
        public void Render()
        {
            // set the gather mode before rendering
            if (Settings.UseAdvancedShaderFeatures)
            {
                // With advanced shaders, mesh draws are gathered into Mesh.DrawCallList instead of
                // being drawn at once, so the same calls can be replayed for the shadow pass
                // below.
                Mesh.IsGatherMode = true;
            }

            // meshCount sums the meshes every part reports as rendered; it is shown only in the
            // debug overlay.
            int meshCount = 0;
            foreach (LevelPart part in levelParts)
            {
                part.Render();
                meshCount += part.RenderedMeshes;
            }

            Delta.Rendering.Cameras.BaseCamera cam = Delta.Rendering.Cameras.BaseCamera.Current;

            // Block entities are culled around the camera target in the same way as in Tick, so an
            // entity that is not ticked is not drawn either.
            if (cam != null && DisableGamelogicOptimization == false && BaseEntity.InsideEditor == false)
            {
                blocks.ForEach(entity => { entity.Render(); return true; }, cam.Target, BlockSize);
                
                if (Setup.RenderDebug)
                {
                    Box.DrawOutline(cam.Target - Vector.Half, cam.Target + Vector.Half, Color.Green);
                }
            }
            else
            {
                blocks.ForEach(entity => { entity.Render(); return true; });
            }

            foreach (BaseEntity entity in globalEntities)
            {
                entity.Render();
            }

            BackPlane.Render();

            SecondaryBackPlane.Render();

            if (Settings.UseAdvancedShaderFeatures)
            {
                if (!IsPaused && !LevelWon && !LevelFailed && !IsFreezed)
                {
                    arrowManager.Render(Player);
                }
            }

            if (Settings.UseAdvancedShaderFeatures)
            {
                Mesh.IsGatherMode = false;

                // The light follows the player, or the camera target when there is no player, or
                // the origin when there is no camera; without a camera it uses (0,0,1) as position
                // and 1 as FOV.
                Light.UpdateLightBasedOnCamera(Player != null ? Player.Position : cam != null ? cam.Target : Vector.Zero,
                    cam != null ? cam.Position : Vector.UnitZ,
                    cam != null ? cam.FOV : 1);

                // Backup old 2D Projection
                Matrix old2DProjection = Screen.AdditionalProjectionMatrix;
                // The 2D projection is saved and set to identity for the 3D passes, then restored
                // before the final image and text are drawn.
                Screen.SetAdditionalProjectionMatrix(Matrix.Identity);

                // Try to render Shadows
                Screen.ViewProjection3D = Light.LightViewProjectionMatrix;
                MaterialManager.RenderPass = RenderPasses.ShadowPass;
                // The shadow pass draws every gathered call from the light's view-projection into
                // the shadow target; the scene itself is then rendered by the camera manager and
                // post-processed by the shared RenderTargetManager.
                ShadowManager.ShadowRenderTarget.Render(
                    new BralaVan.Dynamic.RunDelegate(() =>
                    {
                        foreach (MeshDrawCall call in Mesh.DrawCallList)
                        {
                            Mesh.DrawWithPass(call);
                        }
                    }
                    )
                );

                // Render all units and effects
                Delta.Rendering.Cameras.CameraManager.Instance.Run();

                // Restore normal Render Settings
                MaterialManager.RenderPass = RenderPasses.ScenePass;
                // - RenderTargets
                RenderTargetManager.Render();
                // - 2D - Viewport
                Screen.SetAdditionalProjectionMatrix(old2DProjection);
                // - 2D - Die Endszene durch deinen Fullscreen-Quad über den Bildschirm zeichnen
                RenderTargetManager.FinalSceneImage.Draw(Screen.Area);
                // - 2D - Render Color Sensitive Text
                ScaleFont.DrawCachedFonts();
                // - 3D - Clear Queue
                Mesh.DrawCallList = new Queue<MeshDrawCall>();
            }

            // The mesh count is written one line below the top of the screen.
            if (Setup.RenderDebug)
            {
                Rectangle textPosition = Screen.Area;
                textPosition.Top += Font.Default.LineHeight;
                Font.Default.Write(textPosition, "LevelMeshes: " + meshCount.ToString(),
                       Color.White, 0, TextAlignmentType.TopLeft);
            }

            if (CurrentScene != null && CurrentScene.IsOpen)
            {
                CurrentScene.Draw();
            }

            if (Setup.EditPathNodes)
            {
                Pathfinder.DrawDebug(Color.Gold);
            }

            // Only one message is taken per frame, and only after the previous one has finished,
            // so messages appear in the order they were queued.
            if (IngameMessageEffect.IsFinished && MessageQueue.Count > 0)
            {
                IngameMessageEffect.Load(MessageQueue.Dequeue());
                IngameMessageEffect.Activate();
            }
            IngameMessageEffect.UpdateAndRender();

            IngameTutorialEffect.UpdateAndRender();

            // Without advanced shaders, arrows are drawn last so they sit on top of everything
            // else; with them, they are drawn during the gather phase above.
            if (!Settings.UseAdvancedShaderFeatures && !IsPaused && !LevelWon && !LevelFailed && !IsFreezed)
            {
                arrowManager.Render(Player);
            }
        }
        #endregion

        #region Collision & Requests

        /// <summary>
        /// Ray cast to find intersection with selectable entity.
        /// </summary>
        /// <param name="ray">Ray to test againts level.</param>
        /// <param name="selectedObject">Selected objects</param>
        /// <param name="ignoreList">List of objects to ignore, which are removed for new selected 
        /// objects</param>
        /// <returns></returns>
        public bool RayCast(Ray ray, out IPickable selectedObject, List<IPickable> ignoreList)
        {
            // Candidates are visible entities whose picking box the ray hits, every pickable
            // inside any entity (without a visibility check) and, in path edit mode, a hit path
            // node. The nearest is chosen by the squared distance from the ray origin to the
            // object's position, not to the hit point.
            if (!ray.Direction.IsNormalized)
            {
                ray.Direction.Normalize();
            }
            if (ignoreList == null)
            {
                // With no list given, a local one is used, so nothing is skipped and the caller
                // sees no pruning.
                ignoreList = new List<IPickable>();
            }
            List<IPickable> testedObjects = new List<IPickable>();
            selectedObject = null;
            IPickable foundObject = null;
            float currentObjectDistanceSquared = 0.0f;
            Vector intersection = Vector.Zero;

            // Test all entities
            ForEachEntity(entity =>
            {
                // Ignored objects are still recorded as tested, so they stay on the ignore list
                // while the ray keeps hitting them.
                if (entity.IsVisible == true && Intersection.RayBoxIntersection(ray, entity.PickingBox.Min, entity.PickingBox.Max))
                {
                    testedObjects.Add(entity);
                    float distance = (entity.Position - ray.Position).LengthSquared;
                    if (distance < currentObjectDistanceSquared || foundObject == null)
                    {
                        if (!ignoreList.Contains(entity))
                        {
                            currentObjectDistanceSquared = distance;
                            foundObject = entity;
                        }
                    }
                }

                // Sub-pickables are checked for every entity, including invisible ones and ones
                // whose own box the ray misses.
                entity.ForEachPickable(pickable =>
                {
                    if (Intersection.RayBoxIntersection(ray, 
                        pickable.PickingBox.Min,
                        pickable.PickingBox.Max))
                    {
                        testedObjects.Add(pickable);
                        float distance = (pickable.Position - ray.Position).LengthSquared;
                        if (distance < currentObjectDistanceSquared || foundObject == null)
                        {
                            if (!ignoreList.Contains(pickable))
                            {
                                currentObjectDistanceSquared = distance;
                                foundObject = pickable;
                            }
                        }
                    }
                    return true;
                });
                return true;
            });

            // Test path nodes only when in edit mode
            IPickable nodeObject;
            // A path node competes with the entities under the same nearest-distance rule.
            if (Setup.EditPathNodes && Pathfinder.RayCast(ray, out nodeObject, out intersection))
            {
                testedObjects.Add(nodeObject);
                float distance = (nodeObject.Position - ray.Position).LengthSquared;
                if (distance < currentObjectDistanceSquared || foundObject == null)
                {
                    if (!ignoreList.Contains(nodeObject))
                    {
                        currentObjectDistanceSquared = distance;
                        foundObject = nodeObject;
                    }
                }
            }

            // Entries the ray no longer hits drop off the ignore list; a caller that adds each
            // result to the list gets the next-nearest overlapping object on the following cast,
            // and once it clicks away the list empties again.
            ignoreList.RemoveAll(pickable => !testedObjects.Contains(pickable));

            selectedObject = foundObject;
            return selectedObject != null;
        }

        public bool RayGroundCast(Ray ray, out Vector intersection, out Vector normal)
        {
            // Returns on the first level part the ray hits, in list order, which is not
            // necessarily the nearest one; with no hit, both outputs are zero vectors.
            if (!ray.Direction.IsNormalized)
            {
                ray.Direction.Normalize();
            }
            intersection = Vector.Zero;
            normal = Vector.Zero;

            foreach (LevelPart part in levelParts)
            {
                if (part.RayCast(ray, out intersection, out normal))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates the level to detect common errors.
        /// </summary>
        /// <returns>List of error messages</returns>
        public List<string> ValidateLevel()
        {
            // Collects readable error strings instead of throwing. Each spawn point is tested by
            // casting straight down from two units above it, so a point with no ground below
            // counts as outside the level.
            List<string> errorList = new List<string>();
            if (GetPlayerSpawnPointCount() <= 0)
            {
                errorList.Add("SPAWNPOINTS: You do not have a spawnpoint set!");
            }
            foreach (PlayerSpawnPoint spawnPoint in playerSpawnPoints)
            {
                Ray ray = new Ray(spawnPoint.Position + Vector.UnitZ * 2.0f, -Vector.UnitZ);
                Vector normal;
                Vector intersection;
                if (!RayGroundCast(ray, out intersection, out normal))
                {
                    errorList.Add("SP: " + spawnPoint.Name + " is outside of level (" + spawnPoint.Position.ToString() + ")");
                }
            }

            ForEachEntity(entity =>
            {
                if (entity is SunEntity)
                {
                    errorList.Add("SunEntity found: You should not leave any SunEntities inside the level.");
                }
                // The Player setter adds the player as a normal entity, so validating while a
                // player is assigned also reports it here.
                if (entity is BasePlayer)
                {
                    errorList.Add("BasePlayer found: You should not leave any Player entities inside the level.");
                }

                WaveTrigger wtrigger = entity as WaveTrigger;
                if (wtrigger != null && wtrigger.IsActive == true)
                {
                    errorList.Add("Active Wavetrigger found: You should activate Wavetriggers with TimedTriggers.");
                }
                if (wtrigger != null)
                {
                    foreach (SpawnPoint spawnPoint in wtrigger.SpawnPointList)
                    {
                        Ray ray = new Ray(spawnPoint.Position + Vector.UnitZ * 2.0f, -Vector.UnitZ);
                        Vector normal;
                        Vector intersection;
                        if (!RayGroundCast(ray, out intersection, out normal))
                        {
                            errorList.Add("WTSP: " + wtrigger.Name + " has spawn outside of level (" + spawnPoint.Position.ToString() + ")");
                        }
                    }
                }
                return true;
            });
            return errorList;
        }

        #endregion

        #region File Save/Load (Write/Read)
        public void Load(XmlNode node)
        {
            #region Nodecheck
            // A missing node or a root named other than "Level" logs a warning and leaves the
            // constructor defaults in place. Each optional attribute group is read only when
            // xmlInfo.CheckVersion accepts its version numbers; otherwise the defaults stay.
            if (node == null || !node.Name.Equals(LevelKeyword))
            {
                Log.Warning("Invalid level encountered, aborting load. Forgot to recompile content after creating new levelfile?", false);
                return;
            }
            #endregion

            XmlInfo xmlInfo = new XmlInfo(node);

            // Assigned to the field rather than the property, because no parts and no pathfinder
            // from the file exist yet; the property setter would update parts and rebuild
            // navigation.
            levelPartOffset = Vector.FromString(node.GetAttribute(LevelPartOffsetProperty, false));
            LightDirection = Vector.FromString(node.GetAttribute(LightDirectionProperty, false));
            // Files that fail this version check carry no light colors, so the global light
            // defaults are used instead.
            if (xmlInfo.CheckVersion(85))
            {
                AmbientColor = Color.FromString(node.GetAttribute(AmbientLightColorProperty, false));
                LightColor = PreciseColor.FromString(node.GetAttribute(LightColorProperty, false));
            }
            else
            {
                AmbientColor = Light.DefaultAmbientColor;
                LightColor = Light.DefaultDirectionalColor;
            }
            // If the attribute does not parse with the invariant culture, CameraRotation keeps its
            // current value; TryParse overwrites the 45 in tryCamRot either way.
            float tryCamRot = 45.0f;
            if (float.TryParse(node.GetAttribute(CameraRotationProperty, false), NumberStyles.Float, NumberFormatInfo.InvariantInfo, out tryCamRot))
            {
                CameraRotation = tryCamRot;
            }
            // Assigned to the field, so the setter's pass over units does not run; no entities
            // from the file have been loaded at this point.
            unitBaseLevel = int.Parse(node.GetAttribute(UnitBaseLevelProperty, false), NumberFormatInfo.InvariantInfo);
            if (xmlInfo.CheckVersion(7))
            {
                AmbientSoundName = node.GetAttribute(AmbientSoundNameProperty, false);
                AmbientSoundVolume = float.Parse(node.GetAttribute(AmbientSoundVolumeProperty, false), NumberFormatInfo.InvariantInfo);
            }
            // Older files store a single background plane; the current one is disposed before the
            // loaded plane takes its place.
            if (xmlInfo.CheckVersion(8, 117))
            {
                XmlNode backNode = node.GetChild("BackgroundPlane");
                if (backNode != null)
                {
                    BackPlane.Dispose();
                    BackPlane = xmlInfo.LoadFromXml<BackgroundPlane>(backNode);
                }
            }
            if (xmlInfo.CheckVersion(41))
            {
                CameraRotationList = xmlInfo.ListFromXml<FloatWrapper>(node, CameraRotationListProperty);
            }

            if (xmlInfo.CheckVersion(111))
            {
                XmlNode initNode = node.GetChild(InitialDialogKeyword);
                if (initNode != null)
                {
                    XmlNode dialogNode = initNode.GetChild("TriggerAction");
                    if (dialogNode != null)
                    {
                        InitialDialog = xmlInfo.LoadFromXml<DialogTriggerAction>(dialogNode);
                        InitialDialog.ParentLevel = this;
                    }
                }

                XmlNode endNode = node.GetChild(EndDialogKeyword);
                if (endNode != null)
                {
                    XmlNode dialogNode = endNode.GetChild("TriggerAction");
                    if (dialogNode != null)
                    {
                        EndDialog = xmlInfo.LoadFromXml<DialogTriggerAction>(dialogNode);
                        EndDialog.ParentLevel = this;
                    }
                }
            }

            if (xmlInfo.CheckVersion(118))
            {
                // Newer files store both planes as a list, and they are applied only when the list
                // has exactly two entries; each replaced plane is disposed first.
                IList<BackgroundPlane> planeList = xmlInfo.ListFromXml<BackgroundPlane>(node, BackPlaneListKeyworkd);
                if (planeList.Count == 2)
                {
                    BackPlane.Dispose();
                    BackPlane = planeList[0];
                    SecondaryBackPlane.Dispose();
                    SecondaryBackPlane = planeList[1];
                }
            }

            if (xmlInfo.CheckVersion(132))
            {
                ColorCorrectionLutTexture = node.GetAttribute(ColorCorrectionLutTextureKeyword, false);
            }

            if (xmlInfo.CheckVersion(135))
            {
                FogColor = Color.FromString(node.GetAttribute(FogColorProperty, false));
                FogStart = float.Parse(node.GetAttribute(FogStartProperty, false), NumberFormatInfo.InvariantInfo);
                FogEnd = float.Parse(node.GetAttribute(FogEndProperty, false), NumberFormatInfo.InvariantInfo);
            }

            if (xmlInfo.CheckVersion(136))
            {
                GlowScale = float.Parse(node.GetAttribute(GlowScaleProperty, false), NumberFormatInfo.InvariantInfo);
                GlowColorThreshold = float.Parse(node.GetAttribute(GlowColorThresholdProperty, false), NumberFormatInfo.InvariantInfo);
            }

            // Wind and player effect settings are read only with HdPhysics. All force fields are
            // cleared and a single wind field is recreated from constant arguments, while the read
            // WindForce is stored on the property.
            if (Setup.HdPhysics == true)
            {
                WindForce = Vector.FromString(node.GetAttribute(WindForceProperty, false));
                MaxWindVariation = float.Parse(node.GetAttribute(MaxWindVariationProperty, false),
                    NumberStyles.Float, NumberFormatInfo.InvariantInfo);
                MaxWindMass = float.Parse(node.GetAttribute(MaxWindMassProperty, false),
                    NumberStyles.Float, NumberFormatInfo.InvariantInfo);

                Physics.RemoveAllForceFields();
                WindForceField windForceField = Physics.CreateWindForceField(new Vector(0.5f, 0.5f, 9.5f), 0.3f, 1.05f);
                windForceField.Enabled = true;

                PlayerPhysicEffectName = node.GetAttribute(PlayerPhysicEffectNameProperty, false);
                PlayerPhysicEffectOffset = Vector.FromString(node.GetAttribute(PlayerPhysicEffectOffsetProperty, false));
            }

            // The pathfinder from the file replaces the one built in the constructor, so no
            // RegeneratePathfinder is needed after loading.
            XmlNode pathfinding = node.GetChild("Pathfinder", false);
            Pathfinder = xmlInfo.LoadFromXml<Pathfinder>(pathfinding);

            // Parts are added before InitializeBlocks, so the grid spans their bounds before any
            // entity is queued.
            IList<LevelPart> partList = xmlInfo.ListFromXml<LevelPart>(node, LevelPartsKeyword);
            foreach (LevelPart part in partList)
            {
                AddLevelPart(part);
            }
            InitializeBlocks();

            XmlNode eNode = node.GetChild(EntitiesKeyword, false);
            XmlNode[] children = eNode.Children;
            foreach (XmlNode child in children)
            {
                BaseEntity entity = xmlInfo.LoadFromXml<BaseEntity>(child);

                // Synced entities are left to the host: a client unloads and skips them, and a
                // host registers them with its object manager so they can be synchronized.
                if (entity.Sync != SyncMode.NotSynced)
                {
                    if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
                    {
                        entity.Unload();
                        continue;
                    }
                    else if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                    {
                        MultiplayerSystem.Instance.ObjectManager.AddToLevelList(entity);
                    }
                }
                entity.ParentLevel = this;

                BaseUnit baseUnit = entity as BaseUnit;
                if (baseUnit != null)
                {
                    baseUnit.IsVisible = true;
                }

                // Spawn points are listed right away so that GetPlayerSpawnPoint works before the
                // add queue is processed.
                PlayerSpawnPoint spawn = entity as PlayerSpawnPoint;
                if (spawn != null)
                {
                    playerSpawnPoints.Add(spawn);
                }

                Add(entity);
            }
            xmlInfo.LoadSaveFinished();
        }

        public void Load(string levelName)
        {
            XmlNode node;
            // A name that ends in ".xml" or contains a path separator is read directly from disk;
            // any other name is loaded through the content system.
            if (levelName.EndsWith(".xml") || levelName.Contains("/") || levelName.Contains("\\"))
            {
                node = XmlNode.LoadFile(levelName);
                Load(node);
            }
            else
            {
                XmlContent content = new XmlContent(levelName);
                Load(content.XmlData);
            }
        }

        public void Save(String filename)
        {
            // Every attribute is written regardless of version, tagged with XmlVersion, and the
            // children mirror what Load reads: background plane list, camera rotations, dialogs,
            // level parts, entities and pathfinder.
            XmlNode node = new XmlNode(LevelKeyword, true);
            XmlInfo info = new XmlInfo(node, XmlVersion, LoadSaveMode.InstanceMode);

            node.AddAttribute(LevelPartOffsetProperty, LevelPartOffset.ToString());

            node.AddAttribute(LightDirectionProperty, LightDirection.ToString());
            node.AddAttribute(LightColorProperty, LightColor.ToString());
            node.AddAttribute(AmbientLightColorProperty, AmbientColor.ToString());
            node.AddAttribute(CameraRotationProperty, CameraRotation.ToString(NumberFormatInfo.InvariantInfo));
            node.AddAttribute(UnitBaseLevelProperty, UnitBaseLevel.ToString(NumberFormatInfo.InvariantInfo));

            node.AddAttribute(WindForceProperty, WindForce.ToString());
            node.AddAttribute(MaxWindVariationProperty, MaxWindVariation.ToString(NumberFormatInfo.InvariantInfo));
            node.AddAttribute(MaxWindMassProperty, MaxWindMass.ToString(NumberFormatInfo.InvariantInfo));
            node.AddAttribute(PlayerPhysicEffectNameProperty, PlayerPhysicEffectName);
            node.AddAttribute(PlayerPhysicEffectOffsetProperty, PlayerPhysicEffectOffset.ToString());

            node.AddAttribute(AmbientSoundNameProperty, AmbientSoundName);
            node.AddAttribute(ColorCorrectionLutTextureKeyword, colorCorrectionLutTexture);
            node.AddAttribute(AmbientSoundVolumeProperty, AmbientSoundVolume.ToString(NumberFormatInfo.InvariantInfo));

            node.AddAttribute(ColorCorrectionLutTextureKeyword, colorCorrectionLutTexture);

            node.AddAttribute(FogColorProperty, FogColor.ToString());
            node.AddAttribute(FogStartProperty, FogStart.ToString(NumberFormatInfo.InvariantInfo));
            node.AddAttribute(FogEndProperty, FogEnd.ToString(NumberFormatInfo.InvariantInfo));

            node.AddAttribute(GlowScaleProperty, GlowScale.ToString(NumberFormatInfo.InvariantInfo));
            node.AddAttribute(GlowColorThresholdProperty, GlowColorThreshold.ToString(NumberFormatInfo.InvariantInfo));

            IList<BackgroundPlane> planeList = new List<BackgroundPlane>();
            planeList.Add(BackPlane);
            planeList.Add(SecondaryBackPlane);
            info.ListToXml<BackgroundPlane>(node, BackPlaneListKeyworkd, planeList);

            info.ListToXml<FloatWrapper>(node, CameraRotationListProperty, CameraRotationList);

            if (InitialDialog != null)
            {
                XmlNode initNode = node.AddChild(InitialDialogKeyword);
                InitialDialog.SaveToXml(initNode, info);
            }

            if (EndDialog != null)
            {
                XmlNode endNode = node.AddChild(EndDialogKeyword);
                EndDialog.SaveToXml(endNode, info);
            }

            info.ListToXml<LevelPart>(node, LevelPartsKeyword, levelParts);

            XmlNode entitiesNode = node.AddChild(EntitiesKeyword);
            // Only placed entities are saved, never the assigned player; queued entities are not
            // visited by ForEachEntity and so are not written.
            ForEachEntity(entity =>
            {
                if (entity != Player)
                {
                    entity.SaveToXml(entitiesNode, info);
                }
                return true;
            });

            // The pathfinder is saved as its own child after the entities; Load finds it by the
            // name "Pathfinder" regardless of order.
            Pathfinder.SaveToXml(node, info);

            info.LoadSaveFinished();
            node.Save(filename);
        }
        #endregion

        #region Unload
        /// <summary>
        /// Unloads things from level.
        /// </summary>
        public void Unload()
        {
            // Inventory items flagged RemoveOnLevelEnd are removed first, iterating over a copy of
            // the list because removal changes it. Then, for each held item with that flag, an
            // inventory item of the same type is handed to the player through AddItem and taken
            // out of the inventory; since the flagged inventory items are already gone, that
            // backup is never a flagged item.
            if (Player != null)
            {
                foreach (Item lostItem in Player.Inventory.ItemList.ToArray())
                {
                    if (lostItem != null && lostItem.RemoveOnLevelEnd == true)
                    {
                        Player.Inventory.RemoveItem(lostItem);
                    }
                }

                foreach (Item lostItem in Player.Items)
                {
                    if (lostItem != null && lostItem.RemoveOnLevelEnd == true)
                    {
                        Item backupItem = Player.Inventory.GetItem(lostItem.Type);
                        if (backupItem != null)
                        {
                            Player.AddItem(backupItem);
                            Player.Inventory.RemoveItem(backupItem);
                        }
                    }
                }
            }
            // Physics is cleared before the entities are unloaded. Only placed entities are
            // unloaded; anything still in the add queue is not visited.
            Physics.Clear();
            ForEachEntity(entity =>
            {
                if (entity != null)
                {
                    entity.Unload();
                }
                return true;
            });

            foreach (LevelPart part in levelParts)
            {
                part.Unload();
            }
            Effect.KillAllActives();
            CameraModifier.DeactivateAll();

            if (BackPlane != null)
            {
                BackPlane.Dispose();
            }

            if (SecondaryBackPlane != null)
            {
                SecondaryBackPlane.Dispose();
            }

            if (playingMusic != null)
            {
                Soulcraft.Engine.Music.Stop(playingMusic);
                playingMusic = null;
            }

            if (ambientSound != null)
            {
                Soulcraft.Engine.Sound.Stop(ambientSound);
                ambientSound = null;
            }

            if (PlayerCamera != null)
            {
                PlayerCamera.Dispose();
            }

            WelveVio.PhysicSystem<PhysicEntity>.Instance.Clear();
        }
        #endregion Unload

        /// <summary>
        /// Always returns a single-element array containing Demon.
        /// </summary>
        public UnitRace[] GetEnemyType()
        {
            return new[]
                       {
                           UnitRace.Demon
                       };
        }

        public void KillAllEnemies()
        {
            // Every placed BaseEnemy outside the player and neutral teams gets magical damage at
            // its own level, credited to the player. The amount is MaxHealth divided by 0.375 plus
            // one, so 300 max health gives 801 damage.
            ForEachEntity(entity =>
            {
                BaseEnemy enemy = entity as BaseEnemy;
                if (enemy != null && enemy.Team != UnitTeam.Player && enemy.Team != UnitTeam.Neutral)
                {
                    Damage fatalDmg =
                        new Damage(enemy.Level, (enemy.MaxHealth / 0.375f) + 1, null, null, DamageType.Magical);

                    enemy.KillUnit(Player, fatalDmg);
                }
                return true;
            });
        }
	   }
}
