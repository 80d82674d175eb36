/*
 * Marks the shadow map use feature, which lists Basic as its required feature and carries no
 * settings; Parameters is empty and Save and Load move zero bytes, so the reader constructor
 * consumes nothing.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class UseShadowMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.UseShadowMap;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public UseShadowMapShaderFeature()
		{
		}
		public UseShadowMapShaderFeature(BinaryReader reader)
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
