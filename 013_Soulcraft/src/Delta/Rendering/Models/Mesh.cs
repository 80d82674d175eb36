using System.Collections.Generic;
using Delta.ContentSystem.Graphics;
using Delta.ContentSystem.Graphics.Vertices;
using Delta.Graphics;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using CacheHelper = Delta.Utilities.Helpers.CacheHelper;

namespace Delta.Rendering.Models
{
	/// <summary>
	/// A geometry with its material, loaded from mesh content. Drawing queues it in the material
	/// manager, or, while IsGatherMode is on, collects it in DrawCallList so the level can draw
	/// all meshes once per render pass.
	/// </summary>
	[global::Android.Runtime.Preserve(AllMembers = true)]
	public class Mesh
	{
		/// <summary>
		/// The shared meshes by content name.
		/// </summary>
		public static CacheHelper.SimpleCache<string, Mesh> Cache =
			new CacheHelper.SimpleCache<string, Mesh>(CreateMesh, DisposeMesh);

		/// <summary>
		/// While true, Draw collects the meshes in DrawCallList instead of drawing them.
		/// </summary>
		public static bool IsGatherMode { get; set; }

		/// <summary>
		/// The meshes collected while IsGatherMode is on.
		/// </summary>
		public static Queue<MeshDrawCall> DrawCallList { get; set; }

		static Mesh()
		{
			DrawCallList = new Queue<MeshDrawCall>();
		}

		private static Mesh CreateMesh(string meshName)
		{
			return new Mesh(meshName);
		}

		private static void DisposeMesh(Mesh mesh)
		{
			mesh.Dispose();
		}

		/// <summary>
		/// Gets the content name.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the geometry.
		/// </summary>
		public Geometry Geometry { get; private set; }

		/// <summary>
		/// Gets or sets the material the mesh is drawn with in the scene pass.
		/// </summary>
		public BaseMaterial Material { get; set; }

		/// <summary>
		/// Gets the offset every drawing of the mesh is moved by.
		/// </summary>
		public Vector PositionOffset { get; private set; }

		/// <summary>
		/// Gets the materials the mesh is drawn with in other render passes; a mesh without a
		/// shadow pass material casts no shadow.
		/// </summary>
		public Dictionary<RenderPasses, BaseMaterial> AddtionalPassMaterials { get; private set; }

		/// <summary>
		/// Gets the index in the bone arrays of each bone id; a bone's id is its position in the
		/// geometry's bone list.
		/// </summary>
		public Dictionary<int, int> BoneIdToIndexMapping { get; private set; }

		/// <summary>
		/// Gets whether the mesh is drawn at all; meshes made for collisions only are not.
		/// </summary>
		public bool IsVisible { get; private set; }

		/// <summary>
		/// Gets whether the mesh was disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <summary>
		/// Loads the mesh content of the given name.
		/// </summary>
		public Mesh(string meshName)
			: this(meshName, true)
		{
		}

		/// <summary>
		/// Loads the mesh content of the given name; an invisible mesh is never drawn.
		/// </summary>
		public Mesh(string meshName, bool setIsVisible)
			: this(LoadMeshData(meshName), setIsVisible)
		{
		}

		/// <summary>
		/// Creates a mesh from loaded mesh data.
		/// </summary>
		public Mesh(MeshData data, bool setIsVisible)
		{
			Name = data.Name;
			IsVisible = setIsVisible;
			PositionOffset = data.PositionOffset;
			GeometryData geometryData = data.Geometry ??
				GeometryData.CreateBox(VertexFormat.Position3DTextured, 1.0f);
			Geometry = Geometry.Create(geometryData);
			Material = new BaseMaterial(data.Material ?? new MaterialData());
			AddtionalPassMaterials = new Dictionary<RenderPasses, BaseMaterial>();
			BoneIdToIndexMapping = new Dictionary<int, int>();
			for (int index = 0; index < geometryData.Bones.Length; index++)
			{
				BoneIdToIndexMapping[index] = index;
			}
		}

		private static MeshData LoadMeshData(string meshName)
		{
			var data = new MeshData(meshName);
			data.Load();
			if (data.Geometry == null)
			{
				Log.Warning("The mesh '" + meshName + "' couldn't be loaded, a unit box is used instead.");
			}
			return data;
		}

		/// <summary>
		/// Creates a box mesh of the given size with the material.
		/// </summary>
		public static Mesh CreateBox(string meshName, float width, float depth, float height, MaterialData material)
		{
			GeometryData geometry = GeometryData.CreateBox(VertexFormat.Position3DTextured, width, depth, height);
			return new Mesh(new MeshData(meshName, geometry, material), true);
		}

		/// <summary>
		/// Sets the material the mesh is drawn with in the given render pass.
		/// </summary>
		public void AddAdditionalDrawMaterialForPass(BaseMaterial material, RenderPasses pass)
		{
			AddtionalPassMaterials[pass] = material;
		}

		/// <summary>
		/// Draws the mesh at its own position with the bone matrices (null when not animated).
		/// </summary>
		public void Draw(Matrix[] boneMatrices)
		{
			Matrix world = Matrix.Identity;
			Draw(ref world, boneMatrices, PreciseColor.Unused);
		}

		/// <summary>
		/// Draws the mesh at the origin, without its position offset and bones.
		/// </summary>
		public void DrawCentered()
		{
			if (!IsVisible || IsDisposed)
			{
				return;
			}
			Submit(new MeshDrawCall(this, Matrix.Identity, null, PreciseColor.Unused, PreciseColor.Unused));
		}

		/// <summary>
		/// Draws the mesh with the world matrix, tinted with the blend color unless it is Unused.
		/// </summary>
		public void Draw(ref Matrix world, Matrix[] boneMatrices, PreciseColor blendColor)
		{
			Draw(ref world, boneMatrices, blendColor, PreciseColor.Unused);
		}

		/// <summary>
		/// Draws the mesh with the world matrix, blend and emissive color.
		/// </summary>
		public void Draw(ref Matrix world, Matrix[] boneMatrices, PreciseColor blendColor, PreciseColor emissiveColor)
		{
			if (!IsVisible || IsDisposed)
			{
				return;
			}

			Matrix meshWorld = PositionOffset == Vector.Zero ? world : Matrix.CreateTranslation(PositionOffset) * world;
			Submit(new MeshDrawCall(this, meshWorld, boneMatrices, blendColor, emissiveColor));
		}

		/// <summary>
		/// Gathers the drawing while IsGatherMode is on, else draws it in the current pass.
		/// </summary>
		private static void Submit(MeshDrawCall call)
		{
			if (IsGatherMode)
			{
				DrawCallList.Enqueue(call);
			}
			else
			{
				DrawWithPass(call);
			}
		}

		/// <summary>
		/// Draws a gathered mesh with the material of the current render pass.
		/// </summary>
		public static void DrawWithPass(MeshDrawCall call)
		{
			Mesh mesh = call.Mesh;
			BaseMaterial material = mesh.Material;
			if (MaterialManager.RenderPass != RenderPasses.ScenePass &&
			    !mesh.AddtionalPassMaterials.TryGetValue(MaterialManager.RenderPass, out material))
			{
				return;
			}

			PreciseColor blendColor = call.BlendColor.Equals(PreciseColor.Unused) ? PreciseColor.White : call.BlendColor;
			material.Draw(mesh.Geometry, call.World, call.BoneMatrices, blendColor);
		}

		/// <summary>
		/// Releases the geometry; the mesh is not drawn anymore.
		/// </summary>
		public void Dispose()
		{
			if (!IsDisposed)
			{
				IsDisposed = true;
				Geometry.Dispose();
			}
		}

		public override string ToString()
		{
			return "Mesh(" + Name + ")";
		}
	}
}
