using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.InGame.SoulcraftLayout
{
    /// <summary>
    /// HUD layout built from layout data per element. It starts with the parts every HUD shows at
    /// the same place (player status top left, souls and difficulty top right); the derived layouts
    /// add the controls. An element is placed under the element named by its ParentIdentifier,
    /// or under the HUD itself when that names the HUD.
    /// </summary>
    public class DefaultHudLayout : Layout
    {
        private readonly BaseElement parentElement;

        /// <summary>
        /// Kept in the order they were added, so parents are placed before their children.
        /// </summary>
        private readonly List<KeyValuePair<string, LayoutData>> layoutData;

        public DefaultHudLayout(BaseElement parentElement)
        {
            this.parentElement = parentElement;
            layoutData = new List<KeyValuePair<string, LayoutData>>();

            var baseMargin = 0.0125f * Setup.HudSize;

            Add("PlayerStatusViewPanel", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = new Size(0.234375f, 0.087890625f),
                Margin = new Margin(baseMargin, baseMargin, 0, 0),
                HorizontalAlignment = HorizontalAlignmentType.Left,
                VerticalAlignment = VerticalAlignmentType.Top
            });

            Add("CritComboHitsAmountLabel", new LayoutData
            {
                ParentIdentifier = "InGameHud",
                Margin = new Margin(baseMargin, baseMargin + 0.1f, 0, 0),
                HorizontalAlignment = HorizontalAlignmentType.Left,
                VerticalAlignment = VerticalAlignmentType.Top
            });

            Add("SoulViewPanel", new ViewStatPanelLayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = new Size(0.15f, 0.04f),
                Margin = new Margin(0, baseMargin, baseMargin + 0.08f, 0),
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Top,
                StatIconMaterial = new Material("SoulIcon"),
                StatIconSize = new Size(0.04f)
            });

            Add("LevelDifficultyViewPanel", new ViewStatPanelLayoutData
            {
                ParentIdentifier = "InGameHud",
                Size = new Size(0.3f, 0.04f),
                Margin = new Margin(0, baseMargin + 0.05f, baseMargin + 0.08f, 0),
                HorizontalAlignment = HorizontalAlignmentType.Right,
                VerticalAlignment = VerticalAlignmentType.Top
            });
        }

        /// <summary>
        /// Sets the layout data of an element; a second call for the same element replaces it.
        /// </summary>
        public void Add(string identifier, LayoutData data)
        {
            for (int i = 0; i < layoutData.Count; i++)
            {
                if (layoutData[i].Key == identifier)
                {
                    layoutData[i] = new KeyValuePair<string, LayoutData>(identifier, data);
                    return;
                }
            }

            layoutData.Add(new KeyValuePair<string, LayoutData>(identifier, data));
        }

        public override void Apply(Dictionary<string, BaseElement> elements)
        {
            foreach (KeyValuePair<string, LayoutData> entry in layoutData)
            {
                Place(elements, entry.Key, entry.Value);
            }
        }

        public override void Reset(Dictionary<string, BaseElement> elements, string identifier)
        {
            foreach (KeyValuePair<string, LayoutData> entry in layoutData)
            {
                if (entry.Key == identifier)
                {
                    Place(elements, entry.Key, entry.Value);
                }
            }
        }

        private void Place(Dictionary<string, BaseElement> elements, string identifier, LayoutData data)
        {
            BaseElement element;
            if (!elements.TryGetValue(identifier, out element))
            {
                // Layouts also list elements that only some modes create.
                return;
            }

            BaseElement parent = null;
            if (data.ParentIdentifier == parentElement.Identifier)
            {
                parent = parentElement;
            }
            else if (data.ParentIdentifier != null)
            {
                elements.TryGetValue(data.ParentIdentifier, out parent);
            }

            if (parent != null && element.Parent != parent)
            {
                if (element.Parent != null)
                {
                    element.Parent.Remove(element);
                }
                parent.Add(element);
            }

            data.Apply(element);
        }
    }
}
