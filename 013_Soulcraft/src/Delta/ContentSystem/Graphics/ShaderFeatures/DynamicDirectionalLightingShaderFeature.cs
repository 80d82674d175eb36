/*
 * Shader feature for one directional light that depends on the Basic feature. It hands the
 * direction and color to a shader by name through Parameters and stores them in binary in a fixed
 * order.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	/// <summary>
	/// Lighting from one directional light. The direction and color are written in a fixed order
	/// that Load must mirror.
	/// </summary>
	public class DynamicDirectionalLightingShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.DynamicDirectionalLighting; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				// A new dictionary is built on each read, so changes to it never reach the fields.
				Dictionary<string, object> result = new Dictionary<string, object>();
				result.Add("DirectionalLightDirection", LightDirection);
				result.Add("DirectionalLightColor", LightColor);
				return result;
			}
		}

		/// <summary>
		/// Defaults to pointing along negative Z with a white color until it is set or loaded.
		/// </summary>
		public Vector LightDirection = -Vector.UnitZ;
		public Color LightColor = Color.White;

		public DynamicDirectionalLightingShaderFeature()
		{
		}

		public DynamicDirectionalLightingShaderFeature(BinaryReader reader)
		{
			// Reads the fields straight from the stream in the order that Save wrote them.
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			// Direction first, then color; Load reads them in this order, and reordering either
			// side breaks existing data.
			LightDirection.Save(writer);
			LightColor.Save(writer);
		}

		public void Load(BinaryReader reader)
		{
			LightDirection.Load(reader);
			LightColor.Load(reader);
		}
	}
}
