using System;
using System.Collections.Generic;

using Delta.ContentSystem.Xml;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Progress
{
  /// <summary>
  /// Holds the list of content that unlocks at a player level (enemies, slots, game types,
  /// skills, menus, locations, bosses) and answers which of it a level has unlocked.
  /// </summary>
  public class ProgressManager : IXmlSavable
  {
    #region Constants

    /// <summary>
    /// Default path of the own XML file, under Content in the base directory.
    /// </summary>
    public static readonly string DefaultFilePath = @"ProgressManager.xml";

    /// <summary>
    /// Version written into saved files; ProgressData reads its later attributes up to 70.
    /// </summary>
    public const int XmlVersion = 70;

    private const string ProgressManagerFileKeyword = @"ProgressManagerFile";
    private const string ProgressManagerKeyword = @"ProgressManager";
    private const string ProgressDataListKeyword = @"ProgressDataList";

    #endregion

    #region Fields

    private static ProgressManager instance;

    private bool isLoaded;
    private List<ProgressData> progressDataList;

    #endregion

    #region Properties

    public static ProgressManager Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new ProgressManager();
        }

        return instance;
      }
    }

    /// <summary>
    /// Number of entries; GetProgressData(int) takes 0 to Count - 1.
    /// </summary>
    public int Count
    {
      get { return progressDataList.Count; }
    }

    #endregion

    #region Constructors

    public ProgressManager()
    {
      progressDataList = new List<ProgressData>();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns the entry at the index, or null outside the list.
    /// </summary>
    public ProgressData GetProgressData(int index)
    {
      if (index < 0 || index >= progressDataList.Count)
      {
        return null;
      }

      return progressDataList[index];
    }

    /// <summary>
    /// Returns the first entry with this identifier, or null.
    /// </summary>
    public ProgressData GetProgressData(string identifier)
    {
      foreach (ProgressData data in progressDataList)
      {
        if (data.Identifier == identifier)
        {
          return data;
        }
      }

      return null;
    }

    /// <summary>
    /// True if the level reaches the entry's required level. Content without an entry is not
    /// restricted by level, as a skill without an entry needs level 0.
    /// </summary>
    public bool Unlocked(string identifier, int level)
    {
      ProgressData data = GetProgressData(identifier);
      return data == null || data.Unlocked(level);
    }

    /// <summary>
    /// Entries that a player unlocks when going from fromLevel to toLevel: the required level is
    /// above fromLevel and at most toLevel.
    /// </summary>
    public List<ProgressData> GetUnlockedProgress(int fromLevel, int toLevel)
    {
      List<ProgressData> result = new List<ProgressData>();
      foreach (ProgressData data in progressDataList)
      {
        if (data.RequiredLevel > fromLevel && data.RequiredLevel <= toLevel)
        {
          result.Add(data);
        }
      }

      return result;
    }

    /// <summary>
    /// The class an identifier stands for: the game type with that name, written with or
    /// without its spaces, or that name followed by "Skill". Null if there is none.
    /// </summary>
    public Type ToClassType(string identifier)
    {
      if (string.IsNullOrEmpty(identifier))
      {
        return null;
      }

      foreach (Type type in typeof(ProgressManager).Assembly.GetTypes())
      {
        if (type.IsAbstract || type.Namespace == null || !type.Namespace.StartsWith("Soulcraft"))
        {
          continue;
        }

        if (StandsFor(identifier, type))
        {
          return type;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the first entry that stands for the class (see ToClassType), or null.
    /// </summary>
    public ProgressData GetProgressData(Type type)
    {
      foreach (ProgressData data in progressDataList)
      {
        if (!string.IsNullOrEmpty(data.Identifier) && StandsFor(data.Identifier, type))
        {
          return data;
        }
      }

      return null;
    }

    private static bool StandsFor(string identifier, Type type)
    {
      string name = identifier.Replace(" ", "");
      return string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase) ||
        string.Equals(type.Name, name + "Skill", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The identifier of the skill entry that stands for the skill class, or the class name
    /// itself when no entry does.
    /// </summary>
    public string GetIdentifierFromSkill(string skillTypeName)
    {
      foreach (ProgressData data in progressDataList)
      {
        if (data.Type != ProgressData.DataType.Skill)
        {
          continue;
        }

        Type type = ToClassType(data.Identifier);
        if (type != null && type.Name == skillTypeName)
        {
          return data.Identifier;
        }
      }

      return skillTypeName;
    }

    public void Save(string filename)
    {
      XmlNode node = new XmlNode(ProgressManagerFileKeyword, true);
      XmlInfo info = new XmlInfo(node, XmlVersion, LoadSaveMode.StaticMode);

      SaveToXml(node, info);
      info.LoadSaveFinished();

      node.Save(filename);
    }

    /// <summary>
    /// Loads the list once, through the content system or from Content/ProgressManager.xml under
    /// the base directory. Later calls keep the loaded list.
    /// </summary>
    public void Load(bool fromContent)
    {
      if (isLoaded)
      {
        return;
      }

      XmlNode fileNode = null;
      if (fromContent)
      {
        XmlContent content = new XmlContent(ProgressManagerKeyword);
        fileNode = content.XmlData;
      }
      else
      {
        string path = DirectoryHelper.GetBaseDirectory() + "/Content/" + DefaultFilePath;
        fileNode = XmlNode.LoadFile(path);
      }

      if (fileNode != null)
      {
        XmlInfo info = new XmlInfo(fileNode);
        XmlNode root = fileNode.GetChild(ProgressManagerKeyword, false);
        if (root != null)
        {
          LoadFromXml(root, info);
          info.LoadSaveFinished();
          isLoaded = true;
        }
      }
    }

    #endregion

    #region IXmlSavable Members

    public void SetIdentifier(int identifier)
    {
    }

    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
      return -1;
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode node = info.SaveToXml(parentNode, ProgressManagerKeyword, this);

      info.ListToXml(node, ProgressDataListKeyword, progressDataList);

      return node;
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
      progressDataList = new List<ProgressData>(info.ListFromXml<ProgressData>(node, ProgressDataListKeyword));
    }

    #endregion
  }
}
