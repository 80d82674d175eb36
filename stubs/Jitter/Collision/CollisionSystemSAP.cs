// Stands in for the Jitter Physics 1 library: its sweep-and-prune collision system; Jitter2's dynamic tree does the work.
namespace Jitter.Collision
{
	public class CollisionSystemSAP : CollisionSystem
	{
	}
}
