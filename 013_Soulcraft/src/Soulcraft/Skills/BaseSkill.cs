/*
 * Defines the shared base for skills, a helper that draws a charging area marker, and a rotated
 * rectangle hit test. BaseSkill holds a skill's id, caster, race, type and UI texts. Its
 * constructor overrides those texts from a default object looked up by the runtime type name, and
 * it can load or save them as a "Skill" XML node. Its level, soul price and gold price are
 * computed once on first read and then cached, and its network id is written or read in full mode
 * around registration with the multiplayer object manager. ChargeMaterial picks, per caster race,
 * the cage and fill textures whose angle is nearest the requested one, caches sizes and offsets
 * derived from them, and draws a fill that grows with charge magnitude. DamageRectangle tests a
 * circle against a rectangle placed around an origin and rotated by a direction.
 */
using System;
using System.ComponentModel;
using Delta.ContentSystem.Xml;
using BralaVan;
using Delta.Rendering.Basics.Drawing;
using Delta.Utilities.Xml;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes.Collisions;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Progress;
using Soulcraft.UI.Scenes;
using Color = Delta.Utilities.Datatypes.Color;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Helpers;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Rendering.Enums;

namespace Soulcraft.Skills
{
    /// <summary>
    /// Class for a base skill.
    /// </summary>
    public abstract class BaseSkill : IXmlSavable, IPreloadable<PreloadData>, INetworkObject, INetworkData
    {
        /// <summary>
        /// Keyword in Xml.
        /// </summary>
        public const string SkillFileKeyword = "SkillFile";

        /// <summary>
        /// Keyword in Xml.
        /// </summary>
        public const string SkillKeyword = "Skill";

        /// <summary>
        /// Keyword.
        /// </summary>
        private const string NameProperty = "Name";

        /// <summary>
        /// Attribute names shared by SaveToXml and LoadFromXml in static mode; renaming any of them
        /// stops existing skill files from loading those values.
        /// </summary>
        private const string DescriptionProperty = "Description";

        private const string MaterialNameProperty = "MaterialName";

        private const string NormalSkillImageNameProperty = "NormalSkillImageName";

        public const float LightShake = 0.1f;

        public const float MediumShake = 0.2f;

        public const float HeavyShake = 1f;

        public const float LightForce = 20f;

        public const float MediumForce = 50f;

        public const float HeavyForce = 100f;

        /// <summary>
        /// Every skill's GoldPrice is this value, as long as GoldPrice is not overridden.
        /// </summary>
        public const long SkillGoldPrice = 100L;

        public const long SkillSoulCostFactor = 1L;

        /// <summary>
        /// Backing field for MaterialName. The constructor sets it to an empty string, and the
        /// default object or a loaded XML node may then replace it.
        /// </summary>
        protected string materialName;

        /// <summary>
        /// Members carry implicit integer values in declaration order, so inserting or removing an
        /// entry shifts the value of every entry after it.
        /// </summary>
        public enum TrackingType
        {
            #region Old skills which will be deprecated when new AI is implemented
            Meele,
            AbnominationAttackBoss,
            AbnominationAttack,
            AxeThrow,
            BerserkerRage,
            Buff,
            Burningball,
            ExplodeBoss,
            Explode,
            FireAura,
            Fireball,
            Frostball,
            GolemMeele,
            GruntHartAttack,
            GruntSlash,
            HellhoundBite,
            HellhoundLeap,
            LavaWebBoss,
            LavaWeb,
            LuciferAttack,
            MephistoLineOfFire,
            Revive,
            ShadowManAttackBoss,
            ShadowManAttack,
            ShadowStabBoss,
            ShadowStab,
            SlowingChainsBoss,
            SlowingChains,
            SnapperBite,
            Tempation,
            ToxicExplode,
            ToxicPoolBoss,
            ToxicPool,
            TripleBurningball,
            Vulcano,
            #endregion


            Default,
            Blast,
            HolyLight,
            Lightning,
            Sacrifice,
            Stomp,
            BouncingBlades,
            LanceOfSanctuary,
            LineOfFire,
            Rapture,
            SwordOfDamocles,
            TripleKnifes,
            DivineCharge,
            FrostWisp,
            HolyWisp,
            ManaWisp,
            WhirlwindAttack,
            AngelWeaponA,
            AngelWeaponB,
            AngelWeaponC,
            AngelWeaponD,
            AngelWeaponE,
            AngelWeaponF,
            AngleRevive,
            LightRay,
            LightBomb,
            LightBeam,
            LaserBeam,
            Killerbees,
            HealthyFruitTree,
            PoisonIvy,
            CrowSwarm,
            FireDrop,
            LavaPool,
            VolcanoGrave,
            RingOfFire,
            Heal,
            SeismicWave,
            PoisonFly,

            TimeDestruct,
            LeechLifeSteal,

            FrenzyMeele,
            WaspMeele,
            WingedBruteMeele,
            WingedBruteFlyStun,

            Armor,
            Magic,
            Movement,
        }
        /// <summary>
        /// Returns network ID of this object.
        /// </summary>
        public int NetworkId
        {
            // Set to -1 by the constructor. In full mode, ReadFromStream replaces it with the
            // value read, and WriteToStream sends whatever value it holds after registration.
            get;
            set;
        }
        /// <summary>
        /// Return the mode, this object is synced with the network.
        /// </summary>
        public SyncMode Sync
        {
            // The constructor sets this to SyncMode.OnlyCreate.
            get;
            set;
        }
        /// <summary>
        /// Return weather this object is synced with network.
        /// </summary>
        public bool WantSync
        {
            // Not set by the constructor, so it starts as false.
            get;
            set;
        }

        /// <summary>
        /// Returns the id of this skill.
        /// </summary>
        public int Id
        {
            // Only the constructor assigns the id.
            get;
            private set;
        }

        #region Property IsActive

        #region Property Interface

        /// <summary>
        /// Is true if the skill is active. It is used if the skill is only not active for a few seconds.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsActive { get; protected set; }

        #endregion

        #endregion

        #region Property Name

        #region Property Interface

        /// <summary>
        /// Returns and sets the name of this skill.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Skill name")]
        public string Name { get; set; }

        #endregion

        #endregion

        #region Property Description

        #region Property Interface

        /// <summary>
        /// Returns and sets the description of this skill.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Skill description")]
        public string Description { get; set; }

        #endregion

        #endregion

        #region Property Type

        #region Property Interface

        /// <summary>
        /// Returns the type of this skill.
        /// </summary>
        [Browsable(false)]
        public EquipmentType Type { get; protected set; }

        #endregion

        #endregion

        #region Property Caster

        #region Property Interface

        /// <summary>
        /// Returns the owner of this skill.
        /// </summary>
        [Browsable(false)]
        public ICaster Caster { get; private set; }

        #endregion

        #endregion

        #region Property Deactivatable

        #region Property Interface

        /// <summary>
        /// Is true if this skill can be activated (if it is not active).
        /// </summary>
        public virtual bool CanActivate
        {
            get
            {
                // By default a skill can start only while it is not active. Subclasses may
                // override this to add further conditions.
                return (!IsActive);
            }
        }

        #endregion

        #endregion

        #region Property MaterialName

        #region Property Interface

        /// <summary>
        /// Returns the skill image name.
        /// </summary>
        [Browsable(false)]
        [Category("UI")]
        [Description("Name of skill icon")]
        [DisplayName("Skill icon")]
        public virtual string MaterialName
        {
            // The setter is protected, and the constructor and LoadFromXml both assign through
            // this virtual property. A subclass override of the setter therefore runs during base
            // construction, before the subclass constructor body.
            get
            {
                return materialName;
            }
            protected set
            {
                materialName = value;
            }
        }

        #endregion

        #endregion

        #region Property PlayerType

        #region Property Interface

        /// <summary>
        /// Returns the player type of this skill.
        /// </summary>
        [Browsable(false)]
        public UnitRace PlayerType { get; private set; }

        #endregion

        #endregion

        #region Property SoulPrice

        #region Property Implementation

        /// <summary>
        /// Returns the soul price.
        /// </summary>
        private SecureLong? soulPrice = null;
        public SecureLong SoulPrice
        {
            get
            {
                // The price is computed on the first read and then reused. It comes from a base of
                // 10 and RequiredLevel, which is itself cached, so one instance keeps one price
                // for its lifetime.
                if (!soulPrice.HasValue)
                {
                    soulPrice = (SecureLong)ItemHelper.GetItemSoulPrice(10L, RequiredLevel);
                }
                return soulPrice.Value;
            }
        }

        #endregion

        public String SoulPriceValue
        {
            get
            {
                // Reading SoulPrice here can trigger the first lookups of both the price and the
                // required level.
                return ValueHelper.GetValue((long)SoulPrice, 2);
            }
        }

        #endregion

        #region Property GoldPrice

        #region Property Implementation

        /// <summary>
        /// Returns the gold price.
        /// </summary>
        private SecureLong? goldPrice = null;
        public SecureLong GoldPrice
        {
            get
            {
                // The cache is filled from the constant on first access, so the price is always
                // SkillGoldPrice, 100.
                if (!goldPrice.HasValue)
                {
                    goldPrice = (SecureLong)SkillGoldPrice;
                }
                return goldPrice.Value;
            }
        }

        #endregion

        public String GoldPriceValue
        {
            get
            {
                return GoldPrice.ToString();
            }
        }

        #endregion

        #region Property RequiredLevel

        #region Property Implementation

        /// <summary>
        /// Returns the needed level.
        /// </summary>
        private int? requiredLevel = null;
        public int RequiredLevel
        {
            get
            {
                // Computed once per instance. The runtime type name is mapped to a progress
                // identifier, and that identifier's progress data supplies the level. Later
                // changes to the progress data are not seen by this instance.
                if (!requiredLevel.HasValue)
                {
                    string identifier = ProgressManager.Instance.GetIdentifierFromSkill(GetType().Name);
                    ProgressData progressData = ProgressManager.Instance.GetProgressData(identifier);
                    if (progressData != null)
                    {
                        requiredLevel = progressData.RequiredLevel;
                    }
                    else
                    {
                        // Skills without progress data need level 0, which also feeds a level of 0
                        // into SoulPrice.
                        requiredLevel = 0;
                    }
                }
                return requiredLevel.Value;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Base skill to be shared by all other skills.
        /// </summary>
        /// <param name="id">Setting for id.</param>
        /// <param name="setName">Setting for name.</param>
        /// <param name="setCaster">Setting for owner.</param>
        /// <param name="type">Setting for type.</param>
        public BaseSkill(int id, string setName, ICaster setCaster, EquipmentType type,
            UnitRace playerType)
        {
            // The order matters. All fields get placeholder values first, and the default object
            // found below may then replace the name, description and material name.
            Id = id;
            IsActive = false;
            Name = setName;
            Description = "This is a base skill for every other skills.";
            Type = type;
            Caster = setCaster;
            materialName = "";
            PlayerType = playerType;
            NetworkId = -1;
            Sync = SyncMode.OnlyCreate;

            // The default object is looked up by the concrete type name. If it is missing or is
            // not a BaseSkill, the `as` cast yields null, and the passed name and placeholder
            // description stay in place.
            BaseSkill defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as BaseSkill;

            if (defaultSkill != null)
            {
                Name = defaultSkill.Name;
                Description = defaultSkill.Description;
                MaterialName = defaultSkill.MaterialName;
            }
        }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        public virtual void PreloadActivate() { }

        /// <summary>
        /// Avtivate this skill.
        /// </summary>
        /// <param name="targetPosition">Target position.</param>
        /// <param name="direct">Direct</param>
        /// <returns>True if the skill is being activated, false if it fails.</returns>
        public abstract bool Activate(Vector targetPosition, bool direct);

        /// <summary>
        /// Deactivates this skill.
        /// </summary>
        /// <returns>True if the skill is being deactivated, false if the skill is not
        /// deactivatable or if it fails.</returns>
        public abstract bool Deactivate();

        /// <summary>
        /// Returns the name prefix of this skill.
        /// </summary>
        public virtual string GetNamePrefix() { return string.Empty; }

        /// <summary>
        /// Returns the name suffix of this skill.
        /// </summary>
        public virtual string GetNameSuffix() { return string.Empty; }

        /// <summary>
        /// Updates the skill.
        /// </summary>
        public virtual void Tick()
        {

        }

        /// <summary>
        /// Sets the skill caster.
        /// </summary>
        /// <param name="caster">Caster's name to be.</param>
        public void SetCaster(ICaster caster)
        {
            // Caster has a private setter, so apart from the constructor this is the only way to
            // change the owner.
            Caster = caster;
        }

        /// <summary>
        /// Resets values.
        /// </summary>
        public virtual void Reset()
        {
            // The result of Deactivate is discarded, so Reset does not report whether deactivation
            // succeeded.
            Deactivate();
        }

        /// <summary>
        /// Empty by default; subclasses override it to load their own resources.
        /// </summary>
        public virtual void LoadResources()
        {
        }

        /// <summary>
        /// Reads the skill's XML either through the content system under the type name, or from
        /// disk under the base directory. If neither source yields a node, or the node has no
        /// "Skill" child, every field keeps its value.
        /// </summary>
        public virtual void LoadDefaultValues(bool fromContent)
        {
            XmlNode skillFileNode = null;
            if (fromContent)
            {
                // Loads default values from file.
                XmlContent xmlCont = new XmlContent(GetType().Name);
                skillFileNode = xmlCont.XmlData;
            }
            else
            {
                // The disk path is built with backslash separators, and the search for
                // TypeName.xml runs recursively below the Skills content folder.
                String skillContentDir = DirectoryHelper.GetBaseDirectory() + "\\Content\\Skills\\";
                String fileName = GetType().Name + ".xml";
                string[] files = DirectoryHelper.GetFilesRecursive(skillContentDir, fileName);
                if (files != null && files.Length > 0)
                {
                    // When several files match, only the first entry of the returned array is
                    // loaded.
                    String path = files[0];
                    skillFileNode = XmlNode.LoadFile(path);
                }
            }
            if (skillFileNode != null)
            {
                XmlInfo info = new XmlInfo(skillFileNode);
                XmlNode skillNode = skillFileNode.GetChild(SkillKeyword, false);
                if (skillNode != null)
                {
                    // LoadFromXml is virtual, so subclass overrides read their own attributes
                    // here. LoadSaveFinished is called only after a Skill node was actually
                    // loaded.
                    LoadFromXml(skillNode, info);
                    info.LoadSaveFinished();
                }
            }
        }

        /// <summary>
        /// Build xml node on save and serialize xml file
        /// </summary>
        /// <param name="filename">Filename</param>
        public void Save(String filename)
        {
            XmlNode rootNode = new XmlNode(SkillFileKeyword, true);
            // StaticMode is what makes SaveToXml write the name, description and material
            // attributes. Any other mode would leave them out of the file.
            XmlInfo info = new XmlInfo(rootNode, 162, LoadSaveMode.StaticMode);
            SaveToXml(rootNode, info);
            info.LoadSaveFinished();
            rootNode.Save(filename, false, true);
        }

        /// <summary>
        /// The identifier passed in is ignored.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            // Always returns -1, whatever the argument.
            return -1;
        }

        /// <summary>
        /// Saves all inner values to Xml.
        /// </summary>
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // Creates the "Skill" child under the parent and returns it, so an override can call
            // the base and then add its own attributes to the returned node.
            XmlNode skillNode = info.SaveToXml<BaseSkill>(parentNode, SkillKeyword, this);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                skillNode.AddAttribute(NameProperty, Name);
                skillNode.AddAttribute(DescriptionProperty, Description);
                skillNode.AddAttribute(MaterialNameProperty, MaterialName);
            }
            return skillNode;
        }

        /// <summary>
        /// Loads all inner values from Xml.
        /// </summary>
        /// <param name="node">Skill node to load.</param>
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // Mirrors SaveToXml: the three texts are read only in static mode, using the same
            // attribute names. In other modes nothing is read here.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                Name = node.GetAttribute(NameProperty, false);
                Description = node.GetAttribute(DescriptionProperty, false);
                MaterialName = node.GetAttribute(MaterialNameProperty, false);
            }
        }

        /// <summary>
        /// Empty by default; subclasses override it to add the resources they need to the preload
        /// data.
        /// </summary>
        public virtual void GetPreloadData(PreloadData data)
        {
        }

        /// <summary>
        /// Writes the network data of this skill.
        /// </summary>
        public virtual void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode)
        {
            // Only full mode writes anything at this level. Registration happens before the write,
            // so the id sent is the one NetworkId holds after Register.
            if (mode == ReadWriteMode.Full)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(this);
                writer.Write(NetworkId);
            }
        }

        /// <summary>
        /// Reads the network data of this skill.
        /// </summary>
        public virtual void ReadFromStream(System.IO.BinaryReader reader, ReadWriteMode mode)
        {
            // Reads exactly one Int32, matching WriteToStream's single write. It stores the id
            // before registering, which is the reverse of the writer's order, and both sides must
            // use the same mode to stay aligned.
            if (mode == ReadWriteMode.Full)
            {
                NetworkId = reader.ReadInt32();
                MultiplayerSystem.Instance.ObjectManager.Register(this);
            }
        }

        /// <summary>
        /// Developer utilities that regenerate skill XML files from the code's current values. They
        /// construct every concrete subtype without arguments.
        /// </summary>
        public static class Tests
        {
            public static void UpdateSkillVersion()
            {
                string baseDir = "E:\\DummyRawContent\\Soulcraft\\Skills";
                // Lists every XML file below a fixed raw content folder. Each concrete skill type
                // later overwrites the first listed path that contains "\TypeName.xml".
                string[] files = System.IO.Directory.GetFiles(baseDir, "*.xml", System.IO.SearchOption.AllDirectories);

                Soulcraft.Scenes.StartScene.PreloadAll(true);

                Type skillType = typeof(BaseSkill);
                Type[] types = skillType.Assembly.GetTypes();
                foreach (Type type in types)
                {
                    if (skillType.IsAssignableFrom(type) && !type.IsAbstract)
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on
                        // each concrete subtype; a type without one throws here and stops the
                        // loop.
                        BaseSkill skill = (BaseSkill)Activator.CreateInstance(type);
                        string fileName = @"\" + type.Name + ".xml";
                        foreach (string file in files)
                        {
                            if (file.Contains(fileName))
                            {
                                skill.Save(file);
                                // Only the first matching file is overwritten, and types with no
                                // matching file are skipped.
                                break;
                            }
                        }
                    }
                }
            }

            public static void SaveAllSkillsToFile()
            {
                Soulcraft.Scenes.StartScene.PreloadAll(true);

                Type skillType = typeof(BaseSkill);
                Type[] types = skillType.Assembly.GetTypes();
                foreach (Type type in types)
                {
                    if (skillType.IsAssignableFrom(type) && !type.IsAbstract)
                    {
                        BaseSkill skill = (BaseSkill)Activator.CreateInstance(type);
                        // Writes one file per concrete skill type into a fixed output folder,
                        // named after the type, replacing any existing file of that name.
                        skill.Save(@"C:\code\Skills\" + type.Name + ".xml");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Class for a charge material.
    /// </summary>
    public class ChargeMaterial
    {
        /// <summary>
        /// Describes one texture variant. Angle is the spread it is chosen for. WidthFactor and
        /// LengthFactor scale FrameSize. OffsetLengthFactor times the frame height gives the offset
        /// along the direction. OnlyScaleLength marks line textures, whose width does not follow
        /// the length.
        /// </summary>
        private class MaterialNameData
        {
            public readonly float Angle;

            public readonly float WidthFactor;

            public readonly bool OnlyScaleLength;

            public readonly float LengthFactor;

            public readonly float OffsetLengthFactor;

            public readonly string MaterialName;

            public MaterialNameData(float angle, float widthFactor, float lengthFactor, float offsetLengthFactor, string materialName, bool onlyScaleLength)
            {
                Angle = angle;
                WidthFactor = widthFactor;
                LengthFactor = lengthFactor;
                OffsetLengthFactor = offsetLengthFactor;
                MaterialName = materialName;
                OnlyScaleLength = onlyScaleLength;
            }
        }

        #region Material
        /// <summary>
        /// Returns the material.
        /// </summary>
        private Material3DColored material = null;
        public Material3DColored Material
        {
            get
            {
                // Created on first use from the cage texture whose angle is nearest `angle`, with
                // a white blend color. Because `angle` is readonly, the cached choice never goes
                // stale.
                if (material == null)
                {
                    material = new Material3DColored(UsedMaterialNameData.MaterialName);
                    material.BlendColor = new Color(1, 1, 1, 1);
                    material.billboardMode = BillboardMode.CreateInXYPlaneNoAxis;
                    material.DrawLayer = RenderLayer.Front;
                }
                return material;
            }
        }
        #endregion

        #region ChargingMaterial
        /// <summary>
        /// Returns the charging material.
        /// </summary>
        private Material3DColored chargingMaterial = null;
        public Material3DColored ChargingMaterial
        {
            get
            {
                if (chargingMaterial == null)
                {
                    // Uses the fill list rather than the cage list. It is drawn on the Normal
                    // layer, while the cage uses Front.
                    chargingMaterial = new Material3DColored(UsedChargeMaterialNameData.MaterialName);
                    chargingMaterial.BlendColor = new Color(1, 1, 1, 1);
                    chargingMaterial.billboardMode = BillboardMode.CreateInXYPlaneNoAxis;
                    chargingMaterial.DrawLayer = RenderLayer.Normal;
                }
                return chargingMaterial;
            }
        }
        #endregion

        #region FrameSize
        private Size frameSize;
        /// <summary>
        /// Returns the frame size.
        /// </summary>
        public Size FrameSize
        {
            get
            {
                // Size.Zero means not yet computed. Line textures use a base width of 3 instead of
                // the length. For example, Human at 45 degrees with length 4 gives 4*.917*1 =
                // 3.668 by 4, a line gives 3*.5*1 = 1.5 by 4, and a circle gives 4*1*2 = 8 by 8.
                if (frameSize == Size.Zero)
                {
                    frameSize = new Size((UsedMaterialNameData.OnlyScaleLength ? 3 : frameLength) * UsedMaterialNameData.WidthFactor * UsedMaterialNameData.LengthFactor, frameLength * UsedMaterialNameData.LengthFactor);
                }
                return frameSize;
            }
        }
        #endregion

        #region Offset
        private float offset;
        /// <summary>
        /// Returns the offset.
        /// </summary>
        public float Offset
        {
            get
            {
                // A negative value means not yet computed; the constructor seeds -1. For length 4
                // at 45 degrees the offset is 4*.5 = 2, and for a circle it is 0. A result that is
                // itself negative would be recomputed on every read.
                if (offset < 0f)
                {
                    offset = FrameSize.Height * UsedMaterialNameData.OffsetLengthFactor;
                }
                return offset;
            }
        }

        #endregion

        #region ChargingOffset
        private float chargingOffset;
        /// <summary>
        /// Returns the charging offset.
        /// </summary>
        public float ChargingOffset
        {
            get
            {
                if (chargingOffset < 0f)
                {
                    // Uses the cage's FrameSize height with the fill entry's offset factor. The
                    // fill tables repeat the cage tables' factors at each angle, so this matches
                    // Offset for the shipped tables.
                    chargingOffset = FrameSize.Height * UsedChargeMaterialNameData.OffsetLengthFactor;
                }
                return chargingOffset;
            }
        }
        #endregion

        #region ChargingOffsetHelp
        private float chargingOffsetHelp;
        /// <summary>
        /// Returns the length offset help.
        /// </summary>
        public float ChargingOffsetHelp
        {
            get
            {
                if (chargingOffsetHelp < 0f)
                {
                    // Reading this creates both materials. The difference between the cage and
                    // fill texture heights is scaled by the frame length, so equal heights give 0.
                    chargingOffsetHelp = (Material.Size.Height - ChargingMaterial.Size.Height) * frameLength;
                }
                return chargingOffsetHelp;
            }
        }
        #endregion

        #region UsedMaterialNameData
        private MaterialNameData usedMaterialNameData;
        private MaterialNameData UsedMaterialNameData
        {
            get
            {
                if (usedMaterialNameData == null)
                {
                    // Chosen once from the cage list by nearest angle.
                    usedMaterialNameData = GetMaterialNameData(materialNames);
                }
                return usedMaterialNameData;
            }
        }

        #endregion

        #region UsedChargeMaterialNameData
        private MaterialNameData usedChargeMaterialNameData;
        private MaterialNameData UsedChargeMaterialNameData
        {
            get
            {
                if (usedChargeMaterialNameData == null)
                {
                    // Chosen once from the fill list by nearest angle, independently of the cage
                    // choice.
                    usedChargeMaterialNameData = GetMaterialNameData(chargeMaterialNames);
                }
                return usedChargeMaterialNameData;
            }
        }

        #endregion

        /// <summary>
        /// The requested spread, compared against each entry's Angle by GetMaterialNameData.
        /// </summary>
        public readonly float angle;

        /// <summary>
        /// The requested length, which feeds FrameSize and ChargingOffsetHelp.
        /// </summary>
        private readonly float frameLength;

        /// <summary>
        /// Read only by the constructor's switch that selects the texture tables.
        /// </summary>
        private UnitRace casterRace;

        private readonly MaterialNameData[] materialNames;

        private readonly MaterialNameData[] chargeMaterialNames;

        /// <summary>
        /// Creates a charge material.
        /// </summary>
        /// <param name="casterRace">Setting for casterRace.</param>
        /// <param name="angle">Setting for angle.</param>
        /// <param name="length">Setting for length.</param>
        public ChargeMaterial(UnitRace casterRace, float angle, float length)
        {
            // The zero size and the -1 offsets act as "not computed" markers for the lazy
            // properties above.
            this.casterRace = casterRace;
            this.angle = angle;
            this.frameLength = length;

            frameSize = Size.Zero;
            offset = -1;
            chargingOffset = -1;
            chargingOffsetHelp = -1;

            // Demon casters get only line and circle variants. Human and every other race, such as
            // the Angel used in the test below, share the same four-variant tables.
            switch (casterRace)
            {
                case UnitRace.Demon:
                    materialNames = new[]{
                        new MaterialNameData(0, .5f, 1, .5f, "DaemonLineCage", true),
                        new MaterialNameData(360, 1f, 2, 0f, "DaemonCircleCage", false)
                    };
                    chargeMaterialNames = new[]{
                        new MaterialNameData(0, .5f, 1, .5f, "DaemonLine", true),
                        new MaterialNameData(360, 1f, 2, 0, "DaemonCircle", false)
                    };
                    break;
                case UnitRace.Human:
                    materialNames = new[]{
                        new MaterialNameData(0, .5f, 1, .5f, "LineCage", true),
                        new MaterialNameData(45, .917f, 1, .5f, "45DegCage", false),
                        new MaterialNameData(90, 1.333f, 1, .5f, "90DegCage", false),
                        new MaterialNameData(360, 1f, 2, 0, "CircleCage", false)
                    };
                    chargeMaterialNames = new[]{
                        new MaterialNameData(0, .5f, 1, .5f, "Line", true),
                        new MaterialNameData(45, .917f, 1, .5f, "45Deg", false),
                        new MaterialNameData(90, 1.333f, 1, .5f, "90Deg", false),
                        new MaterialNameData(360, 1f, 2, 0, "Circle", false)
                    };
                    break;
                default:
                    materialNames = new[]{
                        new MaterialNameData(0, .5f, 1, .5f, "LineCage", true),
                        new MaterialNameData(45, .917f, 1, .5f, "45DegCage", false),
                        new MaterialNameData(90, 1.333f, 1, .5f, "90DegCage", false),
                        new MaterialNameData(360, 1f, 2, 0, "CircleCage", false)
                    };
                    chargeMaterialNames = new[]{
                        new MaterialNameData(0, .5f, 1, .5f, "Line", true),
                        new MaterialNameData(45, .917f, 1, .5f, "45Deg", false),
                        new MaterialNameData(90, 1.333f, 1, .5f, "90Deg", false),
                        new MaterialNameData(360, 1f, 2, 0, "Circle", false)
                    };
                    break;
            }
        }

        /// <summary>
        /// Returns the entry whose Angle is closest to `angle`, and on a tie keeps the earlier
        /// entry. For example, 67.5 is 22.5 from both 45 and 90 and gets 45. A Demon caster at 180
        /// ties between 0 and 360 and gets the line. An angle of 200 picks 90, not 360. The array
        /// must not be empty.
        /// </summary>
        private MaterialNameData GetMaterialNameData(MaterialNameData[] matNames)
        {
            MaterialNameData currentData = matNames[0];
            float currentDiff = MathHelper.Abs(angle - currentData.Angle);
            for (int i = 1; i < matNames.Length; ++i)
            {
                MaterialNameData data = matNames[i];
                float diff = MathHelper.Abs(angle - data.Angle);
                if (diff < currentDiff)
                {
                    currentDiff = diff;
                    currentData = data;
                }
            }
            return currentData;
        }

        public static void GetPreloadData(PreloadData data)
        {
            // Lists all twelve texture names from both race tables, so preloading does not depend
            // on which race will cast.
            string[] names = { "DaemonLineCage", "DaemonCircleCage", "DaemonLine", "DaemonCircle",
                "LineCage", "45DegCage", "90DegCage", "CircleCage", "Line", "45Deg", "90Deg", "Circle" };
            foreach (String name in names)
            {
                data.AddMaterial(name);
            }
        }

        /// <summary>
        /// `magnitude` is the charge fraction. Values above 0.9 snap to 1, and zero or below draws
        /// no fill. The fill size is FrameSize times magnitude. For line fills the height is
        /// shortened by 0.9 and the width is fixed at 1.
        /// </summary>
        public void Render(Vector targetPosition, Vector direction, Vector normal, float rotation, float magnitude)
        {
            Size cuurentSize = Size.Zero;
            if (magnitude > 0)
            {
                if (magnitude > 0.9f)
                {
                    magnitude = 1f;
                }
                cuurentSize = FrameSize * magnitude;
                if (UsedChargeMaterialNameData.OnlyScaleLength)
                {
                    cuurentSize.Height *= 0.9f; // 0.9f adapt length with texture
                    cuurentSize.Width = 1;
                }
            }
            else
            {
                cuurentSize = Size.Zero;
                magnitude = 0f;
            }

            Vector chargingMatPos = Vector.Zero;
            if (magnitude > 0)
            {
                if (UsedChargeMaterialNameData.OnlyScaleLength)
                {
                    // The fill slides as it grows. With ChargingOffset 2, help H and magnitude
                    // 0.5, it sits at target + dir*(1 + 0.5H), plus 0.2 for lines. At magnitude 1
                    // it reaches dir*2, so a small charge starts near H.
                    chargingMatPos = targetPosition + direction * ChargingOffset * magnitude
                                   + direction * (ChargingOffsetHelp - ChargingOffsetHelp * magnitude)
                                   + direction * 0.2f; // 0.2f adapt length with texture
                }
                else
                {
                    chargingMatPos = targetPosition + direction * ChargingOffset * magnitude
                                   + direction * (ChargingOffsetHelp - ChargingOffsetHelp * magnitude);
                }
            }

            // The cage sits at Offset along the direction. For circle variants the offset factor
            // is 0, so it stays at the target and the height correction below is skipped.
            Vector matPos = targetPosition + direction * Offset;
            if (Offset > 0)
            {
                // Calculate the offset across the angle between the direction and the normal
                float angle = Vector.AngleBetweenVectors(normal, direction);

                // Calculate z-part of the angle-offset vector
                float zOffset = MathHelper.Cos(180f + angle) * FrameSize.HeightHalf;
                matPos.Z = matPos.Z + zOffset;
                if (magnitude > 0)
                {
                    // The fill is raised using its own distance from the target rather than the
                    // cage's half height, so it follows the same tilt as the cage.
                    float matZOffset = MathHelper.Cos(180f + angle) * (chargingMatPos - targetPosition).Length;
                    chargingMatPos.Z = chargingMatPos.Z + matZOffset;
                }
            }
            if (magnitude > 0)
            {
                // The fill is drawn before the cage. The cage itself is drawn even at zero
                // magnitude.
                ChargingMaterial.Draw(chargingMatPos, cuurentSize, rotation, normal);
            }
            Material.Draw(matPos, FrameSize, rotation, normal);
        }

        [Obsolete("Use faster render method above")]
        public void Render(SoulcraftLevel level, Vector targetPosition, Vector direction, Vector right, float rotation)
        {
            // Without a level, the cage is drawn flat at this position with no normal. With a
            // level, both frame ends are ground-cast and the cage is tilted to follow the ground.
            Vector matPos = targetPosition + direction * Offset;

            if (level != null)
            {
                // A helper value representing a offset similar to Offset, but always positive.
                Vector rectangleFrom = targetPosition - direction * (FrameSize.HeightHalf - Offset);
                Vector rectangleTo = targetPosition + direction * (FrameSize.HeightHalf + Offset);

                Vector hitPosition, normal;
                // The ray starts 3 units above each end and points straight down. An end whose
                // cast misses keeps its unadjusted height.
                if (level.RayGroundCast(new Ray(new Vector(
                    rectangleFrom.X, rectangleFrom.Y, rectangleFrom.Z + 3f), -Vector.UnitZ),
                    out hitPosition, out normal))
                {
                    rectangleFrom.Z = hitPosition.Z + SoulcraftLevel.EffectOffsetFromGround.Z;
                }
                if (level.RayGroundCast(new Ray(new Vector(
                    rectangleTo.X, rectangleTo.Y, rectangleTo.Z + 3f), -Vector.UnitZ),
                    out hitPosition, out normal))
                {
                    rectangleTo.Z = hitPosition.Z + SoulcraftLevel.EffectOffsetFromGround.Z;
                }

                Vector myDirection = rectangleTo - rectangleFrom;
                // The tilted normal is the cross product of the ground-following direction and the
                // caller's right vector, so `right` must be perpendicular to the frame direction.
                Vector helpNormal = Vector.Cross(myDirection, right);

                // This equals the average of both ends; for example, end heights 2 and 1 give 1.5.
                matPos.Z = rectangleFrom.Z - (rectangleFrom.Z - rectangleTo.Z) / 2;
                Material.Draw(matPos, FrameSize, rotation, helpNormal);
            }
            else
            {
                Material.Draw(matPos, FrameSize, rotation);
            }
        }

        public class Tests
        {
            /// <summary>
            /// Opens a window that draws a red unit direction line from the origin. The line swings
            /// as x bounces between -1 and 2, y between -2 and 1, and z between -1 and 1, at 0.5
            /// units per second.
            /// </summary>
            public static void TestRotation()
            {
                BralaVan.Screen.BackgroundColor = Color.Black;
                float maxY = 5;
                Delta.Rendering.Cameras.LookAtCamera camera = new Delta.Rendering.Cameras.LookAtCamera(new Vector(-5, -5, 5), Vector.Zero);
                ChargeMaterial chargeMat = new ChargeMaterial(UnitRace.Angel, 360f, 2f);
                float step = 0.5f;
                float x = 0, xFactor = 1;
                float y = 1, yFactor = -1;
                float z = 1, zFactor = -1;
                Application.Start(delegate
                {
                    Grid.Draw();
                    x += Time.Delta * step * xFactor;
                    y += Time.Delta * step * yFactor;
                    z += Time.Delta * step * zFactor;
                    if (x >= 2f) xFactor = -1;
                    if (x <= -1f) xFactor = 1;
                    if (y >= 1) yFactor = -1;
                    if (y <= -2) yFactor = 1;
                    if (z >= 1) zFactor = -1;
                    if (z <= -1) zFactor = 1;

                    Vector dir = new Vector(x, y, z);
                    dir.Normalize();
                    Line.Draw(Vector.Zero, dir, Color.Red);
                });
            }
        }
    }

    public class DamageRectangle
    {
        /// <summary>
        /// Position of the center of rectangle in respect to source position.
        /// </summary>
        public Vector Origin { get; set; }

        /// <summary>
        /// Cached from Direction so that Intersects does not recompute the rotation on every test.
        /// </summary>
        private Vector direction;
        private float rotationAngle;
        private Matrix rotationMatrix;
        /// <summary>
        /// Direction of the rectangle - it shows both offset from origin and rotation.
        /// </summary>
        public Vector Direction
        {
            get
            {
                return direction;
            }
            set
            {
                // The angle and matrix are recomputed only when the value changes. Assigning the
                // initial zero vector leaves the identity matrix set by the constructor.
                if (direction != value)
                {
                    direction = value;
                    rotationAngle = AngleHelper.AngleFromDirection(value);
                    rotationMatrix = Matrix.CreateRotationZ(rotationAngle);
                }
            }
        }

        /// <summary>
        /// Stored in the rectangle's own unrotated frame, relative to Origin.
        /// </summary>
        private Rectangle damageRect;
        /// <summary>
        /// Datatypes.Point offset of the rectangle in respect to origin with no rotation.
        /// </summary>
        public Point RectangleOffset
        {
            get
            {
                return damageRect.Position;
            }
            set
            {
                damageRect.Position = value;
            }
        }

        /// <summary>
        /// Size of the rectangle.
        /// </summary>
        public Size RectangleSize
        {
            get
            {
                return damageRect.Size;
            }
            set
            {
                damageRect.Size = value;
            }
        }

        public DamageRectangle()
        {
            Origin = Vector.Zero;
            direction = Vector.Zero;
            rotationAngle = 0f;
            rotationMatrix = Matrix.Identity;
            damageRect = Rectangle.Zero;
        }

        public bool Intersects(Vector position, float hitRadius)
        {
            // Z is ignored. The position is shifted so Origin becomes zero, rotated by the cached
            // matrix, and mirrored in Y before the circle-versus-rectangle test.
            Point intersectPoint = new Point(position.X - Origin.X, position.Y - Origin.Y);
            Point.Transform(ref intersectPoint, ref rotationMatrix, out intersectPoint);
            intersectPoint = new Point(intersectPoint.X, -intersectPoint.Y);
            return damageRect.Intersects(intersectPoint, hitRadius);
        }

        public void RenderDebug()
        {
            // Draws an axis-aligned box spanning Z from -1 to 1, without applying Direction's
            // rotation. The offset's Y is subtracted, which matches the Y mirror in Intersects.
            Vector from = new Vector(Origin.X + RectangleOffset.X, Origin.Y - RectangleOffset.Y, -1f);
            Vector to = new Vector(from.X + RectangleSize.Width, from.Y + RectangleSize.Height, 1f);
            Box.DrawOutline(from, to, Color.White);
        }
    }
}
