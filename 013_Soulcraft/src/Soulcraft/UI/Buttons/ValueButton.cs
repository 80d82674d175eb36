/*
 * Buttons whose caption is an optional prefix followed by a number. When the number is zero or
 * less, the caption shows Language.Get("menu_free") instead of the number. The Text getter returns
 * the combined caption, while the Text setter stores only the prefix. The number is saved and
 * loaded as an extra XML attribute. GoldButton is the concrete variant with gold-themed materials.
 */
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.I18n;
using Soulcraft.UI.Labels;
using System.Globalization;

namespace Soulcraft.UI.Buttons
{
    public abstract class ValueButton : Button
    {
        private const string ValueProperty = "Value";

        /// <summary>
        /// Numeric part of the caption; changing it through Value rebuilds the caption, and setting
        /// the same value does not.
        /// </summary>
        private long internalValue;
        private string finalText;
        private string prefixText;

        public long Value
        {
            get
            {
                return internalValue;
            }
            set
            {
                if (internalValue != value)
                {
                    internalValue = value;
                    BuildFinalText();
                }
            }
        }
        /// <summary>
        /// The setter stores only the prefix. Button.I18nIdentifier assigns Text, so a localized
        /// string becomes the prefix here rather than the whole caption.
        /// </summary>
        public override string Text
        {
            get
            {
                return finalText;
            }
            set
            {
                if (prefixText != value)
                {
                    prefixText = value;
                    BuildFinalText();
                }
            }
        }
        
        public ValueButton()
            : base()
        {
            prefixText = "";
            finalText = "";
            internalValue = 0;
            BuildFinalText();
        }
        /// <summary>
        /// Builds the caption and pushes it to base.Text for drawing; prefix "Buy" with value 250
        /// gives "Buy 250", and value 0 or below gives "Buy " followed by
        /// Language.Get("menu_free"). An empty prefix adds no space.
        /// </summary>
        protected virtual void BuildFinalText()
        {
            string insertion = "";
            if (prefixText != "")
            {
                insertion = prefixText + " ";
            }
            if (internalValue <= 0)
            {
                finalText = insertion + Language.Get("menu_free");
                base.Text = finalText;
                return;
            }
            finalText = insertion + internalValue;
            base.Text = finalText;
        }
        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // Value is written regardless of info.Mode, while the base class adds its own
            // attributes only in FullMode.
            node.AddAttribute(ValueProperty, Value.ToString(CultureInfo.InvariantCulture.NumberFormat));
            return node;
        }
        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            // The base load runs first so a loaded I18nIdentifier sets the prefix before Value
            // rebuilds the caption; long.Parse throws if the attribute is not a number.
            base.LoadFromXml(node, info);
            Value = long.Parse(node.GetAttribute(ValueProperty), CultureInfo.InvariantCulture.NumberFormat);
        }
    }
    public class GoldButton : ValueButton
    {
        public GoldButton()
            : base()
        {
            // Only a TextControlDesign is re-skinned; the base constructor always provides one,
            // and each new gold material takes the current Layer.
            TextControlDesign design = Design as TextControlDesign;
            if (design != null)
            {
                design.Background = new Material2DColored("GoldButtonNormal")
                {
                    DrawLayer = Layer
                };
                design.Hover = new Material2DColored("GoldButtonMouseover")
                {
                    DrawLayer = Layer
                };
                design.Pressed = new Material2DColored("GoldButtonPressed")
                {
                    DrawLayer = Layer
                };
                design.DisabledBackground = new Material2DColored("GoldButtonNormal")
                {
                    DrawLayer = Layer
                };
            }
        }
    }
}
