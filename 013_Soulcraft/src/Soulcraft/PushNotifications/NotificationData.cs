/*
 * Keeps the text and the reference time for the next push notification in NotificationData.xml
 * under the base data directory. Save wraps the data in a NotificationDataFile root and writes the
 * start time, in invariant date format, and the text as attributes. Load finds the
 * NotificationData child and reads both back with the same format, so the file round-trips under
 * any device culture. NotificationThread uses this file to decide when to notify and to reset the
 * clock.
 */
using System;

using Delta.Utilities.Xml;
using Delta.Utilities.Helpers;
using System.Globalization;
using System.IO;

namespace Soulcraft.PushNotifications
{
  public class NotificationData : IXmlSavable
  {
    public string NotificationLocalized { get; set; }
    public DateTime GameStartTime { get; set; }
    public const string NotificationDataFileKeyword = "NotificationDataFile";
    public const string NotificationDataKeyword = "NotificationData";
    public const string NotificationLocalizedProperty = "NotificationLocalized";
    public const string GameStartTimeProperty = "GameStartTime";

    public const string DefaultFilePath = "NotificationData.xml";

    public NotificationData()
    {
      NotificationLocalized = "";
      // A fresh instance starts its clock now, so a Load that finds no usable data leaves a time
      // that reads as zero minutes elapsed.
      GameStartTime = DateTime.Now;
    }

    public virtual bool Load()
    {
      string defaultPath = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), DefaultFilePath);

      if (FileHelper.Exists(defaultPath))
      {
        XmlNode xmlNode = XmlNode.LoadFile(defaultPath);

        if (xmlNode != null)
        {
          XmlInfo xmlInfo = new XmlInfo(xmlNode);
          XmlNode startNode = xmlNode.GetChild(NotificationDataKeyword, false);

          if (startNode != null)
          {
            LoadFromXml(startNode, xmlInfo);
            xmlInfo.LoadSaveFinished();
          }
        }

        // Returns true whenever the file exists, even if it held no NotificationData node and the
        // defaults were kept.
        return true;
      }

      return false;
    }

    public void Save()
    {
      string path = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), DefaultFilePath);

      Save(path);
    }

    public void Save(string filename)
    {
      XmlNode defaultParentNode = new XmlNode(NotificationDataFileKeyword, true);
      XmlInfo xmlInfo = new XmlInfo(defaultParentNode, 162, LoadSaveMode.InstanceMode);

      SaveToXml(defaultParentNode, xmlInfo);
      xmlInfo.LoadSaveFinished();

      defaultParentNode.Save(filename, true, false);
    }

    /// <summary>
    /// No identifier is tracked, and GetIdentifier always reports -1.
    /// </summary>
    public void SetIdentifier(int identifier)
    {
    }

    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
      return -1;
    }

    public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode tagNode = info.SaveToXml(parentNode, NotificationDataKeyword, this);

      tagNode.AddAttribute(GameStartTimeProperty, GameStartTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
      tagNode.AddAttribute(NotificationLocalizedProperty, NotificationLocalized);

      return tagNode;
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
      GameStartTime = DateTime.Parse(node.GetAttribute(GameStartTimeProperty, false), CultureInfo.InvariantCulture.DateTimeFormat);
      NotificationLocalized = node.GetAttribute(NotificationLocalizedProperty, false);
    }
  }
}
