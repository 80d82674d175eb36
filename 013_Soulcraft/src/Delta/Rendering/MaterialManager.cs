using System;
using System.Collections.Generic;
using BralaVan.Dynamic;
using Delta.Graphics;
using Delta.Rendering.Enums;
using Delta.Utilities.Helpers;

namespace Delta.Rendering
{
	/// <summary>
	/// Collects the draw calls of a frame and renders them sorted by render layer: all calls of a
	/// lower layer before those of a higher one, and within one layer in the order they came.
	/// Rendering happens whenever the graphics module asks for it (before a render target is
	/// left and before the frame is shown). Also keeps the shaders materials use.
	/// </summary>
	public class MaterialManager : DynamicModule
	{
		private static MaterialManager instance;

		private readonly List<DrawCall>[] layers;
		private readonly Dictionary<string, Shader> shaders;

		/// <summary>
		/// Gets the material manager, creating it on first use.
		/// </summary>
		public static MaterialManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MaterialManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// The pass meshes are drawn for: the shadow pass draws only meshes that cast shadows.
		/// </summary>
		public static RenderPasses RenderPass { get; set; }

		static MaterialManager()
		{
			RenderPass = RenderPasses.ScenePass;
		}

		private MaterialManager()
			: base("MaterialManager", typeof(Graphic))
		{
			layers = new List<DrawCall>[Enum.GetValues(typeof(RenderLayer)).Length];
			for (int layer = 0; layer < layers.Length; layer++)
			{
				layers[layer] = new List<DrawCall>();
			}
			shaders = new Dictionary<string, Shader>();
			RenderToTexture.RenderingHook = Render;
		}

		/// <summary>
		/// Queues a call for the next Render.
		/// </summary>
		public void Add(DrawCall call)
		{
			layers[(int)call.Layer].Add(call);
		}

		/// <summary>
		/// Renders and removes all waiting calls, layer by layer.
		/// </summary>
		public void Render()
		{
			var sorted = new List<DrawCall>();
			foreach (List<DrawCall> calls in layers)
			{
				sorted.AddRange(calls);
				calls.Clear();
			}
			foreach (DrawCall call in sorted)
			{
				call.Render();
			}
		}

		/// <summary>
		/// Nothing runs per frame; rendering is driven by the graphics module.
		/// </summary>
		public override void Run()
		{
		}

		/// <summary>
		/// Gets the shader of the given content name, loaded once.
		/// </summary>
		internal Shader GetShader(string shaderName)
		{
			Shader shader;
			if (!shaders.TryGetValue(shaderName, out shader))
			{
				shader = Factory.Create<Shader>(shaderName);
				shaders.Add(shaderName, shader);
			}
			return shader;
		}

		/// <summary>
		/// Drops the loaded shaders; they are loaded again when next used.
		/// </summary>
		public void ReloadShaders()
		{
			shaders.Clear();
		}

		/// <summary>
		/// Releases the loaded shaders and, when asked, the loaded images.
		/// </summary>
		public static void FreeResources(bool freeImages)
		{
			if (instance != null)
			{
				instance.ReloadShaders();
			}

			if (freeImages)
			{
				var images = new List<Image>(Image.AllImages.Values);
				foreach (Image image in images)
				{
					image.Dispose();
				}
				Image.AllImages.Clear();
				Log.Info("Freed " + images.Count + " images.");
			}
		}
	}
}
