/*
 * Draws an on-screen knob for one active skill and layers a cooldown animation and an
 * energy-shortfall animation on it. Tick turns the remaining cooldown and the caster's missing
 * energy into animation frame indices. DrawControl then draws the knob, cooldown, frame and mana
 * layers in that order. Transparency changes reach the three extra materials as blend alpha.
 */
using BralaVan;
using Soulcraft.Skills;
using Delta.UserInterface.Materials;
using Delta.UserInterface.Base;
using Delta.InputSystem;
using Delta.UserInterface.LayoutProperties;
using Delta.Utilities.Datatypes;
using Delta.InputSystem.Interfaces;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// A SkillController that visualizes the cooldown and energy cost of a specific active skill.
	/// </summary>
	public class SkillController : SoulcraftController
	{
		private ActiveSkill skill = null;
		private Material knobFrameMaterial = null;
		private Material cooldownMaterial = null;
		private Material requiredManaMaterial = null;
		private ICaster caster = null;

		public override float Transparency
		{
			get
			{
				return base.Transparency;
			}
			set
			{
				// The base stores a transparency, and the materials get its inverse as alpha:
				// transparency 0.25 gives alpha 0.75 with the RGB kept.
				if (base.Transparency != value)
				{
					base.Transparency = value;
					float transparency = 1f - base.Transparency;

					if (knobFrameMaterial != null)
						knobFrameMaterial.BlendColor = new Color(knobFrameMaterial.BlendColor, transparency);
					if (cooldownMaterial != null)
						cooldownMaterial.BlendColor = new Color(cooldownMaterial.BlendColor, transparency);
					if (requiredManaMaterial != null)
						requiredManaMaterial.BlendColor = new Color(requiredManaMaterial.BlendColor, transparency);
				}
			}
		}

		/// <summary>
		/// A null skill gives the base an empty material name, and DrawControl then draws nothing.
		/// </summary>
		public SkillController(ICaster setCaster, ActiveSkill skill) : base(false, "", skill != null ? skill.MaterialName : "", false)
		{
			caster = setCaster;

			this.skill = skill;

			// All three overlay materials start at the alpha from Setup.ContollerVisibility.
			knobFrameMaterial = new Material("MagicNormal")
			{
				BlendColor = new Color(1f, 1f, 1f, Setup.ContollerVisibility)
			};
			cooldownMaterial = new Material("MainfightAnimationCharge")
			{
				BlendColor = new Color(1f, 1f, 1f, Setup.ContollerVisibility)
			};
			requiredManaMaterial = new Material("MagicAnimationMana")
			{
				BlendColor = new Color(1f, 1f, 1f, Setup.ContollerVisibility)
			};
		}



		protected override void Tick()
		{
			base.Tick();

			if (skill != null && knobFrameMaterial != null)
			{
				if (skill.Cooldown > 0f)
				{
					// Frames run backward from the remaining fraction. With 10 frames and 3 of 6
					// seconds left, the index is 9-(int)(0.5*9)=5; a finished cooldown shows the
					// last frame.
					cooldownMaterial.CustomAnimationIndex = cooldownMaterial.AnimationFrameCount - 1 - (int)((skill.RemainingCooldown / skill.Cooldown) * (cooldownMaterial.AnimationFrameCount - 1));
				}
				if (skill.EnergyCost > 0f)
				{
					float energyWarningPercentage = 0f;
					if (caster.Energy < skill.EnergyCost)
					{
						// Shortfall is the energy still missing. With cost 40, energy 10 and 10
						// frames, the index is (int)(30/40*9)=6; enough energy gives frame 0.
						energyWarningPercentage = skill.EnergyCost - caster.Energy;
					}
					requiredManaMaterial.CustomAnimationIndex = (int)((energyWarningPercentage / (float)skill.EnergyCost) * (requiredManaMaterial.AnimationFrameCount - 1));
				}
				else
					requiredManaMaterial.CustomAnimationIndex = 0;
			}
		}

		protected override void DrawControl()
		{
			if (skill == null)
				return;
			base.DrawControl();

			if (DrawController && knobFrameMaterial != null)
			{
				// this is for not disturbing the animation
				Rectangle knobFrameDrawArea = new Rectangle(
					StartPosition.X + direction.X - KnobSize.WidthHalf,
					StartPosition.Y + direction.Y - KnobSize.HeightHalf,
					KnobSize.Width,
					KnobSize.Height);

				// make the knob smaller than its frame
				Rectangle knobDrawArea = new Rectangle(Point.Zero,
					knobFrameDrawArea.Size * 0.657142f);
				// Centers the reduced knob, about 66% of the frame's size, inside the frame.
				knobDrawArea.Center = knobFrameDrawArea.Center;

				knobMaterial.Draw(knobDrawArea, ClipArea);

				// The cooldown layer appears only while time remains, so a ready skill shows the
				// bare knob.
				if (skill != null && skill.RemainingCooldown > 0f)
				{
					// the cooldown animation is drawn over the knob area
					cooldownMaterial.Draw(knobDrawArea, ClipArea);
				}
				// Frame and mana layers are drawn last, on the full frame area, so they sit over
				// the knob and cooldown.
				knobFrameMaterial.Draw(knobFrameDrawArea, ClipArea);
				requiredManaMaterial.Draw(knobFrameDrawArea, ClipArea);
			}
		}
	}
}
