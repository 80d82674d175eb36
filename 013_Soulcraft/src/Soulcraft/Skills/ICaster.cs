/*
 * Contract for anything that casts skills. It extends the network object contract with transform
 * and movement data, energy and health limits, buff properties, team, race, level and target. It
 * also carries callbacks for skill changes and completion, for charge sounds, and for gaining or
 * spending energy. Through ParentLevel, SkillSystem and Model, a caster links its skills to the
 * level and to its rendered model.
 */
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Controller;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Multiplayer;

namespace Soulcraft.Skills
{
    /// <summary>
    /// Provides a default interface for all skill users.
    /// </summary>
    public interface ICaster : INetworkObject
    {
        SoulcraftLevel ParentLevel { get; }

        BaseUnit Unit { get; }

        Vector Position { get; set; }
        Vector Scale { get; set; }
        /// <summary>
        /// Direction has only a getter here, unlike Position, Scale and Orientation, so callers
        /// going through this interface cannot set it.
        /// </summary>
        Vector Direction { get; }
        Vector Orientation { get; set; }

        ControllerData MovementData { get; set; }
        Vector GroundNormalBelowEntity { get; }

        float Energy { get; }
        float MaxEnergy { get; }
        float MaxHealthUnbuffed { get; }

        float MoveSpeed { get; }

        BuffProperties BuffProperties { get; }
        bool IsDead { get; }
        bool IsEnemy { get; }
        UnitTeam Team { get; }
        UnitRace Race { get; }

        /// <summary>
        /// Gets the level.
        /// </summary>
        /// <value>The level.</value>
        int Level { get; }
        float AttackAnimationDamageDelay { get; set; }

        /// <summary>
        /// Gets or sets the target unit.
        /// </summary>
        /// <value>The target unit.</value>
        BaseUnit TargetUnit { get; set; }

        SkillSystem SkillSystem { get; }

        Model Model { get; }

        void PlayChargeSound();
        void SkillChanged(ActiveSkill skill);
        void SkillFinished(ActiveSkill skill);

        void KeepAttackAngle();

        void IncreaseEnergy(float energy);
        /// <summary>
        /// Only this overload takes a showNumber flag, so what the single-argument form does about
        /// display is left to each implementer.
        /// </summary>
        void IncreaseEnergy(float energy, bool showNumber);

        void ReduceEnergy(float energyCosts);
    }
}
