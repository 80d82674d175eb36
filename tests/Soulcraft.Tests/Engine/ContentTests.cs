using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.ContentSystem.Xml;
using Delta.Utilities.Datatypes;
using System.Threading.Tasks;
using Xunit;

namespace Soulcraft.Tests.Engine
{
	[Collection("Engine")]
	public class ContentTests
	{
		[Fact]
		public void NamesInTheContentIndexLoadTheirFileAndOtherNamesTheFallback()
		{
			new HostSteps();
			var settings = new XmlContent("Settings");
			Assert.Equal("English", settings.XmlData.GetChild("Language").Value);

			var unknown = new XmlContent("NoSuchContent");
			Assert.Equal("NoSuchContent", unknown.Name);
			Assert.Null(unknown.XmlData);
		}

		[Fact]
		public void ACylinderHasABottomCapAndATopCap()
		{
			GeometryData cylinder = GeometryData.CreateCylinder(VertexFormat.Position3DTextured, 2, 1, Color.White);
			// 64 side vertices, then 32 for the bottom cap and 32 for the top cap.
			Assert.Equal(-1f, cylinder.GetPosition(64).Z);
			Assert.Equal(1f, cylinder.GetPosition(96).Z);
			Assert.Contains((ushort)127, cylinder.Indices);
		}

		[Fact]
		public void ATexturedCubeKeepsEachCornerAtItsVertex()
		{
			GeometryData cube = GeometryData.CreateCube(VertexFormat.Position3DTextured, 2, 2, 2);
			Assert.Equal(new Vector(1, -1, 1), cube.GetPosition(1));
			Assert.Equal(new Vector(-1, 1, -1), cube.GetPosition(7));
		}

		[Fact]
		public void AMeshAddedTwiceIsPlacedAtEachOffsetAndKeepsItsOwnPositions()
		{
			GeometryData plane = GeometryData.CreatePlane(VertexFormat.Position3DTextured, 2, 2);
			var merged = new GeometryData("Merged", 8, VertexFormat.Position3DTextured, 12, false, false);
			merged.AddMeshGeometry(plane, new Vector(10, 0, 0));
			merged.AddMeshGeometry(plane, new Vector(0, 10, 0));
			Assert.Equal(new Vector(9, 1, 0), merged.GetPosition(0));
			Assert.Equal(new Vector(-1, 11, 0), merged.GetPosition(4));
			Assert.Equal(new Vector(-1, 1, 0), plane.GetPosition(0));
		}

		[Fact]
		public void AnEmptyDynamicGeometryGrowsToTheVerticesAndIndicesAdded()
		{
			var data = new GeometryData("Empty", 0, VertexFormat.Position3DTextured, 0, false, false);
			Assert.True(Task.Run(delegate { data.AddNumberOfUsedVertices(4); data.AddNumberOfUsedIndices(6); }).Wait(5000));
			data.SetVertexData(3, Vector.UnitX, Point.Zero);
			Assert.Equal(Vector.UnitX, data.GetPosition(3));
			Assert.True(data.Indices.Length >= 6);
		}

		[Fact]
		public void ACapsuleRingLiesBetweenThePolesInTheTexture()
		{
			GeometryData capsule = GeometryData.CreateCapsule(VertexFormat.Position3DTextured, 2, 2, Color.White);
			// Vertex 0 is the bottom pole at v = 0, vertex 1 starts the lowest of 11 rings.
			Assert.Equal(0f, capsule.GetUV(0).Y);
			Assert.Equal(1f / 12f, capsule.GetUV(1).Y, 4);
		}

		[Fact]
		public void AVertexKeepsTheUVBehindACompressedTextureUVW()
		{
			var format = new VertexFormat(new VertexElement(VertexElementType.TextureUVW, true),
				new VertexElement(VertexElementType.TextureUV));
			var data = new GeometryData("UVW", 1, format, 0, true, false);
			data.SetVertexData(0, Vector.Zero, new Point(0.25f, 0.75f), Color.White, Vector.UnitZ, Vector.Zero);
			Assert.Equal(new Point(0.25f, 0.75f), data.GetUV(0));
		}
	}
}
