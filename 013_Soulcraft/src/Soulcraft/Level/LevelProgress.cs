/*
 * Records progress as three integer ids for location, level and tier, each -1 when unset, and
 * saves or loads them as XML attributes. Both directions act only in instance mode and use
 * invariant culture, so numbers read back the same on any machine.
 */
using Delta.Utilities.Xml;
using System.Globalization;

namespace Soulcraft.Level
{
  public class LevelProgress : IXmlSavable
  {
    public const string LevelProgressFileKeyword = "LevelProgressFile";
    public const string LevelProgressKeyword = "LevelProgress";

    private const string LocationProperty = "Location";
    private const string LevelProperty = "Level";
    private const string TierProperty = "Tier";

    public int Location { get; set; }

    public int Level { get; set; }

    public int Tier { get; set; }

    /// <summary>
    /// A value of -1 in every field means no progress is recorded.
    /// </summary>
    public LevelProgress()
      : this(-1, -1, -1)
    {
    }

    public LevelProgress(int locationId, int levelId, int tierId)
    {
      this.Location = locationId;
      this.Level = levelId;
      this.Tier = tierId;
    }

    /// <summary>
    /// Progress has no identifier: SetIdentifier ignores its argument and GetIdentifier always
    /// returns -1.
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
      XmlNode node = info.SaveToXml<LevelProgress>(parentNode, LevelProgressKeyword, this);

      // In other modes the node is written without these attributes.
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        node.AddAttribute(LocationProperty, Location.ToString(CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(LevelProperty, Level.ToString(CultureInfo.InvariantCulture.NumberFormat));
        node.AddAttribute(TierProperty, Tier.ToString(CultureInfo.InvariantCulture.NumberFormat));
      }

      return node;
    }

    public void LoadFromXml(XmlNode node, XmlInfo info)
    {
      // In other modes the properties keep their current values; parsing uses invariant culture to
      // match SaveToXml.
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        this.Location = int.Parse(node.GetAttribute(LocationProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        this.Level = int.Parse(node.GetAttribute(LevelProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        this.Tier = int.Parse(node.GetAttribute(TierProperty, false), CultureInfo.InvariantCulture.NumberFormat);
      }
    }
  }
}
