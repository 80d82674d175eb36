/*
 * A demon tank spider that lays lava webs and makes its model glow. While it is alive, Tick pulses
 * the emissive color every frame and copies it into r, g and b. After death, Tick fades those
 * stored channels down.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.Engine;

namespace Soulcraft.Entities.Units.Enemies.MageEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    internal class LavaSpider : Tank
    {
		/// <summary>
		/// Last emissive channels written while alive, so the death fade starts from the color the
		/// spider had when it died.
		/// </summary>
		float r = 0.0f;
		float g = 0.0f;
		float b = 0.0f;
		
		//constructor
        public LavaSpider()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public LavaSpider(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public LavaSpider(Vector setPosition, Vector setOrientation)
			: base("LavaSpider", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new LavaWebSkill(this));

			//sound-stuff
			spawnSoundName = "Spider";
			dieSoundName = "SpiderDie";
		}
		
		public override void Tick()
		{
			base.Tick();
			if(Model != null)
			{
				if(!IsDead)
				{
					float from = 0.2f;
					// Cos runs from -1 to 1, so lower sweeps 0.2 to 0.6: at Cos = -1 it is 0 * 0.4
					// + 0.2 = 0.2, and at Cos = 1 it is 1.0 * 0.4 + 0.2 = 0.6.
					float lower = (MathHelper.Cos(Time.Milliseconds * 0.3f) + 1.0f) * 0.5f * 0.4f + from;
					
					Model.EmissiveColor = new PreciseColor(1.0f, lower, 1.0f, 0.0f);
					r = Model.EmissiveColor.RedFloat;
					g = Model.EmissiveColor.GreenFloat;
					b = Model.EmissiveColor.BlueFloat;
				}
				else
				{
					// Each channel drops by 0.4 per unit of Time.Delta and never goes below
					// IdleWaitTime; for example, a Delta of 0.1 takes 1.0 to 0.96.
					float delta = Time.Delta * 0.4f;
					r = MathHelper.Max(IdleWaitTime, r-delta);
					g = MathHelper.Max(IdleWaitTime, g-delta);
					b = MathHelper.Max(IdleWaitTime, b-delta);
					Model.EmissiveColor = new PreciseColor(r, g, b, 0.0f);
				}
			}
		}
    }
}
