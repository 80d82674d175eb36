/*
 * Holds the ambient and diffuse colours for a material shader and depends on the Basic feature.
 * The colours start at the MaterialData defaults. Parameters exposes them under fixed string keys,
 * and Save and Load stream the two colours in the same order.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class AmbientDiffuseShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.AmbientDiffuse; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		/// <summary>
		/// Builds a new dictionary on every get, so changes made to the returned dictionary never
		/// reach the fields. The keys "AmbientColor" and "DiffuseColor" are fixed.
		/// </summary>
		public Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				result.Add("AmbientColor", AmbientColor);
				result.Add("DiffuseColor", DiffuseColor);
				return result;
			}
		}

		public Color AmbientColor = MaterialData.DefaultAmbientColor;
		public Color DiffuseColor = MaterialData.DefaultDiffuseColor;

		public AmbientDiffuseShaderFeature()
		{
		}

		public AmbientDiffuseShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		/// <summary>
		/// The ambient colour is written before the diffuse colour. Load reads them back in the
		/// same order, so the two methods must be changed together.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			AmbientColor.Save(writer);
			DiffuseColor.Save(writer);
		}

		public void Load(BinaryReader reader)
		{
			AmbientColor.Load(reader);
			DiffuseColor.Load(reader);
		}
	}
}
