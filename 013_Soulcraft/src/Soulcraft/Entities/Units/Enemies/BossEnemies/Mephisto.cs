/*
 * Defines a demon boss that, when constructed, registers eight named animation groups in its own
 * set, adds two skills and sets its spawn, death, attack and hit sound names. The two shorter
 * constructors both pass zero vectors on to the three-argument one.
 */
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine.Animation;
using Soulcraft.Level;
using Soulcraft.Skills.ActiveSkills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using AnimationData = Delta.Rendering.Models.Animations.AnimationData;

namespace Soulcraft.Entities.Units.Enemies.BossEnemies
{
  public class Mephisto : Boss
  {
    /// <summary>
    /// Groups are keyed by name through a dictionary Add, so registering a second group under a
    /// name already present throws.
    /// </summary>
    private readonly AnimationGroupSet animationGroups = new AnimationGroupSet();

    public Mephisto():
      this(Vector.Zero, Vector.Zero)
    {
    }

    public Mephisto(Vector setPosition):
      this(setPosition, Vector.Zero)
    {
    }

    public Mephisto(Vector setPosition, Vector setOrientation):
      base("LuciferMedium", setPosition, setOrientation)
    {
      Race = UnitRace.Demon;
      IsBossUnit = true;
      helpArrowType = HelpArrowType.Navigation; 
      animationGroups.Add(new AnimationGroup("Run", new AnimationData(0, 35, true), true));
      animationGroups.Add(new AnimationGroup("Walk", new AnimationData(36, 71, true), true));
      // Groups built without an overridable flag end in the array constructor that passes false,
      // so Die, GetHit, Stun and Volcano cannot be overridden, like Attack, while Run, Walk and
      // Idle can.
      animationGroups.Add(new AnimationGroup("Die", new AnimationData(209, 284, false, IdleWaitTime)));
      animationGroups.Add(new AnimationGroup("Attack", new AnimationData(173, 208, false, IdleWaitTime), false));
      animationGroups.Add(new AnimationGroup("Idle", new AnimationData(72, 172, true), true));
      animationGroups.Add(new AnimationGroup("GetHit", new AnimationData(285, 300, false)));
      animationGroups.Add(new AnimationGroup("Stun", new AnimationData(301, 351, true, 0.0f)));
      animationGroups.Add(new AnimationGroup("Volcano", new AnimationData(352, 402, false)));

      SkillSystem.AddSkill(new VolcanoSkill(this));
      SkillSystem.AddSkill(new MephistoLineOfFireSkill(this));

      spawnSoundName = "enmy_efx_demon_lucifer_voice";
      dieSoundName = "enmy_efx_demon_die_lucifer";
      AttackSoundName = "wpn_emit_lucifer_melee";
      HitSoundName = "wpn_hit_steel_flesh_3";
    }

  }
}
