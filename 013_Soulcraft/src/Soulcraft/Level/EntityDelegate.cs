using Soulcraft.Engine;
using Soulcraft.Entities;

namespace Soulcraft.Level
{
    /// <summary>
    /// Work with a BaseEntity
    /// </summary>
    /// <param name="entity">
    /// Some entity
    /// </param>
    /// <returns>Continue or not</returns>
    public delegate bool EntityDelegate(BaseEntity entity);
}
