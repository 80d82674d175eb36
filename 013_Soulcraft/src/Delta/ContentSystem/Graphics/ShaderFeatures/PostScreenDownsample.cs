/*
 * Marks the post-screen downsample feature, which lists Basic as its required feature and carries
 * no settings; Parameters is empty and Save and Load touch no bytes, leaving any stream where it
 * was.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class PostScreenDownsample : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.PostScreenDownsample;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public PostScreenDownsample()
		{
		}
		public PostScreenDownsample(BinaryReader reader)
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
