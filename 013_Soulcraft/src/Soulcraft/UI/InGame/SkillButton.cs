using Delta.UserInterface.Base;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// HUD button of one of the player's skills: the skill's icon with its cooldown running over it
	/// and a warning while the player lacks the energy for it. The skill itself is used through the
	/// input system, which reads the button as pressed.
	/// </summary>
	[HideFromEditor]
	public class SkillButton : BaseButton
	{
		private readonly ICaster caster;
		private readonly ActiveSkill skill;
		private Material cooldownMaterial;
		private Material requiredManaMaterial;

		public override float Transparency
		{
			get
			{
				return base.Transparency;
			}
			set
			{
				base.Transparency = value;
				float alpha = 1f - base.Transparency;
				cooldownMaterial.BlendColor = new Color(cooldownMaterial.BlendColor, alpha);
				requiredManaMaterial.BlendColor = new Color(requiredManaMaterial.BlendColor, alpha);
			}
		}

		/// <summary>
		/// Without a skill the button shows nothing.
		/// </summary>
		public SkillButton(ICaster setCaster, ActiveSkill setSkill) : base(false)
		{
			caster = setCaster;
			skill = setSkill;

			SoundName = "";
			ButtonLabel.Text = "";
			DefaultMaterial = skill != null ? new Material(skill.MaterialName) : null;
			HoveredMaterial = null;
			PressedMaterial = new Material("MagicNormal");
			DisabledMaterial = null;
			cooldownMaterial = new Material("MainfightAnimationCharge");
			requiredManaMaterial = new Material("MagicAnimationMana");
		}

		protected override void Tick()
		{
			base.Tick();

			if (skill == null)
			{
				return;
			}

			if (skill.Cooldown > 0f)
			{
				// The animation runs backwards from the remaining time and reaches its last frame
				// when the skill is ready.
				cooldownMaterial.CustomAnimationIndex = cooldownMaterial.AnimationFrameCount - 1 -
					(int)((skill.RemainingCooldown / skill.Cooldown) * (cooldownMaterial.AnimationFrameCount - 1));
			}

			float missingEnergy = 0f;
			if (skill.EnergyCost > 0f && caster.Energy < skill.EnergyCost)
			{
				missingEnergy = skill.EnergyCost - caster.Energy;
			}
			requiredManaMaterial.CustomAnimationIndex = skill.EnergyCost > 0f ?
				(int)((missingEnergy / skill.EnergyCost) * (requiredManaMaterial.AnimationFrameCount - 1)) : 0;
		}

		protected override void DrawControl()
		{
			if (skill == null)
			{
				return;
			}

			base.DrawControl();

			if (skill.RemainingCooldown > 0f)
			{
				cooldownMaterial.Draw(DrawArea, ClipArea);
			}
			requiredManaMaterial.Draw(DrawArea, ClipArea);
		}
	}
}
