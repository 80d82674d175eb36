/*
 * Plays a dialog as a full-screen overlay scene on top of a SoulcraftLevel. Open can pause or
 * freeze the level, hides the game UI and starts the first DialogStep. Each Tick starts the next
 * step when an active one reports IsAtCenter and drops the ones that report IsFinished, while
 * DrawControl renders the active steps and a fade overlay. Close undoes the level changes made in
 * Open, restores camera, shadows and fog, then prepares the end action.
 */
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using System;
using System.Collections.Generic;
using Delta;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Devices;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;

namespace Soulcraft.Level.Dialogs
{
    public class DialogScene : BaseScene
    {
        #region Instance variables
        DialogParameters    data;

        /// <summary>
        /// Index into data.DialogSteps of the next step to start; currentActiveSteps holds steps
        /// already opened and not yet finished, so several can run at once.
        /// </summary>
        int nextDialogStep;
        List<DialogStep>    currentActiveSteps;
        /// <summary>
        /// Seconds since Open; drives the first-dialog delay, the auto-continue limit and the fade.
        /// </summary>
        float sceneOpenTime;

        Material fadeMaterial;

        // skip button
        ActionButton skipButton;
        private Material skipButtonInfoMaterial;
        #endregion

        #region Properties
        public SoulcraftLevel Level
        {
            get;
            private set;
        }

        public bool WaitForInput
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Fills the whole screen with no background; the skip button is built here but stays
        /// hidden until the first-dialog delay has passed.
        /// </summary>
        public DialogScene(SoulcraftLevel level, DialogParameters dialogParams) : base(false)
        {
            this.Size = Screen.Area.Size;
            // make sure if all dialogues are closed, the screen does not block
            this.WaitForInput = false;
            this.Level = level;
            this.data = dialogParams;
            this.Background = null;
            // prepare skip button
            this.skipButton = new ActionButton(false);
            if (Program.RootScene != null)
            {
                Program.RootScene.SetupButton(this.skipButton, ActionButtonState.Skip, 0, false);
            }
            this.skipButton.HorizontalAlignment = HorizontalAlignmentType.Left;
            this.skipButton.VerticalAlignment = VerticalAlignmentType.Bottom;
            this.skipButton.ScaleOrientation = ScaleOrientationType.Vertical;
            this.skipButton.Margin = new Margin(0.025f, 0f, 0f, 0.025f);
            // Handlers attached during SetupButton are cleared, so releasing the button only
            // closes this scene.
            this.skipButton.RemoveAllEventHandlers();
            this.skipButton.Released += HandleSkipButtonReleased;
            this.skipButton.Visible = false;
            this.Add(this.skipButton);
            this.skipButtonInfoMaterial = new Material("ControllerButtonX");
        }

        private void HandleSkipButtonReleased(BaseControl sender)
        {
            Close();
        }

        public override void Open()
        {
            base.Open();
            // Each level flag is only touched when its option is set, and Close clears exactly the
            // same flags, so a disabled option leaves the level's own state alone.
            if (data.EnablePause)
            {
                Level.IsPaused = true;
            }
            if (data.EnableFreeze)
            {
                Level.IsFreezed = true;
            }

            if (data.RenderAllEffects)
            {
                Level.DisableGamelogicOptimization = true;
            }

            GameScene sc = Program.OverrideScene as GameScene;
            if (sc != null)
            {
                sc.HideUI();
            }
            this.fadeMaterial = new Material(Color.White);
            this.currentActiveSteps = new List<DialogStep>();
            this.nextDialogStep = 0;
            // The first step opens immediately; sceneOpenTime is reset afterwards, so reopening
            // the scene restarts the delay and the fade from zero.
            RunNextDialogStep();
            this.sceneOpenTime = 0f;
            this.skipButton.Visible = false;
        }

        public override void Close()
        {
            if (this.Level.PlayerCamera != null)
            {
                this.Level.PlayerCamera.Activate();
            }

            Level.SetShadowRendering(true);
            
            // close the scene
            this.Level.FogEnd = data.CachedFogEndDistance;
            if (data.EnablePause)
            {
                this.Level.IsPaused = false;
            }
            if (data.EnableFreeze)
            {
                this.Level.IsFreezed = false;
            }
            if (data.RenderAllEffects)
            {
                this.Level.DisableGamelogicOptimization = false;
            }

            GameScene sc = Program.OverrideScene as GameScene;
            if (sc != null)
            {
                sc.ShowUI();
            }
            // The end action is prepared after base.Close, so it sees a level that is already
            // unpaused and has its UI shown again.
            base.Close();

            if (data.DialogEndAction != null)
            {
                data.DialogEndAction.PrepareExecute(this.Level);
            }
        }

        /// <summary>
        /// Opens the step at nextDialogStep, registers it as active and advances the index; once
        /// every step has been started it returns false, e.g. with three steps a fourth call does
        /// nothing.
        /// </summary>
        private bool RunNextDialogStep()
        {
            if (data.DialogSteps.Count > nextDialogStep)
            {
                DialogStep step = data.DialogSteps[nextDialogStep];
                step.Open(this);
                this.currentActiveSteps.Add(step);
                nextDialogStep++;
                return true;
            }
            return false;
        }

        protected override void Tick()
        {
            base.Tick();
            this.sceneOpenTime += Time.Delta;
            // Until FirstDialogDelay has elapsed the scene neither shows the skip button nor ticks
            // any step.
            if (sceneOpenTime < data.FirstDialogDelay)
            {
                return;
            }
                
            if (!this.skipButton.Visible)
            {
                this.skipButton.Visible = true;
            }
            // skip dialog(s) if button pressed
            bool skipInput = Soulcraft.Engine.InputHelper.AnyInput();

            // if skipInput:
            if (skipInput)
            {
                // no need to wait any longer, or at least guess the input has been used properly...
                WaitForInput = false;
                // only close scene when used from controller
                if (Input.GamePad.GetState(GamePadButton.GamePadX) == InputState.Released)
                {
                    // close scene!
                    Close();
                }
            }

            // skip all if prepared & time arrived, or return if no further dialogue available
            if (((data.AutoContinueTime > 0f) && (this.sceneOpenTime >= data.AutoContinueTime)) ||
                (skipInput && this.currentActiveSteps.Count <= 0))
            {
                // With AutoContinueTime 5 the scene closes on the first tick where sceneOpenTime
                // reaches 5, however many steps remain; 0 or less turns this off.
                Close();
                return;
            }

            // tick current messages, kick completed ones, and close scene if all are gone
            if (currentActiveSteps.Count > 0)
            {
                // RemoveAt followed by i-- keeps the loop on the element that shifted into slot i;
                // steps started by RunNextDialogStep are appended and ticked in the same pass.
                for (int i = 0; i < this.currentActiveSteps.Count; i++)
                {
                    this.currentActiveSteps[i].Tick();
                    if (this.currentActiveSteps[i].IsAtCenter)
                    {
                        RunNextDialogStep();
                    }
                    if (this.currentActiveSteps[i].IsFinished)
                    {
                        this.currentActiveSteps[i].Close();
                        this.currentActiveSteps.RemoveAt(i);
                        i--;
                        if (currentActiveSteps.Count <= 0)
                        {
                            Close();
                        }
                    }
                }
            }

            if (Input.ActiveDevice==DeviceType.GamePad && !InputNotificationElements.ContainsKey(skipButton))
            {
                InputNotificationElements.Add(skipButton, UIGamepadHandler.ActionButtonMaterials[(int)ActionButtonState.Skip]);
            }
        }

        protected override void DrawControl()
        {
            base.DrawControl();
            foreach (DialogStep step in this.currentActiveSteps)
            {
                step.Render();
            }

            // Share of the fade left, from 1 at open down to 0 at FadeInTime; e.g. FadeInTime 2
            // and 0.5 seconds open give 0.75, so the sine gets 67.5. Later the value is negative
            // and no overlay is drawn.
            float fadeLeft = (data.FadeInTime - this.sceneOpenTime) / data.FadeInTime;
            if (fadeLeft > 0f)
            {
                fadeLeft = MathHelper.Sin(fadeLeft * 90f);
                fadeMaterial.BlendColor = new Color(data.FadeFromBlack ? Color.Black : Color.White, fadeLeft);
                this.fadeMaterial.Draw(Screen.Area, Screen.Area);
            }
        }
    }
}
