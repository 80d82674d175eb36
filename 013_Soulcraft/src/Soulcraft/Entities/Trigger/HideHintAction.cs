using System.ComponentModel;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Trigger
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class HideHintAction : TriggerAction
    {
        /// <summary>
        /// XML identifier for the hint identifier.
        /// </summary>
        public const string IdProperty = "Id";

        [Browsable(true)]
        [Category("Hint")]
        [Description("Identifier of the hint")]
        public string Id
        {
            get;
            set;
        }
        
        public HideHintAction() : base()
        {
            Id = "Hint0";
        }

        public override bool Execute(SoulcraftLevel level, bool direct)
        {
            if (base.Execute(level, direct))
            {
                if (level == null)
                {
                    return false;
                }

                // Remove the hint from the list, if the plater touches this trigger
                level.RemoveHint(Id);
            }
            return true;
        }

        /// <summary>
        /// Saves this object to the given xml node.
        /// </summary>
        /// <param name="parentNode">Xml node to store the information in.</param>
        /// <param name="info">Further informations about the serialization.</param>
        /// <returns>An xml node containing all information stored in this object.</returns>
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode childNode = base.SaveToXml(parentNode, info);

            childNode.AddAttribute(HideHintAction.IdProperty, Id);

            return childNode;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);

            // The Id attribute is read back as written, with no default if it is absent.
            Id = node.GetAttribute(HideHintAction.IdProperty, false);
        }
    }
}
