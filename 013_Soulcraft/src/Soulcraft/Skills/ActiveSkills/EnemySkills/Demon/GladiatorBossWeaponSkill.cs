/*
 * Melee boss skill using the "SlashFMesh" slash mesh; the parameterless constructor sets the mesh
 * twice because it chains to the other constructor.
 */
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Skills;
using Soulcraft.UI;
namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	class GladiatorBossWeaponSkill : MeeleSkill
	{
		public GladiatorBossWeaponSkill () : this (null)
		{
			SlashEffectMeshName = "SlashFMesh";
		}

		public GladiatorBossWeaponSkill (BaseUnit setCaster) : base (TrackingType.Meele, "GladiatorBossWeaponSkill", setCaster, UnitRace.Demon)
		{
			SlashEffectMeshName = "SlashFMesh";
		}
	}
}
