/*
 * Scrolls a list of credits elements upward through a panel and fades them at its edges. Add
 * stacks each new element below the panel's bottom edge, using a running offset that Clear resets.
 * Each Update moves all elements up by Velocity times the frame time and sets each element's
 * FadeValue from its position. DrawControl then draws only elements that are at least partly
 * visible.
 */
#region Using Statements

using Soulcraft.I18n;
using Soulcraft.UI.Widgets.CreditsElements;
using BralaVan;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

using System.Collections.Generic;

#endregion Using Statements

namespace Soulcraft.UI.Widgets
{
    public class CreditsWidget : Panel
    {
        #region Fields

        private List<CreditsElement> elements;
        /// <summary>
        /// Running vertical distance below the panel's bottom where the next added element is
        /// placed.
        /// </summary>
        private float offset;

        #endregion Fields

        #region Properties

        public float Velocity { get; set; }

        #endregion Properties

        #region Constructor

        public CreditsWidget()
        {
            elements = new List<CreditsElement>();
            this.Design = new UIElementDesign()
            {
                Background = null,
                DisabledBackground = null,
                Hover = null
            };
            this.LocalArea = new Rectangle(0.0f, 0, 0.9472656f, 0.390625f);

            this.Velocity = 0.051f;
            this.offset = 0.0f;
        }

        #endregion Constructor

        #region Methods

        public void Preload()
        {
        }

        public void Add(CreditsElement element)
        {
            // Margin.X is added as space before the element and Margin.Y as space after it. For
            // example, a logo with margin (0.05, 0.025) and height 0.1 added first is placed 0.05
            // below the bottom edge, and the offset ends at 0.175.
            this.offset += element.Margin.X;

            // Centres the element horizontally in the panel.
            element.Position = new Point(
                this.LocalArea.Center.X - (element.DrawArea.Size.WidthHalf),
                this.LocalArea.Bottom + this.offset);
            offset += element.DrawArea.Size.Height + element.Margin.Y;

            elements.Add(element);
        }


        public void  Clear()
        {
 	        elements.Clear();
            // Resetting the offset makes the next added element start right below the panel again.
            offset = 0.0f;
        }

        #endregion Methods

        #region Overrides of BaseUIElement

        protected internal override void Update()
        {
            base.Update();
            float moveY = Velocity*Time.Delta;
            foreach (var element in this.elements)
            {
                element.Position -= new Point(0, moveY);

                // Inner band: its top is FadeOut below the panel's top, and its bottom lies the
                // element's own height above the panel's bottom.
                var testArea = new Rectangle(
                    this.LocalArea.Left,
                    this.LocalArea.Top + element.FadeOut,
                    this.LocalArea.Width,
                    this.LocalArea.Height - (element.FadeOut + element.DrawArea.Height));

                // Only the element's top-left point is tested; an element whose corner is outside
                // the panel gets a FadeValue of 0.
                if (this.LocalArea.Intersects(element.Position))
                {
                    if (element.Position.Y <= testArea.Top)
                    {
                        // Fade-out near the top. With FadeOut 0.1, panel top 0 and Y 0.05, step is
                        // 0.1 - (0.1 - 0.05) = 0.05, giving 0.5; Y at the band top gives 1.
                        float step = element.FadeOut - (testArea.Top - element.Position.Y);

                        element.FadeValue = step/element.FadeOut;
                    }
                    else if (element.Position.Y <= testArea.Bottom)
                    {
                        // Fade-in once the whole element is inside. The distance risen past the
                        // band bottom is capped at FadeIn, so FadeValue climbs from 0 to 1 and
                        // stays there. Between the band bottom and the panel bottom FadeValue
                        // keeps its previous value.
                        float step = testArea.Bottom - element.Position.Y;
                        if (step > element.FadeIn)
                            step = element.FadeIn;
                        element.FadeValue = step / element.FadeIn;
                    }
                }
                else
                {
                    element.FadeValue = 0;
                }
            }
        }

        protected override void DrawControl()
        {
            base.DrawControl();

            foreach (var element in this.elements)
            {
                // Elements with no visibility are skipped and not drawn.
                if (element.FadeValue > 0)
                    element.Draw();
            }
        }


        #endregion Overrides of BaseUIElement
    }
}
