using System.Collections.Generic;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Soulcraft.Engine;
using Xunit;

namespace Soulcraft.Tests.Rendering
{
	[Collection("Engine")]
	public class DrawOrderTests
	{
		/// <summary>
		/// A draw call that notes when it is rendered.
		/// </summary>
		private class NotedCall : DrawCall
		{
			private readonly List<string> rendered;
			private readonly string name;

			public NotedCall(RenderLayer layer, string setName, List<string> setRendered)
				: base(layer)
			{
				name = setName;
				rendered = setRendered;
			}

			protected override void Render()
			{
				rendered.Add(name);
			}
		}

		[Fact]
		public void DrawCallsRenderLayerByLayerInTheOrderTheyCame()
		{
			MaterialManager manager = MaterialManager.Instance;
			var rendered = new List<string>();
			manager.Add(new NotedCall(RenderLayer.Overlay, "overlay", rendered));
			manager.Add(new NotedCall(RenderLayer.Background, "background", rendered));
			manager.Add(new NotedCall(RenderLayer.UI, "first ui", rendered));
			manager.Add(new NotedCall(RenderLayer.UI, "second ui", rendered));

			manager.Render();
			Assert.Equal(new[] { "background", "first ui", "second ui", "overlay" }, rendered);

			// Rendered calls are gone; the next frame starts empty.
			manager.Render();
			Assert.Equal(4, rendered.Count);
		}

		[Fact]
		public void APreloadedWeaponDrawsInTheNormalLayerAndOnlyItsShadowMaterialWritesDepth()
		{
			Settings.UseAdvancedShaderFeatures = true;
			// Gathered, the preload's draw is not left for the next render.
			Mesh.IsGatherMode = true;
			Preloader.PreloadMesh("Sword01");
			Mesh.IsGatherMode = false;
			Mesh.DrawCallList.Clear();

			Mesh sword = Mesh.Cache.Get("Sword01");
			Assert.Equal(RenderLayer.Normal, sword.Material.DrawLayer);
			Assert.Equal(RenderLayer.NormalWithDepth, sword.AddtionalPassMaterials[RenderPasses.ShadowPass].DrawLayer);
		}
	}
}
