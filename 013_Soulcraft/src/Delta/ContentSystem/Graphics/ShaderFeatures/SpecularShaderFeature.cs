/*
 * Describes the specular feature, which lists DynamicDirectionalLighting as its required feature
 * and carries a color and a power that shaders read through Parameters and that round-trip through
 * a binary stream.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
	public class SpecularShaderFeature : IShaderFeature, ISaveBinary
	{
		public ShaderFeatureFlags ShaderFeature => ShaderFeatureFlags.Specular;

		public ShaderFeatureFlags RequiredShaderFeatures => ShaderFeatureFlags.DynamicDirectionalLighting;

		public Dictionary<string, object> Parameters => new Dictionary<string, object>
		{
			{"SpecularColor", SpecularColor},
			{"SpecularPower", SpecularPower}
		};

		public Color SpecularColor = MaterialData.DefaultSpecularColor;
		public float SpecularPower = 10;

		public SpecularShaderFeature()
		{
		}
		public SpecularShaderFeature(BinaryReader reader)
		{
			Load(reader);
		}
		/// <summary>
		/// Color comes first, then the power as four bytes; Load reads in the same order, so
		/// swapping either side misaligns every later value.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			SpecularColor.Save(writer);
			writer.Write(SpecularPower);
		}
		public void Load(BinaryReader reader)
		{
			SpecularColor.Load(reader);
			SpecularPower = reader.ReadSingle();
		}
	}
}
