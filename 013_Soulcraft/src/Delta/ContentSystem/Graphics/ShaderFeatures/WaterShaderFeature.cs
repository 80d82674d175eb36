/*
 * Marks the water feature, which lists NormalMap rather than Basic as its required feature and has
 * no settings of its own; Parameters is empty and Save and Load move zero bytes.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class WaterShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.Water;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.NormalMap;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public WaterShaderFeature()
		{
		}
		public WaterShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
		}

		public void Load(BinaryReader reader)
		{
		}
	}
}
