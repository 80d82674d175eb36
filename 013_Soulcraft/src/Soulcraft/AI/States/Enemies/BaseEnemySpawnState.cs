using BralaVan;
using Soulcraft.Controller;

namespace Soulcraft.AI.States.Enemies
{
    /// <summary>
    /// A freshly spawned enemy stands still while its spawn effect plays, then goes idle.
    /// </summary>
    public class BaseEnemySpawnState : BaseEnemyState
    {
        /// <summary>
        /// Seconds an enemy stands still after spawning.
        /// </summary>
        public const float SpawnDuration = 1.0f;

        private float spawnTime;

        /// <summary>
        /// Action called when entering this instance.
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            spawnTime = 0f;
            Unit.MovementData = ControllerData.Zero;
            Unit.AttackData = ControllerData.Zero;
        }

        /// <summary>
        /// Update for this state.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            spawnTime += Time.Delta;
            if (spawnTime >= SpawnDuration)
            {
                StateMachine.State = Idle;
            }
        }
    }
}
