using System;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Tests.Engine;
using Xunit;

namespace Soulcraft.Tests.World
{
	[Collection("Engine")]
	public class PathfinderTests
	{
		[Fact]
		public void ThePathGoesTheShortestWayThroughTheGapOfAWall()
		{
			new HostSteps();
			// An 8 × 8 grid of nodes one apart; the wall at x = 4 leaves only the top row open.
			Pathfinder pathfinder = new Pathfinder(1);
			for (int x = 0; x < 8; x++)
			{
				for (int y = 0; y < 8; y++)
				{
					if (x != 4 || y == 7)
					{
						pathfinder.AddNode(new PathNode(new Vector(x, y, 0)));
					}
				}
			}
			pathfinder.ProcessNodes();

			PathNode[] path = pathfinder.Find(new Vector(0, 0, 0), new Vector(7, 0, 0));
			Assert.Equal(new Vector(0, 0, 0), path[0].Position);
			Assert.Contains(path, node => node.Position == new Vector(4, 7, 0));
			// The path leads up to the end node and leaves it out.
			float length = Vector.Distance(path[path.Length - 1].Position, new Vector(7, 0, 0));
			for (int i = 1; i < path.Length; i++)
			{
				Assert.True(path[i].Position.X != 4 || path[i].Position.Y == 7);
				length += Vector.Distance(path[i - 1].Position, path[i].Position);
			}
			// Four diagonal and three straight steps up to the gap, three diagonal and four straight ones down.
			Assert.Equal(7 * (float)Math.Sqrt(2) + 7, length, 3);
		}
	}
}
