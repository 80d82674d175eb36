/*
 * Fresnel settings, power and factor, for a shader feature that depends on Specular rather than
 * Basic. Both floats are exposed in Parameters and stored as two 4-byte floats.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class FresnelShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.Fresnel; }
		}

		/// <summary>
		/// Requires the Specular feature instead of Basic, unlike the other features shown here.
		/// </summary>
		public ShaderFeatureFlags RequiredShaderFeatures
		{
			get { return ShaderFeatureFlags.Specular; }
		}

		public Dictionary<string, object> Parameters
		{
			get
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				result.Add("FresnelPower", FresnelPower);
				result.Add("FresnelFactor", FresnelFactor);
				return result;
			}
		}

		public float FresnelPower = 10.0f;
		public float FresnelFactor = 2.0f;

		public FresnelShaderFeature()
		{
		}

		public FresnelShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		/// <summary>
		/// Power is written before factor. Load reads them back in the same order as singles.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			writer.Write(FresnelPower);
			writer.Write(FresnelFactor);
		}

		public void Load(BinaryReader reader)
		{
			FresnelPower = reader.ReadSingle();
			FresnelFactor = reader.ReadSingle();
		}
	}
}
