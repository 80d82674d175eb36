/*
 * Marks the specular diffuse feature, which lists Specular as its required feature and has no
 * settings of its own; Parameters is empty and Save and Load move no bytes, so nothing is written
 * ahead of later data.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class SpecularDiffuseShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.SpecularDiffuse;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Specular;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public SpecularDiffuseShaderFeature()
		{
		}
		public SpecularDiffuseShaderFeature(BinaryReader reader)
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
