/*
 * Describes the parallax map feature, which lists the LightMap flag as its required feature and
 * carries one float strength exposed to shaders as ParallaxAmount.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class ParallaxMapShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.ParallaxMap;
		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.LightMap;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>
		{
			{"ParallaxAmount", ParallaxAmount}
		};

		/// <summary>
		/// Default strength when nothing is loaded; Save writes it as four bytes and Load reads
		/// exactly four back.
		/// </summary>
		public float ParallaxAmount = 27;

		public ParallaxMapShaderFeature()
		{
		}
		public ParallaxMapShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(ParallaxAmount);
		}

		public void Load(BinaryReader reader)
		{
			ParallaxAmount = reader.ReadSingle();
		}
	}
}
