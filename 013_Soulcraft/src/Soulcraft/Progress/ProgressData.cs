/*
 * Describes one unlockable progress entry, such as an enemy, skill, menu or location, reads and
 * writes it as XML attributes, and orders entries for display. Each ProgressData holds the level
 * at which it unlocks, plus icon and localization keys, and Unlocked compares a player level
 * against that level. SaveToXml writes every property as an attribute under a ProgressData tag,
 * and LoadFromXml reads them back. LoadFromXml reads the subtitle, type and show flag only when
 * the XmlInfo version check for each one passes, so files that fail a check keep the constructor
 * defaults. ProgressDataComparer sorts entries mainly by required level, then by type, then by
 * identifier.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Progress
{
  public class ProgressData : IXmlSavable
  {
    /// <summary>
    /// Saved as the member's name through Type.ToString(), and the comparer orders types by their
    /// underlying values, so the declaration order here affects sorting.
    /// </summary>
    public enum DataType
    {
      None,
      Enemy,
      EquipType,
      GameType,
      Skill,
      Buff,
      Menu,
      Location,
      Boss,
    }

    public string Identifier { get; set; }
    public int RequiredLevel { get; set; }
    public string IconName { get; set; }
    public string TitleI18nIdentifier { get; set; }
    public string SubTitleI18nIdentifier { get; set; }
    public string DescriptionI18nIdentifier { get; set; }
    public bool IsPremium { get; set; }
    public DataType Type { get; set; }
    public bool Show { get; set; }

    /// <summary>
    /// The class this entry stands for, for example the enemy type that an Enemy entry unlocks.
    /// </summary>
    public Type ClassType
    {
      // Resolved anew on every read through the ProgressManager singleton, from the current
      // Identifier.
      get { return ProgressManager.Instance.ToClassType(Identifier); }
    }

    /// <summary>
    /// Set by the XML save system through SetIdentifier, and -1 until then.
    /// </summary>
    private int xmlIdentifier;

    public const string ProgressDataFileKeyword = "ProgressDataFile";
    public const string ProgressDataKeyword = "ProgressData";
    private const string IdentifierProperty = "Identifier";
    private const string RequiredLevelProperty = "RequiredLevel";
    private const string IconNameProperty = "IconName";
    private const string TitleI18nIdentifierProperty = "TitleI18nIdentifier";
    private const string SubTitleI18nIdentifierProperty = "SubTitleI18nIdentifier";
    private const string DescriptionI18nIdentifierProperty = "DescriptionI18nIdentifier";
    private const string IsPremiumProperty = "IsPremium";
    private const string DataTypeProperty = "Type";
    private const string ShowInProgressProperty = "Show";

    public ProgressData()
    {
      xmlIdentifier = -1;

      Identifier = "";
      RequiredLevel = 0;
      IconName = "";
      TitleI18nIdentifier = "";
      SubTitleI18nIdentifier = "";
      DescriptionI18nIdentifier = "";
      IsPremium = false;
      Type = DataType.None;
      Show = true;
    }

    /// <summary>
    /// True when level is at or above RequiredLevel. With RequiredLevel 5, level 5 unlocks and
    /// level 4 does not, and the default of 0 unlocks for any level from 0 up.
    /// </summary>
    public bool Unlocked(int level)
    {
      if (level >= RequiredLevel)
      {
        return true;
      }

      return false;
    }

    public void SetIdentifier(int identifier)
    {
      xmlIdentifier = identifier;
    }

    /// <summary>
    /// Answers 1 when asked whether an identifier is needed, and otherwise returns the stored
    /// xmlIdentifier.
    /// </summary>
    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
      if (tellIfIdentifierNeeded)
      {
        return 1;
      }

      return xmlIdentifier;
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode tagNode = info.SaveToXml(parentNode, ProgressDataKeyword, this);

      tagNode.AddAttribute(IdentifierProperty, Identifier);
      // Written with the invariant number format, which is the same format the int.Parse in
      // LoadFromXml uses, so the value reads back the same under any device culture.
      tagNode.AddAttribute(RequiredLevelProperty, RequiredLevel.ToString(CultureInfo.InvariantCulture.NumberFormat));
      tagNode.AddAttribute(IconNameProperty, IconName);
      tagNode.AddAttribute(TitleI18nIdentifierProperty, TitleI18nIdentifier);
      tagNode.AddAttribute(SubTitleI18nIdentifierProperty, SubTitleI18nIdentifier);
      tagNode.AddAttribute(DescriptionI18nIdentifierProperty, DescriptionI18nIdentifier);
      // bool.ToString gives "True" or "False", and bool.Parse accepts both on load.
      tagNode.AddAttribute(IsPremiumProperty, IsPremium.ToString());
      tagNode.AddAttribute(DataTypeProperty, Type.ToString());
      tagNode.AddAttribute(ShowInProgressProperty, Show.ToString());

      return tagNode;
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
      Identifier = node.GetAttribute(IdentifierProperty, false);
      RequiredLevel = int.Parse(node.GetAttribute(RequiredLevelProperty, false), CultureInfo.InvariantCulture.NumberFormat);
      IconName = node.GetAttribute(IconNameProperty, false);
      TitleI18nIdentifier = node.GetAttribute(TitleI18nIdentifierProperty, false);
      DescriptionI18nIdentifier = node.GetAttribute(DescriptionI18nIdentifierProperty, false);
      IsPremium = bool.Parse(node.GetAttribute(IsPremiumProperty, false));

      // SubTitle is always saved but read only when this version check passes, and otherwise it
      // stays the empty string set by the constructor.
      if (info.CheckVersion(63))
      {
        SubTitleI18nIdentifier = node.GetAttribute(SubTitleI18nIdentifierProperty, false);
      }

      // In the same way, Type stays None and Show stays true when their checks fail.
      if (info.CheckVersion(64))
      {
        Type = EnumHelper.ToEnum<DataType>(node.GetAttribute(DataTypeProperty, false));
      }

      if (info.CheckVersion(70))
      {
        Show = bool.Parse(node.GetAttribute(ShowInProgressProperty, false));
      }
    }
  }

  internal class ProgressDataComparer : IComparer<ProgressData>
  {
    public int Compare(ProgressData x, ProgressData y)
    {
      if (x != null && y == null)
      {
        return 1;
      }

      if (x == null && y == null)
      {
        return 0;
      }

      if (x == null && y != null)
      {
        return -1;
      }

      // Nulls sort before any entry. When each CompareTo gives -1, 0 or 1, the level term (±10)
      // outweighs type and identifier together (at most ±6). For example, level 3 against level 5,
      // with type and identifier both greater, gives -10+5+1 = -4, so the lower level still comes
      // first.
      return x.RequiredLevel.CompareTo(y.RequiredLevel) * 10 +
             x.Type.CompareTo(y.Type) * 5 +
             x.Identifier.CompareTo(y.Identifier);
    }
  }
}
