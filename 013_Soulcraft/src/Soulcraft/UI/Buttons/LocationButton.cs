/*
 * A button for a location that shows a game-type picture, tinted by progress, with overlays for
 * selection, completion and locking. Six backgrounds are indexed by GameType + 1, with index 0 as
 * the disabled background; the border, check mark and lock overlays sit one layer above. The Done
 * and Challenged setters tint the current background, with Done taking priority. The State setter
 * swaps in the game-type background and reapplies that tint whenever the button becomes Enabled,
 * and DrawControl paints the overlays after the base control.
 */
using System;
using Delta;
using Delta.Rendering;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Scenes.UserInterfaces.Designs;
using Soulcraft.Engine;
using Delta.Rendering.Basics.Fonts;


namespace Soulcraft.UI.Buttons
{
    public class LocationButton
        : Button
    {
        bool done;
        bool challenged;

        Material2DColored[] materials;
        Material2DColored doneMaterial;
        Material2DColored selectedMaterial;
        Material2DColored lockedMaterial;


        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                if (base.Layer != value)
                {
                    // Overlays are drawn at value + 1, so the highest layer the button itself can
                    // take is the one just below Overlay.
                    if (value + 1 > RenderLayer.Overlay)
                    {
                        throw new Exception("Highest allowed basic widget drawlayer is Layer.Overlay");
                    }
                    base.Layer = value;
                    for (int i = 0; i < materials.Length; i++)
                        materials[i].DrawLayer = value;
                    
                    doneMaterial.DrawLayer = value + 1;
                    selectedMaterial.DrawLayer = value + 1;
                    lockedMaterial.DrawLayer = value + 1;

                }
            }
        }

        public override ControlState State
        {
            get
            {
                return base.State;
            }
            set
            {
                if (base.State != value)
                {
                    base.State = value;
                    // Only a change to Enabled swaps the background; the null check covers calls
                    // made before the materials array exists.
                    if (materials != null && value == ControlState.Enabled)
                    {
                        TextControlDesign design = Design as TextControlDesign;
                        // A GameType value n uses materials[n + 1] because slot 0 holds the locked
                        // background; values 0 to 4 fit the six entries.
                        design.Background = materials[(int)GameType + 1];
                        // Tint priority: done gives orange, otherwise challenged gives the teal
                        // color, otherwise white.
                        design.Background.BlendColor = done ? Color.Orange :
                            (challenged ? Color.FromIntRGB(34, 248, 187) : Color.White);
                    }
                }
            }
        }

        public bool Done
        {
            get { return done; }
            set
            {
                if (done != value)
                {
                    // Clearing Done sets the tint to white even if challenged is true; the
                    // challenged tint returns on the next switch to Enabled.
                    done = value;

                    TextControlDesign design = Design as TextControlDesign;
                    if (design != null && design.Background != null)
                    {
                        // Tints the current background; State re-applies the tint when it later
                        // swaps the background.
                        if (done == true)
                            design.Background.BlendColor = Color.Orange;
                        else
                            design.Background.BlendColor = Color.White;
                    }
                }
            }
        }

        public GameType GameType { get; set; }

        public bool Selected { get; set; }

        public int Id { get; set; }

        public bool Locked { get; set; }


        public bool Challenged
        {
            get { return challenged; }
            set
            {
                // While done, Challenged changes are ignored and the flag keeps its old value; for
                // example, setting Done and then Challenged leaves challenged false.
                if (done || challenged == value)
                    return;

                challenged = value;

                TextControlDesign design = Design as TextControlDesign;
                if (design != null && design.Background != null)
                {
                    if (challenged == true)
                        design.Background.BlendColor = Color.FromIntRGB(34, 248, 187);
                    else
                        design.Background.BlendColor = Color.White;
                }
            }
        }


        public LocationButton()
        {
            Identifier = "LocationButton";
            done = false;
            GameType = GameType.Arena;
            Id = -1;
            Locked = false;
            challenged = false;

            LocalArea = new Rectangle(0.0f, 0.0f, 0.1171875f, 0.068359375f);
            materials = new Material2DColored[6];
            materials[0] = new Material2DColored("GametypeLocked") { DrawLayer = Layer };
            materials[1] = new Material2DColored("GametypeArena") { DrawLayer = Layer };
            materials[2] = new Material2DColored("GametypeRun") { DrawLayer = Layer };
            materials[3] = new Material2DColored("GametypeSearch") { DrawLayer = Layer };
            materials[4] = new Material2DColored("GametypeDefense") { DrawLayer = Layer };
            materials[5] = new Material2DColored("GametypeBoss") { DrawLayer = Layer };
            selectedMaterial = new Material2DColored("GametypeBorder") { DrawLayer = Layer + 1 };
            doneMaterial = new Material2DColored("CheckBoxYes") { DrawLayer = Layer + 1 };
                
            // Buttons start disabled and show materials[0] as the DisabledBackground until State
            // becomes Enabled.
            State = ControlState.Disabled;

            lockedMaterial = new Material2DColored("GametypeFullLocked") { DrawLayer = Layer + 1 };

            TextControlDesign design = Design as TextControlDesign;
            design.Background = materials[1];
            design.DisabledBackground = materials[0];
            // With no hover or pressed images, the look changes only through State and the tints.
            design.Hover = null;
            design.Pressed = null;
        }

        /// <summary>
        /// Each material's name is passed to the preloader, skipping null entries.
        /// </summary>
        public override void Preload()
        {
            base.Preload();
            for (int i = 0; i < materials.Length; i++)
                if (materials[i] != null)
                    Soulcraft.Engine.Preloader.PreloadMaterial(materials[i].Name);
            if (doneMaterial != null)
                Soulcraft.Engine.Preloader.PreloadMaterial(doneMaterial.Name);
            if (selectedMaterial != null)
                Soulcraft.Engine.Preloader.PreloadMaterial(selectedMaterial.Name);
            if (lockedMaterial != null)
                Soulcraft.Engine.Preloader.PreloadMaterial(lockedMaterial.Name);
        }

        protected override void DrawControl()
        {
            base.DrawControl();
            if (Selected)
                selectedMaterial.Draw(DrawingArea);
            if (Done)
            {
                // The check mark is a 0.053710938 square placed so that its right and bottom edges
                // meet the button's Right and Bottom. For example, Right 0.5 and Bottom 0.4 give a
                // position of about (0.4463, 0.3463).
                Rectangle doneArea = new Rectangle(0.0f, 0.0f, 0.053710938f, 0.053710938f);
                Rectangle buttonArea = DrawingArea;
                doneArea.Position = new Point(buttonArea.Right - doneArea.Size.Width, buttonArea.Bottom - doneArea.Size.Height);
                doneMaterial.Draw(doneArea);
            }
            else if (State != ControlState.Disabled && Locked)
                lockedMaterial.Draw(DrawingArea);            
        }

    }
}
