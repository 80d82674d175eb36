/*
 * Booster counted in levels rather than time: after activation each Update call adds one to the
 * count. The booster deactivates once the count reaches Duration. The count is saved and restored
 * alongside the base state.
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

  public class WinBooster : BaseBooster
  {
    private const string CurrentLevelCountProperty = "CurrentLevelCount";

    private SecureLong currentLevelCount;

    public override SecureLong MaxDuration
    {
      get
      {
        return base.MaxDuration;
      }
      protected set
      {
        base.MaxDuration = value;
        // Maps 30, 10 and 1 to specific shop materials; every other value, including the zero from
        // the parameterless constructor, falls back to the same material as 1.
        if ((long)MaxDuration == 30)
        {
          ShopMaterialName = "BoosterWin60";
        }
        else if ((long)MaxDuration == 10 )
        {
          ShopMaterialName = "BoosterWin20";
        }
        else if ((long)MaxDuration == 1)
        {
          ShopMaterialName = "BoosterWin1";
        }
        else
        {
          ShopMaterialName = "BoosterWin1";
        }
      }
    }

    public WinBooster()
      : this(0, 0)
    {
    }

    public WinBooster(SecureLong duration, SecureLong goldPrice)
      : base(Type.Win, duration, goldPrice)
    {
      this.MaterialName = "BoosterMiniWin";
      Name = "popuphead_booster_wins";
      Description = "booster_win_desc";
      currentLevelCount = 0;
    }

    public override bool Activate()
    {
      if (base.Activate() == true)
      {
        // Only a fresh activation resets the count; a refused one leaves an ongoing count
        // untouched.
        currentLevelCount = 0;
        return true;
      }
      return false;
    }

    public override void Update()
    {
      if (IsActive == false)
      {
        return;
      }
      // Each call counts exactly one, so the count equals the number of Update calls made while
      // active.
      currentLevelCount = currentLevelCount + 1;
      if (currentLevelCount >= Duration)
      {
        this.Deactivate();
      }
    }

    public override long GetValue()
    {
      return currentLevelCount;
    }

    public override string GetMaxDisplayValue()
    {
      return this.MaxDuration.ToString();
    }

    public override string GetDisplayValue()
    {
      // Shows remaining levels, e.g. Duration 10 after 3 updates shows 7.
      return (this.Duration - this.currentLevelCount).ToString();
    }

    public override BaseBooster Clone()
    {
      // The copy takes Duration and price only, so it starts inactive with a zero count.
      return new WinBooster(this.Duration, this.GoldPrice);
    }

    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode boosterNode = base.SaveToXml(parentNode, info);
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        boosterNode.AddAttribute(CurrentLevelCountProperty, this.currentLevelCount.GetValue().ToString(CultureInfo.InvariantCulture.NumberFormat));
      }
      return boosterNode;
    }

    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
      base.LoadFromXml(node, info);
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        this.currentLevelCount = long.Parse(node.GetAttribute(CurrentLevelCountProperty, false), CultureInfo.InvariantCulture.NumberFormat);
      }
    }

  }
}
