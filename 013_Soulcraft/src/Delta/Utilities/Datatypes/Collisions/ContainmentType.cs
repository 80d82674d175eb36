/*
 * Gives the result of a containment test: Disjoint (0), Contains or Intersects.
 */
namespace Delta.Utilities.Datatypes.Collisions
{
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects
    }
}
