/*
 * Base type for renderable meshes built from GeometryData. The static Create gets a concrete
 * subclass from the Factory and records it in AllGeometries. Each instance keeps its data and one
 * bone matrix per bone, and subclasses supply the shader-driven Create and Render.
 */
using System.Collections.Generic;
using Delta.Utilities.Helpers;
using Delta.Graphics;
using Delta.Utilities.Datatypes;
using Log = Delta.Utilities.Helpers.Log;
using Delta.ContentSystem.Graphics;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;

namespace Delta.Graphics
{
	[Require(typeof(Graphic))]
	[Setting(SettingItems.GraphicModule, true)]
	public abstract class Geometry
	{
		#region Fields
		/// <summary>
		/// Every geometry made through the static Create is added here. Nothing in this class
		/// removes entries, including Dispose.
		/// </summary>
		public static List<Geometry> AllGeometries = new List<Geometry>();
		#endregion Fields

		public static Geometry Create(GeometryData createFromGeometryData)
		{
			Geometry geometry = BralaVan.Dynamic.Factory.Create<Geometry>(createFromGeometryData);
			AllGeometries.Add(geometry);
			return geometry;
		}

		#region Properties
		public Delta.ContentSystem.Graphics.GeometryData Data { get; private set; }
		public Matrix[] FinalBoneMatrices { get; internal set; }
		#endregion Properties

		#region Constructors
		protected Geometry(Delta.ContentSystem.Graphics.GeometryData setMeshData)
		{
			Data = setMeshData;
			// Creates one matrix slot per bone, so the array length equals Data.Bones.Length. Data
			// and its Bones must not be null here.
			FinalBoneMatrices = new Matrix[Data.Bones.Length];
			// More than 36 bones only logs a warning; the geometry is still built with all of its
			// bones.
			if (FinalBoneMatrices.Length > 36)
			{
				Log.Warning(string.Format("There are '{0}' bones, but max. '{1}' bones are allowed.",
					FinalBoneMatrices.Length, 36), false);
			}
		}
		#endregion Constructors

		#region Methods
		#region Public Methods
		public virtual void Dispose()
		{
		}

		public virtual void InvalidateNative()
		{
		}

		public override string ToString()
		{
			return "Geometry='" + (Data != null ? Data.ToString() : "") + "', Bones='" + FinalBoneMatrices.Length + "'";
		}
		#endregion Public Methods

		#region Abstract Methods
		internal abstract void Create(Shader shader);
		internal abstract void Render(Shader shader);
		#endregion Abstract Methods

		#endregion Methods

	}
}
