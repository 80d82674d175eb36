/*
 * Makes sure the player reaches at least MinLevel when the action runs, by granting experience one
 * level at a time; MinLevel is saved and loaded as an XML attribute.
 */
using System;
using System.ComponentModel;
using Android.Runtime;
using Delta.Utilities.Xml;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger;

[Preserve(AllMembers = true)]
public class ForceLevelAction : TriggerAction
{
    #region Members

    [Browsable(true), Category("Force Level Action"), Description("Minimum level, that the player should have here.")]
    public int MinLevel { get; set; }

    private string MinLevelProperty = "MinLevel";

    #endregion
    #region Init

    public ForceLevelAction()
    {
        
    }

    #endregion

    #region Public Methods

    public override bool Execute(SoulcraftLevel level, bool direct)
    {
        if (base.Execute(level, direct))
        {
            // Each pass grants exactly the experience still missing for the next level, so a
            // player at level 3 with MinLevel 5 gets two grants. The loop relies on TakeExperience
            // raising Player.Level, and with MinLevel 0 it does not run at all.
            while (level.Player.Level < MinLevel)
            {
                long missingExperience = level.Player.ExperienceOfNextLevel - level.Player.Experience;
                level.Player.TakeExperience(missingExperience, false, false);
            }
        }

        // Returns true even when base.Execute declined and no experience was granted.
        return true;
    }

    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
    {
        XmlNode node = base.SaveToXml(parentNode, info);
        node.AddAttribute(MinLevelProperty, MinLevel.ToString());
        return node;
    }

    public override void LoadFromXml(XmlNode node, XmlInfo info)
    {
        base.LoadFromXml(node, info);
        MinLevel = int.Parse(node.GetAttribute(MinLevelProperty, false), System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
    }
    
    #endregion
}
