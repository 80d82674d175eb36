using System.Collections.Generic;
using BralaVan;
using Delta.ContentSystem.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;

namespace Delta.Rendering.Models
{
	/// <summary>
	/// The static meshes of a level, loaded from level content. Each mesh keeps two materials: the
	/// scene pass one writes depth for receiving shadows, the shadow pass one is its plain
	/// material, which the game also draws with when shadows are off. With frustum culling on,
	/// meshes outside the view are not drawn.
	/// </summary>
	public class Level
	{
		/// <summary>
		/// The meshes of the level.
		/// </summary>
		public List<Mesh> levelMeshes;

		/// <summary>
		/// Gets the content name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets or sets whether meshes outside the view are skipped.
		/// </summary>
		public bool IsFrustumCullingOn { get; set; }

		/// <summary>
		/// Gets the number of meshes the last Draw drew.
		/// </summary>
		public int RenderedMeshes { get; private set; }

		/// <summary>
		/// Loads the level content of the given name, or uses the given level data when it is not
		/// null.
		/// </summary>
		public Level(string levelName, LevelData levelData)
		{
			Name = levelName;
			levelMeshes = new List<Mesh>();
			if (levelData == null)
			{
				levelData = new LevelData(levelName);
				levelData.Load();
			}

			foreach (MeshData meshData in levelData.optimizedMeshes)
			{
				meshData.Load();
				var mesh = new Mesh(meshData, true);
				BaseMaterial plainMaterial = mesh.Material;
				// Geometry that receives shadows writes depth, see RenderLayer.NormalWithDepth.
				mesh.AddAdditionalDrawMaterialForPass(
					new BaseMaterial(plainMaterial.Data) { DrawLayer = RenderLayer.NormalWithDepth }, RenderPasses.ScenePass);
				mesh.AddAdditionalDrawMaterialForPass(plainMaterial, RenderPasses.ShadowPass);
				levelMeshes.Add(mesh);
			}

			if (levelMeshes.Count == 0)
			{
				Log.Warning("The level '" + levelName + "' has no meshes.");
			}
		}

		/// <summary>
		/// Draws the meshes moved by the world matrix.
		/// </summary>
		public void Draw(ref Matrix world)
		{
			int rendered = 0;
			Matrix worldViewProjection = world * Screen.ViewProjection3D;
			foreach (Mesh mesh in levelMeshes)
			{
				if (IsFrustumCullingOn && !IsInView(mesh.Geometry.Data.BoundingBox, worldViewProjection))
				{
					continue;
				}
				mesh.Draw(ref world, null, PreciseColor.Unused);
				rendered++;
			}
			RenderedMeshes = rendered;
		}

		/// <summary>
		/// A box is out of view when all its corners lie beyond the same side of the view volume
		/// (depth from 0 at the near to 1 at the far plane).
		/// </summary>
		internal static bool IsInView(BoundingBox box, Matrix worldViewProjection)
		{
			// For each of the six sides, count the corners outside of it.
			var outside = new int[6];
			for (int corner = 0; corner < 8; corner++)
			{
				var point = new Vector(
					(corner & 1) == 0 ? box.Min.X : box.Max.X,
					(corner & 2) == 0 ? box.Min.Y : box.Max.Y,
					(corner & 4) == 0 ? box.Min.Z : box.Max.Z);
				Matrix m = worldViewProjection;
				float x = point.X * m.M11 + point.Y * m.M21 + point.Z * m.M31 + m.M41;
				float y = point.X * m.M12 + point.Y * m.M22 + point.Z * m.M32 + m.M42;
				float z = point.X * m.M13 + point.Y * m.M23 + point.Z * m.M33 + m.M43;
				float w = point.X * m.M14 + point.Y * m.M24 + point.Z * m.M34 + m.M44;
				if (x < -w) outside[0]++;
				if (x > w) outside[1]++;
				if (y < -w) outside[2]++;
				if (y > w) outside[3]++;
				if (z < 0) outside[4]++;
				if (z > w) outside[5]++;
			}
			foreach (int count in outside)
			{
				if (count == 8)
				{
					return false;
				}
			}
			return true;
		}
	}
}
