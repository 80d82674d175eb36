/*
 * Describes a shader feature that can be saved in binary form, giving its own flag, named
 * parameter values and the feature flags it requires.
 */
using System.Collections.Generic;
using Delta.Utilities.Helpers;

namespace Delta.ContentSystem.Graphics.ShaderFeatures;

public interface IShaderFeature : ISaveBinary
{
    ShaderFeatureFlags ShaderFeature { get; }
    Dictionary<string, object> Parameters { get; }
    ShaderFeatureFlags RequiredShaderFeatures { get; }
}
