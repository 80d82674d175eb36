/*
 * A square button bound to one GuardianSpirit, using the guardian's material for its default,
 * pressed and hovered states. Each Tick reads the guardian and updates the label, tint and scale.
 * An AI-controlled guardian makes the button pulse. An activatable guardian shows it plain.
 * Otherwise the button is greyed and shows the remaining cooldown.
 */
using System.Diagnostics.CodeAnalysis;

using Delta;
using Soulcraft.Guardian;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using BralaVan;
using Delta.UserInterface.Base;

namespace Soulcraft.UI.Buttons
{
    /// <summary>
    /// Button to activate a guardian spirit.
    /// </summary>
    public class ActivateGuardianButton : UI.Buttons.BaseButton
	{
        /// <summary>
        /// Set once in the constructor; Tick reads it on every frame.
        /// </summary>
        private GuardianSpirit guardianSpirit;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="guardian">GuardianSpirit which can be activated by this button</param>
        public ActivateGuardianButton(GuardianSpirit guardian)
            : this(guardian, false)
        {
        }


        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="guardian">GuardianSpirit which can be activated by this button</param>
        /// <param name="constructFromContent">Should the instance be constructed from content?</param>
        public ActivateGuardianButton(GuardianSpirit guardian, bool constructFromContent)
            : base( constructFromContent )
        {
            guardianSpirit = guardian;
            // The side length scales with Setup.HudSize, so both dimensions grow together.
            this.Size = new Size( 0.107421875f * Setup.HudSize, 0.107421875f * Setup.HudSize);
            // Only these three materials take the guardian's material name; the disabled material
            // is not renamed here.
            this.DefaultMaterial.Name = guardian.MaterialName;
            this.PressedMaterial.Name = guardian.MaterialName;
            this.HoveredMaterial.Name = guardian.MaterialName;
            this.HandleInput = true;

            this.ButtonLabel.Visible = false;
            this.ButtonLabel.Text = "";
            this.ButtonLabel.FontColor = Delta.Utilities.Datatypes.Color.White;
            this.ButtonLabel.FontSize = 28;
        }


        /// <summary>
        /// The checks run in order, so the AI-controlled case wins even when the guardian could
        /// also be activated.
        /// </summary>
        protected override void Tick()
        {
            base.Tick();
            // With no bound guardian, only the base Tick runs and the button keeps its last look.
            if (guardianSpirit != null)
            {
                if (this.guardianSpirit.AIControlled)
                {
                    this.ButtonLabel.Visible = false;
                    this.DefaultMaterial.BlendColor = Color.White;
                    // Sine stays within -1 to 1, so the scale oscillates between 0.8 and 1.2 as
                    // time advances.
                    this.Scale = 1.0f + MathHelper.Sin(Time.Milliseconds / 10) * 0.2f;
                }
                else if (this.guardianSpirit.CanActivate)
                {
                    this.ButtonLabel.Visible = false;
                    this.DefaultMaterial.BlendColor = Color.White;
                    this.Scale = 1.0f;
                }
                else
                {
                    this.ButtonLabel.Visible = true;
                    this.DefaultMaterial.BlendColor = Color.Grey;
                    // The cast truncates the cooldown, e.g. 3.7 is shown as "3".
                    this.ButtonLabel.Text = ((int)guardianSpirit.RemainingCooldown).ToString();
                    this.Scale = 1.0f;
                }
            }
        }
	}
}
