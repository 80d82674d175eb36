/*
 * Keeps the list of ShapeData entries read from ShapeManager.xml and answers queries over it:
 * lookup by SkinId, enabled-only filtering, and random picks that can leave out given shapes or
 * the shapes the account already has. Load reads the XML through the content system or the file
 * system, LoadFromXml replaces the list and rejects duplicate identifiers, and Save writes the
 * list back through the same IXmlSavable methods. It also maps skin and skill identifier strings
 * to classes for instantiation. It drives shape try-out tutorials: StartShapeTutorial closes and
 * remembers any open popup, and OpenPopupAfterTutorial later reopens it, or a hero confirmation in
 * its place.
 */
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;
using Soulcraft.Player;
using Soulcraft.Progress;
using Soulcraft.UI.Notifications.Tutorial;
using System;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Skills.Shapes.Basic;
using Soulcraft.Skills.Shapes.Viking;
using Soulcraft.Skills.Shapes.Thief;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.Skills.Shapes
{
    /// <summary>
    /// Main manager class for shapes.
    /// </summary>
    class ShapeManager : IXmlSavable
    {
        #region Constants
        /// <summary>
        /// Default path of the own XML file for shapes.
        /// </summary>
        public static readonly string DefaultFilePath = @"ShapeManager.xml";

        /// <summary>
        /// A keyword used in the global XML file
        /// </summary>
        private const string ShapeManagerFileKeyword = @"ShapeManagerFile";

        /// <summary>
        /// A keyword used in the global XML file
        /// </summary>
        private const string ShapeManagerKeyword = @"ShapeManager";

        /// <summary>
        /// A keyword used in the global XML file
        /// </summary>
        private const string ShapeManagerListKeyword = @"ShapeDataList";
        #endregion

        #region Fields
        /// <summary>
        /// Backing field for the lazily created shared instance; the constructor is public, so
        /// separate managers, such as the ones Test creates, leave it untouched.
        /// </summary>
        private static ShapeManager instance;

        /// <summary>
        /// The popup StartShapeTutorial closed, opened again after the try-out.
        /// </summary>
        private BasePopupScene popupBeforeTutorial;

        /// <summary>
        /// Load returns at once when this is true, before reading any XML.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Starts empty and is replaced as a whole by LoadFromXml, so a list obtained earlier from
        /// ShapeDataList keeps pointing at the old list.
        /// </summary>
        private IList<ShapeData> shapeDataList;
        #endregion

        #region Properties
        /// <summary>
        /// Created on first access and reused afterwards; it holds an empty list until Load is
        /// called on it.
        /// </summary>
        public static ShapeManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new ShapeManager();

                return instance;
            }
        }

        /// <summary>
        /// Set by StartShapeTutorial when it closed a popup and cleared by OpenPopupAfterTutorial
        /// before reopening, so a popup is reopened at most once per try-out.
        /// </summary>
        public bool ReturnToPopupAfterTutorial
        {
            get;
            private set;
        }

        /// <summary>
        /// Exposes the live list rather than a copy; callers that add or remove entries change the
        /// manager's data.
        /// </summary>
        public IList<ShapeData> ShapeDataList
        {
            get
            {
                return shapeDataList;
            }
        }

        /// <summary>
        /// Builds a new filtered list on every read, which costs one pass over all shapes each
        /// time.
        /// </summary>
        public int NumberOfAvailableShapes
        {
            get
            {
                return GetEnabledShapes().Count;
            }
        }

        #endregion
        #region Constructors

        public ShapeManager()
        {
            shapeDataList = new List<ShapeData>();
            ReturnToPopupAfterTutorial = false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Linear search returning the first entry whose Type matches, or null when the type is not
        /// listed; after a successful LoadFromXml there is at most one match, since duplicates
        /// throw there.
        /// </summary>
        public ShapeData GetShapeData(SkinId type)
        {
            foreach (ShapeData data in shapeDataList)
            {
                if (data.Type == type)
                    return data;
            }

            return null;
        }

        public IList<ShapeData> GetEnabledShapes()
        {
            return GetEnabledOnlyList(shapeDataList);
        }

        /// <summary>
        /// Keeps the input order and adds each entry whose Enabled flag is set; an empty or
        /// all-disabled input gives an empty list, never null.
        /// </summary>
        private IList<ShapeData> GetEnabledOnlyList(IList<ShapeData> dataList)
        {
            IList<ShapeData> enabledShapes = new List<ShapeData>();
            foreach (ShapeData shape in dataList)
            {
                if (shape.Enabled == true)
                {
                    enabledShapes.Add(shape);
                }
            }
            return enabledShapes;
        }

        /// <summary>
        /// Returns null when the list is null, or, through GetRandomShapeDataFromList, when the
        /// chosen list is empty, such as when every shape is disabled.
        /// </summary>
        public ShapeData GetRandomShapeData(bool enabledShapesOnly)
        {
            if (shapeDataList != null)
            {
                if (enabledShapesOnly)
                {
                    IList<ShapeData> dataList = GetEnabledOnlyList(shapeDataList);
                    return GetRandomShapeDataFromList(dataList);
                }
                else
                {
                    return GetRandomShapeDataFromList(shapeDataList);
                }
            }
            return null;
        }

        /// <summary>
        /// Picks a random enabled shape outside the account's OwnedShapeSet and the player's
        /// CurrentFreeHero; when those already reach the number of listed shapes, or all shapes are
        /// unlocked, it falls back to any enabled shape.
        /// </summary>
        public ShapeData GetRandomUnowned()
        {
            string[] unownedArray = new string[Program.RootScene.AccountData.OwnedShapeSet.Count];
            Program.RootScene.AccountData.OwnedShapeSet.CopyTo(unownedArray);
            List<SkinId> unownedSkinIds = new List<SkinId>();
            foreach (string shapeNumString in unownedArray)
            {
                // Each stored string must be a SkinId name; Enum.Parse throws ArgumentException on
                // any other text.
                unownedSkinIds.Add((SkinId)System.Enum.Parse(typeof(SkinId), shapeNumString));
            }
            // The free hero is treated like an owned shape and added only if not already present,
            // so it is not counted twice.
            if (!unownedSkinIds.Contains(Program.RootScene.Player.CurrentFreeHero))
            {
                unownedSkinIds.Add(Program.RootScene.Player.CurrentFreeHero);
            }

            // Example: 8 listed shapes with 3 owned plus the free hero gives 4 ids, 4 < 8, so a
            // shape outside those 4 is drawn; with 8 ids it draws from all enabled shapes instead.
            // The exclude call still returns null when every remaining shape is disabled.
            if (unownedSkinIds.Count < ShapeDataList.Count && !Program.RootScene.AccountData.UnlockedAllShapes)
            {
                return GetRandomShapeDataAndExclude(unownedSkinIds, true);
            }
            else
            {
                return GetRandomShapeData(true);
            }
        }

        /// <summary>
        /// Filters to enabled shapes when asked, then keeps each entry whose Type is not in
        /// excludeList; returns null when either list is null or nothing remains.
        /// </summary>
        public ShapeData GetRandomShapeDataAndExclude(List<SkinId> excludeList, bool enabledShapesOnly)
        {
            if (shapeDataList != null && excludeList != null)
            {
                // This empty list is replaced in both branches below.
                IList<ShapeData> dataList = new List<ShapeData>();
                if (enabledShapesOnly)
                {
                    dataList = GetEnabledOnlyList(shapeDataList);
                }
                else
                {
                    dataList = shapeDataList;
                }

                IList<ShapeData> includeList = new List<ShapeData>();
                foreach (ShapeData data in dataList)
                {
                    if (excludeList.Contains(data.Type) == false)
                        includeList.Add(data);
                }
                if (includeList.Count > 0)
                {
                    return GetRandomShapeDataFromList(includeList);
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the queue into a list in dequeue order and reuses the SkinId overload; a null
        /// queue gives null.
        /// </summary>
        public ShapeData GetRandomShapeDataAndExclude(Queue<SkinId> excludeQueue, bool enabledShapesOnly)
        {
            if (excludeQueue != null)
            {
                List<SkinId> excludeList = new List<SkinId>(excludeQueue);
                return GetRandomShapeDataAndExclude(excludeList, enabledShapesOnly);
            }
            return null;
        }

        /// <summary>
        /// Works like the SkinId overload but compares by ShapeData.Type, so an exclude entry
        /// removes any listed shape of the same type, not only the same object.
        /// </summary>
        public ShapeData GetRandomShapeDataAndExclude(List<ShapeData> excludeList, bool enabledShapesOnly)
        {
            if (shapeDataList != null && excludeList != null)
            {
                IList<ShapeData> dataList = new List<ShapeData>();
                if (enabledShapesOnly)
                {
                    dataList = GetEnabledOnlyList(shapeDataList);
                }
                else
                {
                    dataList = shapeDataList;
                }

                IList<ShapeData> includeList = new List<ShapeData>();
                // Reset for each candidate and set once a matching type is found among the exclude
                // entries.
                bool found = false;
                foreach (ShapeData data in dataList)
                {
                    found = false;
                    foreach (ShapeData excludeData in excludeList)
                    {
                        if (excludeData.Type == data.Type)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == false)
                        includeList.Add(data);
                }
                if (includeList.Count > 0)
                {
                    return GetRandomShapeDataFromList(includeList);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets randomly defined shape data from the given list.
        /// </summary>
        public ShapeData GetRandomShapeDataFromList(IList<ShapeData> dataList)
        {
            // Null and empty lists both give null rather than an exception.
            if (dataList != null && dataList.Count > 0)
            {
                // The index comes from RandomHelper with the list count as its bound, and the
                // entry at that index is returned.
                int listIndex = RandomHelper.RandomInt(dataList.Count);
                return dataList[listIndex];
            }
            return null;
        }

        /// <summary>
        /// Returns Viking, Gladiator and Gold in that order; a type missing from the loaded list
        /// leaves a null at its position, so the result always has three entries.
        /// </summary>
        public List<ShapeData> GetTutorialStartingShapes()
        {
            List<ShapeData> shapeList = new List<ShapeData>();
            shapeList.Add(GetShapeData(SkinId.Viking));

            shapeList.Add(GetShapeData(SkinId.Gladiator));
            shapeList.Add(GetShapeData(SkinId.Gold));
            return shapeList;
        }

        /// <summary>
        /// The type argument is not used; every shape costs 675, wrapped in a SecureLong.
        /// </summary>
        public SecureLong GetShapeCost(SkinId type)
        {
            // Normal value for all shapes.
            return new SecureLong(675);
        }

        /// <summary>
        /// Fixed price for the pack of all shapes, regardless of how many shapes are listed.
        /// </summary>
        public SecureLong GetAllShapesPackCost()
        {
            return new SecureLong(1975);
        }

        /// <summary>
        /// Instantiates a shape by the given enum.
        /// Explicit call of the constructor.
        /// </summary>
        public BasePlayerSkin GetSkinFromSkinId(SkinId id)
        {
            // ToClassType returns null for an unknown identifier, and Activator.CreateInstance
            // then throws ArgumentNullException; the resolved class also needs a public
            // parameterless constructor.
            return (BasePlayerSkin)Activator.CreateInstance(ToClassType(id.ToString()));
        }

        /// <summary>
        /// Returns the tutorial file associated with the given shape.
        /// </summary>
        /// <returns>The tutorial file.</returns>
        /// <param name="type">Type.</param>
        public string GetTutorialFilename(SkinId type)
        {
            // Gives an empty string when the type is not in the list, the same result as a shape
            // whose stored file name is empty.
            string returnString = "";
            ShapeData data = GetShapeData(type);
            if (data != null)
            {
                returnString = data.LevelFilename;
            }
            return returnString;
        }

        /// <summary>
        /// Returns the tutorial as MetaLevel associated with the given shape.
        /// </summary>
        /// <param name="type">Type of shape.</param>
        public Soulcraft.Level.MetaLevel GetTutorialMetaLevel(SkinId type)
        {
            // Only FileName depends on the shape; every other field is the same fixed value for
            // each tutorial level.
            return new Soulcraft.Level.MetaLevel()
            {
                Name = "gamemode_run",
                FileName = GetTutorialFilename(type),
                IconName = "Location01",
                ModeIconName = "Gamemode02",
                LevelType = Soulcraft.Level.LevelType.Tutorial,
                LevelId = 0,
            };
        }

        /// <summary>
        /// Starts the assigned shape tutorial and then sets the current hero to 
        /// the tutorial hero after.
        /// </summary>
        /// <param name="shapeData"></param>
        public void StartShapeTutorial(ShapeData shapeData)
        {
            // Set first, whichever of the shape and popup branches below run.
            shapeData.PlayedAlready = true;

            AccountData accountData = Program.RootScene.AccountData;

            // Set the player's shape to the current hero so the player is the correct hero class.
            if (accountData.GetTutorialState(DynamicTutorialId.Initial) < 2)
            {
                // Only while the initial tutorial state is below 2 is the player switched to the
                // tried shape; past that point the try-out starts without changing ShapeId here.
                Program.RootScene.Player.ShapeId = shapeData.Type;
                Program.RootScene.Player.UpdateShape();
            }

            Soulcraft.Level.MetaLevel metaLevel = GetTutorialMetaLevel(shapeData.Type);
            // The open popup is stored before ClosePopupScene so that OpenPopupAfterTutorial can
            // reopen the same scene.
            if (Program.RootScene.IsAnyPopupOpen())
            {
                ReturnToPopupAfterTutorial = true;
                popupBeforeTutorial = Program.RootScene.GetActivePopup();
                Program.RootScene.ClosePopupScene();
            }
            else
            {
                ReturnToPopupAfterTutorial = false;
            }
            // Started last, once the player's shape and the popup state are settled.
            Program.RootScene.StartTutorialLevel(metaLevel, shapeData.Type);
        }

        /// <summary>
        /// Once the heroes page is back after a try-out that closed a popup, opens that popup again;
        /// while the first hero is chosen, the first hero's confirmation.
        /// </summary>
        public void OpenPopupAfterTutorial()
        {
            // Without a pending return this does nothing.
            if (ReturnToPopupAfterTutorial)
            {
                // Cleared before reopening, so a second call returns early.
                ReturnToPopupAfterTutorial = false;
                RootScene rootScene = Program.RootScene;
                // While the initial tutorial state is below 1, the remembered popup is replaced by
                // the hero confirmation for the player's current shape, and the tutorial hint is
                // closed.
                if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) < 1)
                {
                    TutorialHeroConfirmationPopup confirmation = rootScene.GetUIInstance<TutorialHeroConfirmationPopup>();
                    confirmation.ConfirmNewlyAcquiredHero = false;
                    confirmation.Shape = GetShapeData(rootScene.Player.ShapeId);
                    popupBeforeTutorial = confirmation;
                    rootScene.TutorialHint.Close();
                }

                // Reopens the popup captured in StartShapeTutorial, unless the confirmation above
                // replaced it.
                rootScene.OpenPopupScene(popupBeforeTutorial);
            }
        }

        /// <summary>
        /// Converts the identifier to an instance of its original class.
        /// </summary>
        public System.Type ToClassType(string identifier)
        {
            #region Classes
            // Skins
            switch (identifier)
            {
                // Identifiers must match exactly, case included; skill identifiers are built in
                // ShapeData as the SkinId name plus WeaponSkill, MagicSkill, ArmorSkill or
                // MovementSkill.
                case "Gladiator":
                    return typeof(GladiatorSkin);
                case "GladiatorWeaponSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gladiator.GladiatorWeaponSkill);
                case "GladiatorMovementSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gladiator.GladiatorMovementSkill);
                case "GladiatorArmorSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gladiator.GladiatorArmorSkill);
                case "GladiatorMagicSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gladiator.GladiatorMagicSkill);

                case "Crystal":
                    return typeof(CrystalPlayerSkin);
                case "CrystalWeaponSkill":
                    return typeof(Soulcraft.Skills.Shapes.Crystal.CrystalWeaponSkill);
                case "CrystalMovementSkill":
                    return typeof(Soulcraft.Skills.Shapes.Crystal.CrystalMovementSkill);
                case "CrystalArmorSkill":
                    return typeof(Soulcraft.Skills.Shapes.Crystal.CrystalArmorSkill);
                case "CrystalMagicSkill":
                    return typeof(Soulcraft.Skills.Shapes.Crystal.CrystalMagicSkill);

                // The Gold skill identifiers resolve to classes in the Veteran namespace, while
                // the Veteran ones further down resolve to the Gold namespace.
                case "Gold":
                    return typeof(GoldPlayerSkin);
                case "GoldWeaponSkill":
                    return typeof(Soulcraft.Skills.Shapes.Veteran.GoldWeaponSkill);
                case "GoldMovementSkill":
                    return typeof(Soulcraft.Skills.Shapes.Veteran.GoldMovementSkill);
                case "GoldArmorSkill":
                    return typeof(Soulcraft.Skills.Shapes.Veteran.GoldArmorSkill);
                case "GoldMagicSkill":
                    return typeof(Soulcraft.Skills.Shapes.Veteran.GoldMagicSkill);

                case "Basic":
                    return typeof(BasicPlayerSkin);
                case "BasicWeaponSkill":
                    return typeof(BasicWeaponSkill);
                case "BasicMovementSkill":
                    return typeof(BasicMovementSkill);
                case "BasicArmorSkill":
                    return typeof(BasicArmorSkill);
                case "BasicMagicSkill":
                    return typeof(BasicMagicSkill);

                case "Viking":
                    return typeof(VikingPlayerSkin);
                case "VikingWeaponSkill":
                    return typeof(VikingWeaponSkill);
                case "VikingMovementSkill":
                    return typeof(VikingMovementSkill);
                case "VikingArmorSkill":
                    return typeof(VikingArmorSkill);
                case "VikingMagicSkill":
                    return typeof(VikingMagicSkill);

                case "Veteran":
                    return typeof(VeteranSkin);
                case "VeteranWeaponSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gold.VeteranWeaponSkill);
                case "VeteranMovementSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gold.VeteranMovementSkill);
                case "VeteranArmorSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gold.VeteranArmorSkill);
                case "VeteranMagicSkill":
                    return typeof(Soulcraft.Skills.Shapes.Gold.VeteranMagicSkill);

                case "Thief":
                    return typeof(ThiefPlayerSkin);
                case "ThiefWeaponSkill":
                    return typeof(ThiefWeaponSkill);
                case "ThiefMovementSkill":
                    return typeof(ThiefMovementSkill);
                case "ThiefArmorSkill":
                    return typeof(ThiefArmorSkill);
                case "ThiefMagicSkill":
                    return typeof(ThiefMagicSkill);

                case "SwiftWing":
                    return typeof(SwiftWingPlayerSkin);
                case "SwiftWingWeaponSkill":
                    return typeof(Soulcraft.Skills.Shapes.SwiftWing.SwiftWingWeaponSkill);
                case "SwiftWingMovementSkill":
                    return typeof(Soulcraft.Skills.Shapes.SwiftWing.SwiftWingMovementSkill);
                case "SwiftWingArmorSkill":
                    return typeof(Soulcraft.Skills.Shapes.SwiftWing.SwiftWingArmorSkill);
                case "SwiftWingMagicSkill":
                    return typeof(Soulcraft.Skills.Shapes.SwiftWing.SwiftWingMagicSkill);
                // An unknown identifier, such as a SkinId with no case here, logs a warning and
                // returns null instead of throwing.
                default:
                    {
                        Log.Warning("ShapeManager.ToClassType: Cannot find any type for identifier (" + identifier + ").");
                        return null;
                    }
            }
            #endregion
        }

        /// <summary>
        /// Builds a new root node, writes this manager under it, calls LoadSaveFinished, and only
        /// then saves the node to the given path.
        /// </summary>
        public void Save(string filename)
        {
            XmlNode node = new XmlNode(ShapeManagerFileKeyword, true);
            XmlInfo info = new XmlInfo(node, 15, LoadSaveMode.StaticMode);

            SaveToXml(node, info);
            info.LoadSaveFinished();

            node.Save(filename);
        }

        /// <summary>
        /// Reads through the content system under the ShapeManager name when fromContent is true,
        /// otherwise from Content/Skills/Shapes/ShapeManager.xml under the base directory.
        /// </summary>
        public void Load(bool fromContent)
        {
            if (isLoaded)
                return;

            XmlNode fileNode = null;
            if (fromContent)
            {
                Delta.ContentSystem.Xml.XmlContent content = new Delta.ContentSystem.Xml.XmlContent(ShapeManagerKeyword);
                fileNode = content.XmlData;
            }
            else
            {
                string path = DirectoryHelper.GetBaseDirectory() + "/Content/Skills/Shapes/" + DefaultFilePath;
                fileNode = XmlNode.LoadFile(path);
            }

            //Loading the shapes ...
            if (fileNode != null)
            {
                // The list comes from a ShapeManager child of the file node; if the file or that
                // child is missing, the current list stays as it was.
                XmlInfo info = new XmlInfo(fileNode);
                XmlNode root = fileNode.GetChild(ShapeManagerKeyword, false);
                if (root != null)
                {
                    LoadFromXml(root, info);
                }
            }
        }


        /// <summary>
        /// Does nothing; the manager keeps no identifier, and GetIdentifier always returns -1.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
            //Nothing.
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Writes a ShapeManager node and stores the whole shape list under a ShapeDataList child.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = info.SaveToXml(parentNode, ShapeManagerKeyword, this);

            info.ListToXml(node, ShapeManagerListKeyword, shapeDataList);

            return node;
        }

        /// <summary>
        /// The loaded list replaces the old one before validation, so when a duplicate throws, the
        /// manager already holds the list containing it.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            shapeDataList = info.ListFromXml<ShapeData>(node, ShapeManagerListKeyword);

            // Validation: ShapeIdentifiers have to be unique
            List<SkinId> curList = new List<SkinId>();
            // Example: Viking, Thief, Viking throws on the third entry with the message naming
            // Viking.
            foreach (ShapeData data in shapeDataList)
            {
                if (!curList.Contains(data.Type))
                {
                    curList.Add(data.Type);
                }
                else
                {
                    throw new NotSupportedException("Duplicate ShapeIdentifier: " + data.Type.ToString() + ". Please fix ShapeManager.xml!");
                }
            }
        }

        /// <summary>
        /// Helper routines that build their own ShapeManager instances rather than using Instance.
        /// </summary>
        public class Test
        {
            /// <summary>
            /// Writes one entry per SkinId except Bro, Santa and Thief; each is on sale when a
            /// random float exceeds 0.5 and enabled when another exceeds 0.25.
            /// </summary>
            public static void CreateRandomShapeFile()
            {
                ProgressManager.Instance.Load(true);
                ShapeManager manager = new ShapeManager();
                foreach (SkinId shapeId in System.Enum.GetValues(typeof(SkinId)))
                {
                    switch (shapeId)
                    {
                        case SkinId.Bro:
                        case SkinId.Santa:
                            break;
                        default:
                            if (shapeId != SkinId.Thief)
                            {
                                bool onSale = RandomHelper.RandomFloat() > 0.5f;
                                bool enabled = RandomHelper.RandomFloat() > 0.25f;
                                ShapeData data = new ShapeData(shapeId, onSale, enabled);
                                manager.shapeDataList.Add(data);
                            }
                            break;
                    }
                }
                // The path is relative, unlike the base-directory path that Load builds.
                manager.Save(@"Content\Skills\Shapes\" + ShapeManager.DefaultFilePath);
            }

            public static void LoadShapeManagerFile()
            {
                ProgressManager.Instance.Load(true);
                ShapeManager manager = new ShapeManager();
                // Loads from the file system, not the content system, then logs each type with a
                // 1-based index.
                manager.Load(false);
                int index = 0;
                foreach (ShapeData shapeData in manager.shapeDataList)
                {
                    Log.Info(++index + ": " + shapeData.Type);
                }
            }
        }
        #endregion
    }
}
