/*
 * Game-styled button on top of the Delta Button. It builds a text design with normal, hover,
 * pressed and disabled materials and a gold font, plays a click sound, and can show a notification
 * badge in its top-right corner. DrawLayer keeps the background materials on one layer and puts
 * the font and badge one layer above. When the button belongs to a SoulcraftScene, the
 * notification flag is reported to that scene's master scene, and a click clears it. Preload loads
 * the font, materials and sound ahead of use.
 */
using System;
using Delta.InputSystem;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.UserInterfaces.Designs;
using Soulcraft.Engine;
using Soulcraft.Scenes;
using Delta.Rendering.Basics.Fonts;

namespace Soulcraft.UI
{
    public class UIButton : Button
    {
        private RenderLayer drawLayer;
        private bool notify;
        protected Font buttonFont;
        private Material2DColored notificationMaterial;

        #region Properties
        public virtual RenderLayer DrawLayer
        {
            get { return drawLayer; }
            set
            {
                if (value != drawLayer)
                {
                    // Text sits one layer above the background, so the highest layer the button
                    // itself may use is the one below Overlay.
                    if ((int)(value) + 1 > (int)(RenderLayer.Overlay))
                        throw new Exception("Highest allowed button drawlayer is Layer.Overlay");
                    RenderLayer textDrawLayer = (RenderLayer)((int)value + 1);

                    TextControlDesign textDesign = Design as TextControlDesign;
                    if (textDesign != null)
                    {
                        if (textDesign.Background != null)
                            textDesign.Background.DrawLayer = value;
                        if (textDesign.Hover != null)
                            textDesign.Hover.DrawLayer = value;
                        if (textDesign.Pressed != null)
                            textDesign.Pressed.DrawLayer = value;
                        if (textDesign.DisabledBackground != null)
                            textDesign.DisabledBackground.DrawLayer = value;
                        // GetFont gets the current font and the new layer. The result replaces
                        // both buttonFont and the design's font, so the next layer change starts
                        // from it.
                        textDesign.TextFont = buttonFont = Font.GetFont(buttonFont, textDrawLayer);
                    }

                    // The badge shares the text layer so that it draws over the button's
                    // background.
                    notificationMaterial.DrawLayer = textDrawLayer;
                }
                // Assigned even when the value is unchanged; only the reapplying of layers is
                // skipped in that case.
                drawLayer = value;
            }
        }

        public string ClickSoundName { get; set; }

        public bool Notify             //button marked with a white exclamation mark in the top right corner        
        {
            get
            {
                return notify;
            }
        }
        #endregion

        public UIButton()
        {
            buttonFont = Font.GetFont(Font.GameFontName, Font.GetScaledFontSize(24), RenderLayer.Text);
            drawLayer = RenderLayer.UI;

            // The size is given in fractions of 256: 75/256 ≈ 0.293 wide and 16.75/256 ≈ 0.065
            // tall.
            LocalArea = new Rectangle(0f, 0f, 75.0f / 256f, 16.75f / 256f);

            // The materials take DrawLayer, which reads the field just set to UI, while the text
            // stays on RenderLayer.Text. The DrawLayer setter later moves both together.
            Design = new TextControlDesign()
            {
                Background = new Material2DColored("ButtonNormal")
                {
                    DrawLayer = DrawLayer
                },
                Hover = new Material2DColored("ButtonMouseover")
                {
                    DrawLayer = DrawLayer
                },
                Pressed = new Material2DColored("ButtonPressed")
                {
                    DrawLayer = DrawLayer
                },
                DisabledBackground = new Material2DColored("ButtonNormal")
                {
                    DrawLayer = DrawLayer
                },
                TextFont = buttonFont,
                TextColor = Soulcraft.UI.Scenes.Tiles.BaseTile.FontColor_Gold,
                TextDrawLayer = RenderLayer.Text,
                DisabledTextColor = Color.Grey
            };

            ClickSoundName = "general_pickup_sword";

            // Stuff for Notification
            notificationMaterial = new Material2DColored("NewStuff")
            {
                DrawLayer = RenderLayer.Text,
            };

            notify = false;
        }

        public virtual void Preload()
        {
            if (buttonFont != null)
                buttonFont.Write(Point.Zero, " "); // Get Font-Material into memory

            // DESIGN
            if (Design != null)
            {
                TextControlDesign tcDesign = Design as TextControlDesign;
                if (tcDesign != null)
                {
                    if (tcDesign.Background != null)
                        Preloader.PreloadMaterial(tcDesign.Background.Name);
                    if (tcDesign.Hover != null)
                        Preloader.PreloadMaterial(tcDesign.Hover.Name);
                    if (tcDesign.Pressed != null)
                        Preloader.PreloadMaterial(tcDesign.Pressed.Name);
                    if (tcDesign.DisabledBackground != null)
                        Preloader.PreloadMaterial(tcDesign.DisabledBackground.Name);
                }
            }

            //SOUND
            if (ClickSoundName != "")
            {
                // The sound is registered and then loaded. An empty name skips both, matching the
                // check in OnClicked.
                Sound.Add(ClickSoundName);
                Sound.Load(ClickSoundName);
            }

            if (notificationMaterial != null)
                Preloader.PreloadMaterial(notificationMaterial.Name);
        }

        public void SetNotification(bool notify)
        {
            this.notify = notify;
            // Only a button inside a SoulcraftScene reports the change upward, keyed by that
            // scene's Id. Anywhere else, only the local flag changes.
            SoulcraftScene soulcraftScene = Scene as SoulcraftScene;
            if (soulcraftScene != null)
                soulcraftScene.MasterScene.SetButtonNotifications(soulcraftScene.Id, notify);
        }

        protected override void DrawControl()
        {
            base.DrawControl();

            if (Notify)
            {
                // The badge is 104/2048 ≈ 0.051 on each side, placed so its right edge and top
                // line up with the button's top-right corner.
                Rectangle noteArea = new Rectangle(0f, 0f, 104.0f / 2048f, 104.0f / 2048f);
                Rectangle drawArea = DrawingArea;          //costs time
                noteArea.Position = new Point(drawArea.TopRight.X - noteArea.Size.Width, DrawingArea.TopRight.Y);
                notificationMaterial.Draw(noteArea, 0f);
            }
        }

        #region UIEvents
        protected override void OnClicked(Command inputEvent)
        {
            base.OnClicked(inputEvent);
            if (ClickSoundName != "")
                Sound.Play(ClickSoundName);

            // If the button is an "LevelNotification" we need to turn it off
            if (Notify)
            {
                // Cleared through SetNotification so that the master scene's record is cleared
                // too.
                SetNotification(false);
            }

        }
        #endregion
    }
}
