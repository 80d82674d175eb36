/*
 * Shared base for shop boosters with a limited duration: it holds identity, price, duration and
 * the active flag, and saves or loads that state as XML. Subclasses supply progress through Update
 * and GetValue and the text shown to the player. They may also override Activate to reset their
 * counters, but only once the base accepts activation. State attributes are written and read only
 * in instance mode.
 */
namespace Soulcraft.Booster
{
  using System;
  using Delta.Utilities.Xml;
  using Soulcraft.Effects;
  using Delta.Utilities.Datatypes.AntiHack;
  using Soulcraft.Interfaces;
  using System.Globalization;
  using System.Xml.Serialization;

  public abstract class BaseBooster : IShopItem, IXmlSavable, IComparable
  {
    public const string BoosterKeyword = "Booster";

    private const string MaxDurationProperty = "MaxDuration";

    private const string DurationProperty = "Duration";

    private const string IsActiveProperty = "IsActive";

    public enum Type
    {
      Time,
      Win
    }

    public string WidgetFullTypeName
    {
      get
      {
        return "Soulcraft.UI.Widgets.ShopItemWidgets.BoosterWidget";
      }
    }

    public bool IsActive { get; protected set; }

    public string Name { get; protected set; }

    public string Description { get; protected set; }

    public virtual SecureLong MaxDuration { get; protected set; }

    public SecureLong Duration { get; private set; }

    public string MaterialName { get; protected set; }

    public string ShopMaterialName { get; protected set; }

    public SecureLong GoldPrice { get; private set; }

    public int Id { get; private set; }

    public BaseBooster(Type type, SecureLong duration, SecureLong goldPrice)
    {
      // The enum value doubles as Id, so Time gives 0 and Win gives 1.
      Id = (int)type;
      IsActive = false;
      // MaxDuration is virtual, so a subclass setter runs here, inside the base constructor,
      // before the subclass constructor body.
      MaxDuration = duration;
      Duration = duration;
      GoldPrice = goldPrice;
      Name = "";
      Description = "";
      MaterialName = "";
    }

    public virtual bool Activate()
    {
      // Activation is refused while already active, and the false result lets overrides skip
      // resetting their counters.
      if (IsActive == true)
      {
        return false;
      }
      IsActive = true;
      return IsActive;
    }

    protected virtual void Deactivate()
    {
      IsActive = false;
    }

    /// <summary>
    /// Identifier assignment is ignored, and GetIdentifier always reports -1.
    /// </summary>
    public void SetIdentifier(int identifier)
    {
    }

    public int GetIdentifier(bool tellIfIdentifierNeeded)
    {
      return -1;
    }

    public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode boosterNode = info.SaveToXml<BaseBooster>(parentNode, BoosterKeyword, this);
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        boosterNode.AddAttribute(IsActiveProperty, this.IsActive.ToString());
        // Durations are written as raw longs with invariant formatting, so long.Parse on the load
        // side reads them back regardless of locale.
        boosterNode.AddAttribute(DurationProperty, this.Duration.GetValue().ToString(CultureInfo.InvariantCulture.NumberFormat));
        boosterNode.AddAttribute(MaxDurationProperty, this.MaxDuration.GetValue().ToString(CultureInfo.InvariantCulture.NumberFormat));
      }
      return boosterNode;
    }

    public virtual void LoadFromXml(XmlNode node, XmlInfo info)
    {
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        this.IsActive = bool.Parse(node.GetAttribute(IsActiveProperty, false));
        this.Duration = long.Parse(node.GetAttribute(DurationProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        // MaxDuration is read only when info.CheckVersion(89) passes; otherwise the value set by
        // the constructor stays.
        if (info.CheckVersion(89))
        {
          this.MaxDuration = long.Parse(node.GetAttribute(MaxDurationProperty, false), CultureInfo.InvariantCulture.NumberFormat);
        }
      }
    }

    public override string ToString()
    {
      return "Booster: " + this.Name + " Duration: " + this.Duration.ToString() + " Value: " + this.GetValue().ToString();
    }

    public int CompareTo(object obj)
    {
      BaseBooster other = obj as BaseBooster;
      if (other != null)
      {
        // Names compare in reverse order, and the factor of ten lets a name difference outweigh
        // the duration term; equal names fall back to ascending Duration, e.g. durations 5 and 8
        // give -1.
        return other.Name.CompareTo(this.Name) * 10 + this.Duration.GetValue().CompareTo((long)other.Duration);
      }
      else
      {
        // Anything that is not a BaseBooster, including null, sorts as smaller than this instance.
        return 1;
      }

    }

    public abstract void Update();

    public abstract long GetValue();

    public abstract string GetMaxDisplayValue();

    public abstract string GetDisplayValue();

    public abstract BaseBooster Clone();
  }
}
