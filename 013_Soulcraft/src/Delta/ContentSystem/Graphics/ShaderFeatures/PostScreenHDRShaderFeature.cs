/*
 * Marks the post-screen HDR feature, which lists Specular rather than Basic as its required
 * feature and has no settings; Parameters is empty and Save and Load touch no bytes of the stream.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class PostScreenHDRShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.PostScreenHDR;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Specular;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public PostScreenHDRShaderFeature()
		{
		}
		public PostScreenHDRShaderFeature(BinaryReader reader)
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
