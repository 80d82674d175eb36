/*
 * Marks a place where players spawn, adding only a narrower, taller picking box to the base
 * entity.
 */
using Android.Runtime;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Entities
{
    /// <summary>
    /// This entity is mark a spawnpoint for players
    /// </summary>
    [Preserve(AllMembers = true)]
    public class PlayerSpawnPoint : BaseEntity
    {
        public PlayerSpawnPoint() : this(Vector.Zero, Vector.Zero) { }

        public PlayerSpawnPoint(Vector setPosition) : this(setPosition, Vector.Zero) { }

        public PlayerSpawnPoint(Vector setPosition, Vector setOrientation)
            : base(setPosition, setOrientation)
        {
            // Applied after the base constructor built the default box. The dirty flags it left
            // set make the next CalculateDrawMatrix use this size and the UnitZ offset.
            pickingBoxSize = new Vector(1, 1, 2);
            pickingBoxOffset = Vector.UnitZ;
        }
    }
}
