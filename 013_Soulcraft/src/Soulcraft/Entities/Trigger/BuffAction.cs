/*
 * Applies each buff in its list to the level's player when executed, first handing each buff the
 * player's Level value. Through the property the list is not null: the getter creates an empty
 * list on demand and the constructor replaces a null argument. The list is saved to XML under
 * "Buffs".
 */
using System.Collections.Generic;
using System.ComponentModel;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.Level;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class BuffAction : TriggerAction
    {
        [Browsable(true), Category("Trigger Action"), Description("List of buff which will be activated on the player.")]
        public IList<BaseBuff> BuffList
        {
            get { return buffList ?? (buffList = new List<BaseBuff>()); }
            set { buffList = value; }
        }

        private IList<BaseBuff> buffList;

        private string BuffListProperty = "Buffs";

        public BuffAction() : this(null)
        {
        }

        public BuffAction(List<BaseBuff> buffList)
        {
            // The default constructor passes null, which ends up as an empty list.
            BuffList = buffList;

            if (BuffList == null)
            {
                BuffList = new List<BaseBuff>();
            }
        }

        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            // Buffs are applied only when the base Execute returns true; a missing level or player
            // returns false, and every other path returns true, even when the base declined.
            if (base.Execute(level, direct))
            {
                if (level == null) return false;
                if (level.Player == null) return false;

                foreach (BaseBuff buff in BuffList)
                {
                    // The player's own Level value, not the SoulcraftLevel passed in, sets each
                    // buff's level before it is activated on the player.
                    buff.SetLevel(level.Player.Level);
                    buff.Activate(level.Player);
                }
            }

            return true;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // Replaces the whole list with the loaded one; if that were null, the getter would
            // create an empty list on the next read.
            BuffList = info.ListFromXml<BaseBuff>(node, BuffListProperty);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode ret = base.SaveToXml(parentNode, info);

            info.ListToXml(ret, BuffListProperty, BuffList);

            return ret;
        }
    }
}
