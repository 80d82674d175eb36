/*
 * A demon maniac that detonates when a countdown runs out. Spawn sets lifetime to MaxLifetime.
 * Tick subtracts Time.Delta while the unit is active and activates the Amulet-slot skill at its
 * position once lifetime drops below zero. OnDeathDirect sets lifetime to -1 to end the countdown
 * at once.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Xml;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Engine;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;

namespace Soulcraft.Entities.Units.Enemies.ManiacEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Spiderling : Maniac
    {
		//constants
		public const float MaxLifetime = 4.5f;
		//variables
		private float lifetime = 0.0f;
		
		//constructor
        public Spiderling()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Spiderling(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Spiderling(Vector setPosition, Vector setOrientation)
			: base("Spiderling", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
			
			SkillSystem.RemoveDefaultWeaponSkill();
			SkillSystem.AddSkill(new ToxicExplodeSkill(this));
			
			//sound-stuff
			spawnSoundName = "Spiderling";
			dieSoundName = "SpiderlingDie";
		}
		
		public override void Spawn()
		{
			base.Spawn();
			lifetime = MaxLifetime;
		}
		
		public override void Tick()
		{
			base.Tick();
			if(IsActive)
			{
				lifetime -= Time.Delta;
				// The check is below zero, not at zero: counting down from 4.5 with a Delta of
				// 0.5, lifetime is 0 after nine ticks and triggers on the tenth. The skill is
				// requested again on every later active tick.
				if(lifetime < 0.0f)
				{
					SkillSystem.ActivateSkill(EquipmentType.Amulet, Position);
				}
			}
		}

        public override void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            base.OnDeathDirect(killer, damage);
			lifetime = -1.0f;
        }
		
		public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
			return base.SaveToXml(parentNode, info);
		}

        public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
			base.LoadFromXml(node, info);
		}
    }
}
