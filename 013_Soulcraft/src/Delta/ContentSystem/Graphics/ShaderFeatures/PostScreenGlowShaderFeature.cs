/*
 * Marks the feature under the PostScreenBlurOrGlow flag, which lists Basic as its required feature
 * and has no settings; Parameters is empty and serialization writes and reads nothing, so the
 * reader constructor leaves the stream untouched.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class PostScreenGlowShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.PostScreenBlurOrGlow;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.Basic;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>();

		public PostScreenGlowShaderFeature()
		{
		}
		public PostScreenGlowShaderFeature(BinaryReader reader)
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
