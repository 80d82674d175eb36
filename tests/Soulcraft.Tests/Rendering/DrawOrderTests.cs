using System.Collections.Generic;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Xunit;

namespace Soulcraft.Tests.Rendering
{
	public class DrawOrderTests
	{
		[Fact]
		public void DrawCallsRenderLayerByLayerInTheOrderTheyCame()
		{
			MaterialManager manager = MaterialManager.Instance;
			var area = new Rectangle(0.1f, 0.2f, 0.3f, 0.2f);
			new Material2DColored(Color.Red) { DrawLayer = RenderLayer.Overlay }.Draw(area);
			new Material2DColored(Color.Green) { DrawLayer = RenderLayer.Background }.Draw(area);
			new Material2DColored(Color.Blue) { DrawLayer = RenderLayer.UI }.Draw(area);
			new Material2DColored(Color.Yellow) { DrawLayer = RenderLayer.UI }.Draw(area);

			var layers = new List<RenderLayer>();
			foreach (DrawCall call in manager.GetSortedDrawCalls())
			{
				layers.Add(call.Layer);
			}
			Assert.Equal(new[] { RenderLayer.Background, RenderLayer.UI, RenderLayer.UI, RenderLayer.Overlay },
				layers);
		}
	}
}
