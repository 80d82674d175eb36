/*
 * Draws four colored 2D strips along the left, top, right and bottom edges of the screen, each
 * with its own material. Setting Width rebuilds the four rectangles from Screen.Area. Setting
 * Alpha rebuilds a red blend color shared by the four materials. Both setters skip the work when
 * the value is unchanged. Render draws each material into its rectangle, so the areas must exist
 * first, which the constructor ensures by assigning Width.
 */
using Soulcraft.Engine;

using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

using Delta;
using BralaVan;
using Delta.Rendering.Basics.Materials;

namespace Soulcraft.UI
{
    public class ScreenBorderGraphic
    {
        private float alpha = 0;
        private float width = 0;

        private RenderLayer drawLayer = RenderLayer.UI;

        private Material2DColored leftMaterial;
        private Material2DColored topMaterial;
        private Material2DColored rightMaterial;
        private Material2DColored bottomMaterial;

        private Rectangle leftArea;
        private Rectangle topArea;
        private Rectangle rightArea;
        private Rectangle bottomArea;

        #region Properties

        public float Alpha
        {
            get { return alpha; }
            set
            {
                // Because alpha starts at 0, the materials keep their default blend color until
                // Alpha is set to a value other than 0.
                if (alpha != value)
                {
                    alpha = value;
                    UpdateBlendColors();
                }
            }
        }
        public float Width
        {
            get { return width; }
            set
            {
                // Since width starts at 0, a constructor width of 0 leaves the rectangles at their
                // defaults.
                if (width != value)
                {
                    width = value;
                    UpdateDrawAreas();
                }
            }
        }

        public RenderLayer DrawLayer
        {
            get { return drawLayer; }
            set
            {
                // Unlike the other setters this always writes, copying the layer onto all four
                // materials.
                drawLayer = value;
                leftMaterial.DrawLayer = drawLayer;
                topMaterial.DrawLayer = drawLayer;
                rightMaterial.DrawLayer = drawLayer;
                bottomMaterial.DrawLayer = drawLayer;
            }
        }

        #endregion

        public ScreenBorderGraphic(string leftMaterialName, string topMaterialName, string rightMaterialName, string bottomMaterialName, float width)
        {
            leftMaterial = new Material2DColored(leftMaterialName);
            topMaterial = new Material2DColored(topMaterialName);
            rightMaterial = new Material2DColored(rightMaterialName);
            bottomMaterial = new Material2DColored(bottomMaterialName);

            // Assigned through the property so UpdateDrawAreas runs and Render has rectangles to
            // draw into.
            this.Width = width;
        }

        public void Preload()
        {
            Preloader.PreloadMaterial(leftMaterial.Name);
            Preloader.PreloadMaterial(rightMaterial.Name);
            Preloader.PreloadMaterial(topMaterial.Name);
            Preloader.PreloadMaterial(bottomMaterial.Name);
        }

        private void UpdateDrawAreas()
        {
            // Uses the screen area at call time and only reruns when Width changes. Example: a
            // 0..1 screen with Width 0.05 gives left (0, 0, 0.05, 1) and right (0.95, 0, 0.05, 1).
            // Each corner square is covered by two strips.
            Rectangle screen = Screen.Area;
            float left = screen.Left;
            float top = screen.Top;
            float right = screen.Right;
            float bottom = screen.Bottom;
            leftArea = new Rectangle(left, top, Width, bottom - top);
            topArea = new Rectangle(left, top, right - left, Width);
            rightArea = new Rectangle(right - Width, top, Width, bottom - top);
            bottomArea = new Rectangle(left, bottom - Width, right - left, Width);
        }

        private void UpdateBlendColors()
        {
            // Pure red, with its alpha taken from the Alpha property.
            Color color = new Color(1, 0, 0, Alpha);

            leftMaterial.BlendColor = color;
            topMaterial.BlendColor = color;
            rightMaterial.BlendColor = color;
            bottomMaterial.BlendColor = color;
        }

        public void Render()
        {
            leftMaterial.Draw(leftArea);
            topMaterial.Draw(topArea);
            rightMaterial.Draw(rightArea);
            bottomMaterial.Draw(bottomArea);
        }
    }
}
