/*
 * Adds an emissive texture on top of the Basic feature. The texture name is exposed under the
 * "EmissiveMap" key and saved or loaded as one length-prefixed string.
 */
using System.IO;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class EmissiveMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature
		{
			get { return ShaderFeatureFlags.EmissiveMap; }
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
				result.Add("EmissiveMap", EmissiveMap);
				return result;
			}
		}

		public string EmissiveMap = "";

		public EmissiveMapShaderFeature()
		{
		}

		public EmissiveMapShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		/// <summary>
		/// Writes only the emissive map name. The layout has to match Load, which reads exactly one
		/// string.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			writer.Write(EmissiveMap);
		}

		public void Load(BinaryReader reader)
		{
			EmissiveMap = reader.ReadString();
		}
	}
}
