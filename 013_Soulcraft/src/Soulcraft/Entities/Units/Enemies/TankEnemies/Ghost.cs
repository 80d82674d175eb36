/*
 * A demon tank that attacks with ShadowManAttackSkill and carries a shield buff. LoadResources
 * builds and activates the ShieldBuff once the base resources have loaded. GetPreloadData creates
 * a matching ShieldBuff that is never activated, used only to report what the buff needs
 * preloaded.
 */
using BralaVan;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Soulcraft.AttributeModifiers.AttributeBuffs;

namespace Soulcraft.Entities.Units.Enemies.TankEnemies
{
	[Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class Ghost : Tank
    {
		//constructor
        public Ghost()
            :this(Vector.Zero, Vector.Zero)
		{
		}
        public Ghost(Vector setPosition)
			: this(setPosition, Vector.Zero)
		{
		}
        public Ghost(Vector setPosition, Vector setOrientation)
			: base("Ghost", setPosition, setOrientation)
        {
			Race = UnitRace.Demon;
			
			SkillSystem.AddSkill(new ShadowManAttackSkill(this));

			//sound-stuff
			spawnSoundName = "ghost_iam_here";
			dieSoundName = "enmy_efx_demon_die_snapper";
			AttackSoundName = "enmy_efx_demon_scream_snapper";
			HitSoundName = "wpn_hit_big_chain";
			
			ShadowMaterialName = "";
		}
		
		public override void LoadResources()
		{
			base.LoadResources();

            // All shield settings are applied before Activate so the buff starts with them; each
            // LoadResources call creates and activates a new buff.
            ShieldBuff shielding = new ShieldBuff(this, "StormShield", "StormShieldBreak");
            shielding.IsReactivating = true;
            shielding.Modifier = 0.25f;
            shielding.ReactivationTime = 3.0f;
            shielding.ResetTimeOnHit = true;
            shielding.ShieldColor = new Color(1.0f, 1.0f, 0.4f);
            shielding.ShieldReductionColor = new Color(1.0f, 1.0f, 0.7f);
            shielding.ShieldDeactivateSound = "";
			
			shielding.Activate(this);
		}
		
		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			
			// Uses the same effect names as LoadResources, so the preloaded data covers the shield
			// that will be activated.
			ShieldBuff shielding = new ShieldBuff(this, "StormShield", "StormShieldBreak");
			shielding.GetPreloadData(data);
		}
    }
}
