/*
 * Booster measured in wall-clock milliseconds: activation records the start time, and each Update
 * recomputes elapsed time from it. The booster turns itself off once the elapsed time reaches
 * Duration. The start time and elapsed value are saved with the base state, so progress continues
 * after a reload.
 */
namespace Soulcraft.Booster
{
  using System;
  using Delta.Utilities.Xml;
  using Soulcraft.Effects;
  using Delta.Utilities.Datatypes.AntiHack;
  using Soulcraft.Interfaces;
  using System.Xml.Serialization;
  using System.Globalization;

  public class TimeBooster : BaseBooster
  {
    private const string StartTimeProperty = "StartTime";

    private const string PastTimeProperty = "PastTime";

    public const long DayInMilliseconds = 86400000;

    private DateTime startTime;

    private SecureLong pastTime;

    public override SecureLong MaxDuration
    {
      get
      {
        return base.MaxDuration;
      }
      protected set
      {
        base.MaxDuration = value;
        // Exactly three days (259200000 ms) picks one shop material and exactly one day picks
        // another; any other length, including zero, gets the fallback.
        if ((long)value == DayInMilliseconds * 3)
        {
          ShopMaterialName = "BoosterDay7";
        }
        else if ((long)value == DayInMilliseconds)
        {
          ShopMaterialName = "BoosterDay3";
        }
        else
        {
          ShopMaterialName = "BoosterTime3";
        }
      }
    }

    /// <summary>
    /// Gives zero duration and price, which selects the fallback shop material.
    /// </summary>
    public TimeBooster()
      : this(0, 0)
    {
    }

    public TimeBooster(SecureLong duration, SecureLong goldPrice)
      : base(Type.Time, duration, goldPrice)
    {
      MaterialName = "BoosterMiniTime";
      Name = "popuphead_booster_time";
      Description = "booster_time_desc";
      startTime = DateTime.MinValue;
      pastTime = 0;
    }

    public override bool Activate()
    {
      if (base.Activate() == true)
      {
        startTime = DateTime.Now;
        pastTime = 0;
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
      // Elapsed time comes from the clock, not from summing calls, so how often Update runs does
      // not change the result.
      pastTime = (long)(DateTime.Now - startTime).TotalMilliseconds;
      if (pastTime >= Duration)
      {
        // Clamping keeps GetValue from exceeding Duration, so the remaining time shown never goes
        // negative.
        pastTime = Duration;
        Deactivate();
      }
    }

    public override long GetValue()
    {
      return pastTime;
    }

    public override string GetMaxDisplayValue()
    {
      // Converts milliseconds to whole hours with integer division, e.g. 86400000 gives 24.
      return (this.MaxDuration.GetValue() * 24 / DayInMilliseconds).ToString();
    }

    public override string GetDisplayValue()
    {
      long fixedTime = this.Duration.GetValue() - this.GetValue();
      var diff = new TimeSpan(fixedTime * TimeSpan.TicksPerMillisecond);

      // Days are folded into hours, e.g. 90000000 ms remaining shows as 25:00.
      return (diff.Days * 24 + diff.Hours).ToString() + ":" + diff.Minutes.ToString("00");
    }

    public override BaseBooster Clone()
    {
      // The copy is built from Duration and price only, so it starts inactive with no elapsed
      // time.
      return new TimeBooster(this.Duration, this.GoldPrice);
    }

    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
      XmlNode boosterNode = base.SaveToXml(parentNode, info);
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        boosterNode.AddAttribute(StartTimeProperty, this.startTime.ToString(CultureInfo.InvariantCulture.DateTimeFormat));
        boosterNode.AddAttribute(PastTimeProperty, this.pastTime.GetValue().ToString(CultureInfo.InvariantCulture.NumberFormat));
      }
      return boosterNode;
    }

    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
      // Base state is loaded first, mirroring SaveToXml, where base attributes are written before
      // these.
      base.LoadFromXml(node, info);
      if (info.Mode == LoadSaveMode.InstanceMode)
      {
        this.startTime = DateTime.Parse(node.GetAttribute(StartTimeProperty, false), CultureInfo.InvariantCulture.DateTimeFormat);
        this.pastTime = long.Parse(node.GetAttribute(PastTimeProperty, false), CultureInfo.InvariantCulture.NumberFormat);
      }
    }
  }
}
