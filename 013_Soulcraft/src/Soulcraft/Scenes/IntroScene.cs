/*
 * Shows a sequence of logos on a white background, fading each one in and out, then switches to
 * the start scene. For the first PreloadingTime seconds, Update only counts time while Draw
 * renders every logo into an off-screen rectangle. After that, currentLifeTime drives each logo's
 * alpha and, on the last logo, a fade of the background from white to black. Open resets all
 * timers, and any input at any point ends the intro.
 */
using System;
using Delta;
using Delta.Rendering;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using BralaVan;
using Delta.Scenes.UserInterfaces;
using Delta.Utilities.Helpers;
using Delta.InputSystem;
using Soulcraft.Engine;

namespace Soulcraft.Scenes
{
    public class IntroScene
        : SoulcraftScene
    {
        Material2DColored[] logos;
        Rectangle drawArea;
        int currentIndex;
        float currentLifeTime;
        float currentBackgroundLifeTime;
        float endBlendTime;

        // workaround due to problems with pre-loading
        float preloadingTime;
        Rectangle preloadingDrawArea;

        const float MaxLifeTimePerLogo = 3.0f;
        const float PreloadingTime = 0.5f;
        public IntroScene()
            : base(Scenes.IntroScene)
        {
            BackgroundColor = Color.White;
            BackgroundName = "";

            logos = new Material2DColored[2];
            logos[0] = UITheme.GetUIMaterial("LogoWelvoFen");
            logos[1] = UITheme.GetUIMaterial("LogoBralaVan");

            drawArea = new Rectangle(Point.Zero, new Size(0.713f, 0.322f));
            drawArea.Center = Point.Half;

            // This rectangle lies at negative coordinates, away from drawArea, which is centered
            // on Point.Half; it is used only while preloading.
            preloadingDrawArea = new Rectangle(-1.0f, -1.0f, 1.0f, 1.0f);
            
        }

        public override void Open()
        {
            base.Open();

            currentIndex = 0;
            currentLifeTime = 0.0f;
            currentBackgroundLifeTime = 0.0f;
            preloadingTime = 0.0f;
            endBlendTime = 0.0f;
        }

        protected override void Update()
        {
            base.Update();

            // While preloading, the logo clock stays at zero. Afterwards it is clamped to
            // MaxLifeTimePerLogo, so the sine below never passes 180 degrees and the >= check
            // further down is reached.
            if (preloadingTime > PreloadingTime)
            {
                currentLifeTime += Time.Delta;

                if (currentLifeTime > MaxLifeTimePerLogo)
                    currentLifeTime = MaxLifeTimePerLogo;
            }
            else
                preloadingTime += Time.Delta;
            
            float backgroundColorFactor = 1.0f;

            // This covers the last 0.375 s of the last logo: the factor goes from sin(90) = 1 at
            // an endBlendTime of 0 to sin(180) = 0 at 0.375 s, fading the background from white to
            // black.
            if (currentIndex == logos.Length - 1 && currentLifeTime > MaxLifeTimePerLogo - 0.375f)
            {
                endBlendTime += Time.Delta;
                backgroundColorFactor = MathHelper.Sin(90.0f + endBlendTime / 0.375f * 90.0f);
            }
            BackgroundColor = new Color(backgroundColorFactor, backgroundColorFactor, backgroundColorFactor, 1.0f);
            #region BlendingValues
            // Alpha follows half a sine wave over the logo's life: 0 at 0 s, 1 at 1.5 s, and 0
            // again at 3 s.
            float AlphaValue = MathHelper.Sin(currentLifeTime / MaxLifeTimePerLogo * 180.0f);
            logos[currentIndex].BlendColor = new Color(1.0f, 1.0f, 1.0f, AlphaValue);
            #endregion
            bool inputRecieved = InputHelper.AnyInput();

            // Input is checked even during preloading, so any input there also jumps to
            // StartScene.
            if (currentLifeTime >= MaxLifeTimePerLogo || inputRecieved)
            {

                currentLifeTime = 0.0f;
                currentIndex++;

                // The next logo starts transparent, so it is not drawn with an old blend color
                // before the next Update recomputes it.
                if (currentIndex < logos.Length)
                     logos[currentIndex].BlendColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);

                if (currentIndex >= logos.Length || inputRecieved)
                {
                    MasterScene.Next(Scenes.StartScene);
                }

            }
        }


        protected override void Draw()
        {
            base.Draw();
            // currentIndex reaches logos.Length after the last logo, hence the bound check before
            // drawing.
            if (preloadingTime > PreloadingTime)
            {
                if (currentIndex < logos.Length)
                    logos[currentIndex].Draw(drawArea);
            }
            else
            {
                for (int i = 0; i < logos.Length; i++)
                    logos[i].Draw(preloadingDrawArea);
            }

        }
    }
}
