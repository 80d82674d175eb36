/*
 * An internal demon tank that adds FireAuraSkill and then GolemMeeleSkill and names its spawn and
 * death sounds. Its LoadResources and GetPreloadData overrides only call the base versions, so its
 * resource loading and preload data match Tank's.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Multimedia;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Soulcraft.Skills.ActiveSkills.EnemySkills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.TankEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    internal class FireGolem : Tank
    {
		//constructor
        public FireGolem()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public FireGolem(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public FireGolem(Vector setPosition, Vector setOrientation)
			: base("FireGolem", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			// FireAuraSkill is added before GolemMeeleSkill, so it comes first of the two in
			// SkillSystem.
			SkillSystem.AddSkill(new FireAuraSkill(this));
			SkillSystem.AddSkill(new GolemMeeleSkill(this));
			
			//sound-stuff
			spawnSoundName = "Golem";
			dieSoundName = "GolemDie";
		}
		
		public override void LoadResources()
		{
			base.LoadResources();
		}
		
		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
		}
    }
}
