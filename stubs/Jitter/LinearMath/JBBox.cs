// Stands in for the Jitter Physics 1 library: its axis aligned bounding box.
namespace Jitter.LinearMath
{
	public struct JBBox
	{
		public JVector Min;
		public JVector Max;
	}
}
