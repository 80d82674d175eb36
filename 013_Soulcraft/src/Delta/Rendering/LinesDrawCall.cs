using System.Collections.Generic;
using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.ShaderFeatures;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Graphics;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Graphics;

namespace Delta.Rendering
{
	/// <summary>
	/// Colored lines, either in screen space or in the 3D world.
	/// </summary>
	internal class LinesDrawCall : DrawCall
	{
		private static readonly VertexFormat LineFormat = new VertexFormat(
			new VertexElement(VertexElementType.Position3D),
			new VertexElement(VertexElementType.Color));

		private static GeometryData lineData;
		private static Geometry lineGeometry;

		private readonly bool isScreenSpace;
		private readonly Matrix projection;
		private readonly List<Vector> points = new List<Vector>();
		private readonly List<Color> colors = new List<Color>();

		public LinesDrawCall(RenderLayer setLayer, bool setIsScreenSpace)
			: base(setLayer)
		{
			isScreenSpace = setIsScreenSpace;
			projection = isScreenSpace ? QuadsDrawCall.GetScreenProjection() : Screen.ViewProjection3D;
		}

		/// <summary>
		/// Gets the number of lines.
		/// </summary>
		public int NumberOfLines
		{
			get { return points.Count / 2; }
		}

		/// <summary>
		/// Adds a line between two points.
		/// </summary>
		public void AddLine(Vector start, Vector end, Color color)
		{
			points.Add(start);
			points.Add(end);
			colors.Add(color);
			colors.Add(color);
		}

		protected internal override void Render()
		{
			int vertexCount = points.Count;
			if (vertexCount == 0)
			{
				return;
			}

			if (lineData == null)
			{
				lineData = new GeometryData("<Lines>", vertexCount, LineFormat, vertexCount, false, true);
				lineGeometry = Geometry.Create(lineData);
			}

			lineData.ResetUsedVerticesAndIndices();
			lineData.AddNumberOfUsedVertices(vertexCount);
			lineData.AddNumberOfUsedIndices(vertexCount);
			for (int vertex = 0; vertex < vertexCount; vertex++)
			{
				lineData.SetVertexData(vertex, points[vertex], Point.Zero, colors[vertex], Vector.Zero, Vector.Zero);
				lineData.Indices[vertex] = (ushort)vertex;
			}
			lineData.HasDataChanged = true;

			ShaderFeatureFlags flags = ShaderFeatureFlags.NoTexturing | ShaderFeatureFlags.ColoredVertices;
			if (isScreenSpace)
			{
				flags |= ShaderFeatureFlags.UI2D;
			}
			Shader shader = Shader.Create(flags);
			Graphic.ActiveBlendMode = BlendMode.Translucency;
			shader.Render(delegate
			{
				shader.Set(ShaderUniformNames.WorldViewProj, projection);
				lineGeometry.Render(shader);
			});
		}
	}
}
