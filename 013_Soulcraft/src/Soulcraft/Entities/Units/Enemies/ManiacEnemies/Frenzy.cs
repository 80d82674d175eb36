/*
 * A demon maniac whose extra skill starts disabled. Tick switches it on once the accumulated
 * Time.Delta passes 7.5, and until then keeps the model's emissive color black.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.ManiacEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Frenzy : Maniac
    {
		private float livingTime = 0.0f;
		
		//constructor
        public Frenzy()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Frenzy(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Frenzy(Vector setPosition, Vector setOrientation)
			: base("Hagger", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new TimeDestructSkill(this));
			// Index 1 is the skill that Tick enables later; it stays off until livingTime passes
			// 7.5.
			SkillSystem.Skills[1].Enabled = false;
			DisableRunAnimation = true;
			
			//sound-stuff
			spawnSoundName = "enmy_efx_demon_scream_firemage";
			dieSoundName = "enmy_efx_demon_scream_resurrector";
			AttackSoundName = "wpn_emit_hellhound_bite";
			HitSoundName = "";
		}
		
		public override void Tick()
		{
			base.Tick();
			if(ParentLevel != null && !IsDead)
			{
				livingTime += Time.Delta;
				// The test is strictly greater than: with a Delta of 0.5, livingTime reaches 7.5
				// on the 15th tick and the skill is enabled on the 16th.
				if(livingTime > 7.5f)
				{
					SkillSystem.Skills[1].Enabled = true;
				}
				else
				{
					Model.EmissiveColor = PreciseColor.Black;
				}
			}
		}
    }
}
