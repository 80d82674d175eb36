using Delta.Utilities.Datatypes;
using Soulcraft.Controller;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Helpers;

namespace Soulcraft.AI.States.Pets
{
    /// <summary>
    /// The pet's idle state: the pet runs to souls and essences lying near its player, which it
    /// collects for the player, and follows the player when it falls behind.
    /// </summary>
    public class BasePetIdleState : State
    {
        /// <summary>
        /// The pet follows when it is farther than this from its player.
        /// </summary>
        public const float FollowDistance = 3f;

        /// <summary>
        /// Souls and essences this close to the player are collected.
        /// </summary>
        public const float CollectRange = 8f;

        public override void OnEntry()
        {
            Unit.MovementData = ControllerData.Zero;
        }

        public override void OnUpdate()
        {
            BasePet pet = Unit as BasePet;
            if (pet == null || pet.ParentLevel == null || pet.ParentLevel.Player == null)
            {
                return;
            }

            BaseUnit player = pet.ParentLevel.Player;
            BaseEntity collectable = null;
            float nearest = float.MaxValue;
            pet.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
            {
                if (entity is SoulEntity || entity is EssenceEntity)
                {
                    float distance = Vector.Distance(entity.Position, pet.Position);
                    if (distance < nearest)
                    {
                        nearest = distance;
                        collectable = entity;
                    }
                }
                return true;
            }, player.Position, CollectRange);

            if (collectable != null)
            {
                pet.TargetEntity = collectable;
                StateMachine.State = (int)UnitAIStates.Walk;
            }
            else if (Vector.Distance(pet.Position, player.Position) > FollowDistance)
            {
                pet.TargetEntity = player;
                StateMachine.State = (int)UnitAIStates.Walk;
            }
        }

        public override void OnExit()
        {
        }
    }

    /// <summary>
    /// The pet's walk state: runs straight to its target entity and goes idle when it got there
    /// or the target is gone.
    /// </summary>
    public class BasePetWalkState : State
    {
        /// <summary>
        /// The pet has reached its target within this distance.
        /// </summary>
        public const float ReachedDistance = 1.5f;

        public override void OnEntry()
        {
        }

        public override void OnUpdate()
        {
            BasePet pet = Unit as BasePet;
            BaseEntity targetEntity = pet != null ? pet.TargetEntity : null;
            if (targetEntity == null || targetEntity.ParentLevel == null)
            {
                StateMachine.State = (int)UnitAIStates.Idle;
                return;
            }

            Vector direction = targetEntity.Position - pet.Position;
            direction.Z = 0f;
            if (direction.Length <= ReachedDistance)
            {
                pet.TargetEntity = null;
                StateMachine.State = (int)UnitAIStates.Idle;
                return;
            }

            Unit.MovementData = new ControllerData(AngleHelper.AngleFromDirection(direction), 1f);
        }

        public override void OnExit()
        {
            Unit.MovementData = ControllerData.Zero;
        }
    }
}
