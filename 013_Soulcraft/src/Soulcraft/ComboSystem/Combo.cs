using BralaVan;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Skills;

namespace Soulcraft.ComboSystem
{
	/// <summary>
	/// The combo of a player. A melee combo that the player finishes, by pressing attack for its
	/// last strike, counts one combo hit. Combo hits that follow each other within ComboTime
	/// build up the combo; every RageHitCount hits start the rage mode for RageTime seconds. When
	/// the time for the next hit runs out, the combo is missed and starts again.
	/// </summary>
	public class Combo
	{
		#region Constants
		public const float ComboTime = 10f;
		public const float MissedTime = 2f;
		public const int RageHitCount = 5;
		public const float RageTime = 10f;
		#endregion

		#region Fields
		/// <summary>
		/// Seconds left to land the next combo hit.
		/// </summary>
		public float nextComboTimer;

		/// <summary>
		/// Seconds left of the rage mode.
		/// </summary>
		public float critHitRageTimer;

		private readonly BasePlayer player;
		private bool attackPressed;
		private float missedTimer;
		#endregion

		#region Properties
		public int ComboHitCount { get; private set; }

		/// <summary>
		/// Above zero while the rage mode runs: the number of rage steps reached in this combo.
		/// </summary>
		public int RageMode { get; private set; }

		/// <summary>
		/// True from the press that counted a combo hit until the next melee combo begins.
		/// </summary>
		public bool HasComboCountChanged { get; private set; }

		public bool IsComboActive
		{
			get { return ComboHitCount > 0 && nextComboTimer > 0; }
		}

		public bool IsComboMissed
		{
			get { return missedTimer > 0; }
		}
		#endregion

		public Combo(BasePlayer setPlayer)
		{
			player = setPlayer;
		}

		/// <summary>
		/// Called each frame with the state of the attack button.
		/// </summary>
		public void ProcessAttackPressed(bool pressed)
		{
			MeeleSkill meeleSkill = player.SkillSystem.Skills[0] as MeeleSkill;
			bool onLastAttack = meeleSkill != null && meeleSkill.IsLastAttackIndex;
			if (!onLastAttack)
			{
				HasComboCountChanged = false;
			}
			else if (pressed && !attackPressed && !HasComboCountChanged)
			{
				HasComboCountChanged = true;
				ComboHitCount++;
				nextComboTimer = ComboTime;
				missedTimer = 0;
				if (ComboHitCount % RageHitCount == 0)
				{
					RageMode = ComboHitCount / RageHitCount;
					critHitRageTimer = RageTime;
				}
			}

			attackPressed = pressed;
		}

		public void Update()
		{
			if (nextComboTimer > 0)
			{
				nextComboTimer -= Time.Delta;
				if (nextComboTimer <= 0)
				{
					ComboHitCount = 0;
					missedTimer = MissedTime;
				}
			}

			if (missedTimer > 0)
			{
				missedTimer -= Time.Delta;
			}

			if (critHitRageTimer > 0)
			{
				critHitRageTimer -= Time.Delta;
				if (critHitRageTimer <= 0)
				{
					RageMode = 0;
				}
			}
		}

		public void ResetCombo()
		{
			ComboHitCount = 0;
			RageMode = 0;
			HasComboCountChanged = false;
			nextComboTimer = 0;
			critHitRageTimer = 0;
			missedTimer = 0;
		}
	}
}
