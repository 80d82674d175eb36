using System;
using System.Collections.Generic;
using Delta;
using Delta.InputSystem;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;

using Soulcraft.Entities.Units;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Widgets
{
    /// <summary>
    /// Representation of a widget on which you can see the character you choose.
    /// </summary>
    public class CharacterPreviewWidget : BaseWidget
    {
        /// <summary>
        /// Event which is called when the user try to go the previous characters.
        /// </summary>
        public event ControlInputEvent ClickedLeft;
        
        /// <summary>
        /// Event which is called when the user try to go the next characters.
        /// </summary>
        public event ControlInputEvent ClickedRight;
        /// <summary>
        /// The material of the character.
        /// </summary>
        private Material2DColored[] characterMaterial;

        /// <summary>
        /// The arrow buttons are children of this widget, so the Layer setter and Preload reach
        /// them through these fields.
        /// </summary>
        private LeftButton leftButton;
        private RightButton rightButton;
        private int characterId;

        /// <summary>
        /// Gets or sets the render layer in which the wigdet should be rendered.
        /// </summary>
        /// <value>The layer.</value>
        public override Delta.Rendering.Enums.RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                // Skipping an unchanged layer avoids walking the materials and buttons on every
                // redundant assignment.
                if (Layer != value)
                {
                    base.Layer = value;

                    // Slots can be null, so each one is checked before the draw layer is copied
                    // onto it.
                    for (int i = 0; i < characterMaterial.Length; i++)
                    {
                        if (characterMaterial[i] != null)
                        {
                            characterMaterial [i].DrawLayer = value; 
                        }
                    }

                    leftButton.Layer = value;
                    rightButton.Layer = value;
                }
            }
        }

        /// <summary>
        /// Gets the list of characters.
        /// </summary>
        /// <value>The characters.</value>
        public List<UnitRace> Characters { get; private set; }

        /// <summary>
        /// Gets or sets the selected character id.
        /// </summary>
        /// <value>The character id.</value>
        public int CharacterId
        {
            get
            {
                return characterId;
            }
            set
            {
                // Out-of-range ids, including any negative one, are ignored and the previous
                // selection is kept, so DrawControl can index Characters without a bounds check.
                if (value > -1 && value < Characters.Count)
                {
                    characterId = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CharacterPreviewWidget"/> is navigatable.
        /// </summary>
        /// <value><c>true</c> if navigatable; otherwise, <c>false</c>.</value>
        public bool Navigatable
        {
            get
            {
                // Navigation counts as enabled only when both buttons exist and both are in the
                // NORMAL state; a disabled or pressed button makes this false.
                return leftButton != null && rightButton != null &&
                    leftButton.State == Delta.Scenes.Enums.ControlState.Enabled &&
                    rightButton.State == Delta.Scenes.Enums.ControlState.Enabled;
            }
            set
            {
                if (leftButton != null && rightButton != null)
                {
                    leftButton.State = value ? Delta.Scenes.Enums.ControlState.Enabled : Delta.Scenes.Enums.ControlState.Disabled;
                    // The right button copies the left one, so the two always end up in the same
                    // state.
                    rightButton.State = leftButton.State;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterPreviewWidget" /> class.
        /// </summary>
        public CharacterPreviewWidget()
        {
            Identifier = "CharakterPreviewWidget";
            // Sizes are fractions of a 1280 reference width, e.g. 307/1280 is about 0.24 of the
            // screen.
            LocalArea = new Rectangle(0, 0, (307f / 1280f), (367f / 1280f));

            // Create the material.
            characterMaterial = new Material2DColored[4];
            // The array is indexed by the UnitRace value, so each race must map to an index from 0
            // to 3 or the lookup in DrawControl fails.
            characterMaterial[(int)UnitRace.None] = new Material2DColored("SelectcharacterShadow") { DrawLayer = this.Layer };
            characterMaterial[(int)UnitRace.Angel] = new Material2DColored("SelectcharacterAngel") { DrawLayer = this.Layer };
            characterMaterial[(int)UnitRace.Demon] = new Material2DColored("SelectcharacterDemon") { DrawLayer = this.Layer };
            characterMaterial[(int)UnitRace.Human] = new Material2DColored("SelectcharacterHuman") { DrawLayer = this.Layer };
            if (Design != null)
            {
                Design.Background = null;
            }

            // Buttons
            leftButton = new LeftButton();
            // The left button sits just outside the left edge, one button width to the left, and
            // the right button starts at the widget's right edge.
            leftButton.Position = new Point(-leftButton.Size.Width, (137f / 1280f));
            leftButton.Clicked += new ControlInputEvent(OnLeftButtonClicked);
            Add(leftButton);

            rightButton = new RightButton();
            rightButton.Position = new Point(Size.Width, (137f / 1280f));  
            rightButton.Clicked += new ControlInputEvent(OnRightButtonClicked);
            Add(rightButton);

            SizeChanged += new ControlSizeEvent(OnSizeChanged);

            // The list starts with UnitRace.None so that id 0 is valid before any races are added.
            Characters = new List<UnitRace>();
            Characters.Add(UnitRace.None);
            // Set the attribute
            CharacterId = 0;
        }

        /// <summary>
        /// Function which execute all the preloading functions of the fonts needed to show the widget.
        /// </summary>
        public override void Preload()
        {
            base.Preload();

            for (int i = 0; i < characterMaterial.Length; i++)
            {
                if (characterMaterial[i] != null)
                {
                    Engine.Preloader.PreloadMaterial(characterMaterial[i].Name);
                }
            }

            leftButton.Preload();
            rightButton.Preload();
        }

        protected override void DrawControl()
        {
            // Characters holds races, and the race value picks the material, so the list position
            // and the array slot are different numbers.
            characterMaterial[(int)Characters[CharacterId]].Draw(this.DrawingArea);
            base.DrawControl();
        }
        protected virtual void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
        {
            // The ratio of new to old size rescales the buttons; for example going from width 0.24
            // to 0.48 doubles both their size and position. A zero old size would divide by zero.
            Size osize = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);
            leftButton.Size *= osize;
            rightButton.Size *= osize;
            leftButton.Position *= (Point)osize;
            rightButton.Position *= (Point)osize;
        }
        /// <summary>
        /// Function which is called when the user clicked the left button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnLeftButtonClicked(BaseUIElement sender, Command e)
        {
            if (Characters.Count > 0)
            {
                // The selection wraps around: stepping left from 0 goes to the last entry.
                characterId--;
                if (characterId < 0)
                {
                    characterId = Characters.Count - 1;
                }
            }
            if (ClickedLeft != null)
            {
                ClickedLeft(sender, e);
            }
            else
            {
                // With no subscriber the click is marked handled here so it does not travel
                // further.
                e.IsHandled = true;
            }
        }

        /// <summary>
        /// Function which is called when the user clicked on the right button.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnRightButtonClicked(BaseUIElement sender, Command e)
        {
            if (Characters.Count > 0)
            {
                // Stepping right past the last entry wraps back to 0.
                characterId++;
                if (characterId > Characters.Count - 1)
                {
                    characterId = 0;
                }
            }
            if (ClickedRight != null)
            {
                ClickedRight(sender, e);
            }
            else
            {
                e.IsHandled = true;
            }
        }
    }
}
