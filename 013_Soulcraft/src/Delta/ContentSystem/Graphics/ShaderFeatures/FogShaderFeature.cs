/*
 * Fog settings for a shader that builds on Basic: a colour, a start and end distance, and a lower
 * and upper limit on the fog value. Parameters returns a new dictionary holding all five values
 * under their field names. Save writes the colour and then the four floats in field order, and
 * Load reads them back in that same order.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class FogShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.Fog; }
		}

		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Basic; }
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				result.Add("FogColor", FogColor);
				result.Add("FogStart", FogStart);
				result.Add("FogEnd", FogEnd);
				result.Add("MinimumFogValue", MinimumFogValue);
				result.Add("MaximumFogValue", MaximumFogValue);
				return result;
			}
		}

		/// <summary>
		/// Defaults used when a new instance is not loaded from a stream. With these values fog
		/// starts at 10, ends at 75, and its value stays between 0.15 and 0.9.
		/// </summary>
		public Color FogColor = new Color(0.6f, 0.3f, 0.3f);
		public float FogStart = 10.0f;
		public float FogEnd = 75.0f;
		public float MinimumFogValue = 0.15f;
		public float MaximumFogValue = 0.9f;

		public FogShaderFeature()
		{
		}

		public FogShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		/// <summary>
		/// The binary layout is the colour first, then FogStart, FogEnd, MinimumFogValue and
		/// MaximumFogValue as 4-byte floats. Load must read them in exactly this order.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			FogColor.Save(writer);
			writer.Write(FogStart);
			writer.Write(FogEnd);
			writer.Write(MinimumFogValue);
			writer.Write(MaximumFogValue);
		}

		public void Load(BinaryReader reader)
		{
			FogColor.Load(reader);
			FogStart = reader.ReadSingle();
			FogEnd = reader.ReadSingle();
			MinimumFogValue = reader.ReadSingle();
			MaximumFogValue = reader.ReadSingle();
		}
	}
}
