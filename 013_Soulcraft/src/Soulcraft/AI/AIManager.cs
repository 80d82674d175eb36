/*
 * Keeps one lazily created shared instance that records a single target unit and a list of enemy
 * units with no duplicates.
 */
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units;
using System.Collections.Generic;

namespace Soulcraft.AI
{
    public class AIManager
    {
        private static AIManager ai;

        private List<BaseUnit> enemies;
        private BaseUnit target;

        /// <summary>
        /// The instance is created on first access. The constructor is public, so separate
        /// instances can still be made.
        /// </summary>
        public static AIManager Instance
        {
            get
            {
                if (ai == null)
                {
                    ai = new AIManager();
                }

                return ai;
            }
        }

        public AIManager()
        {
            enemies = new List<BaseUnit>();
            target = null;
        }

        /// <summary>
        /// Replaces any earlier target. Passing null clears it.
        /// </summary>
        public void AddTarget(BaseUnit setTarget)
        {
            target = setTarget;
        }

        /// <summary>
        /// The Contains check stores the same enemy only once, however often it is added.
        /// </summary>
        public void AddEnemy(BaseEnemy newEnemy)
        {
            if (!enemies.Contains(newEnemy))
            {
                enemies.Add(newEnemy);
            }
        }

        public void Tick()
        {
        }
    }
}
