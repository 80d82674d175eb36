/*
 * Enumerations that a shader setup can use to name its uniform parameters, pick a shadow filtering
 * mode, and describe its enabled features as one combined flag value.
 */
namespace Delta.ContentSystem.Graphics.ShaderFeatures
{
    /// <summary>
    /// Members are numbered implicitly from 0 in declaration order, so inserting or reordering a
    /// name changes the numeric value of every later name.
    /// </summary>
    public enum ShaderUniformNames
    {
        World,
        ViewInverse,
        WorldViewProj,
        SkinnedMatrices,
        Time,
        DiffuseMap,
        DetailMap,
        SpecularMap,
        HeightMap,
        NormalMap,
        LightMap,
        SkyCubeMap,
        ReflectionCubeMap,
        ShaderLutTexture,
        ShadowMap,
        AdditiveBlurMap,
        EmissiveMap,
        ColorCorrectionLut,
        FogStart,
        FogEnd,
        FogColor,
        DirectionalLightDirection,
        AmbientLightColor,
        DirectionalLightColor,
        BlendColor,
        EmissiveColor,
        PointLightPosition,
        PointLightRadius,
        PointLightColor,
        PointLightTwoPosition,
        PointLightTwoRadius,
        PointLightTwoColor,
        PostScreenWindowSize,
        PostScreenMap,
        PostScreenBorderFadeoutMap,
        PostScreenNoiseMap,
        ShadowMapTransform,
        ShadowMapLightWorldViewProj,
        ShadowMapLightViewProjectionBias,
        BlurKernelOffset,
        GlowScale,
        WaterColor,
    }

    /// <summary>
    /// The implicit values are 0 to 3, and PCF4x4 comes before PCF2x2, so numeric order does not
    /// follow filter size.
    /// </summary>
    public enum ShadowType
    {
        Simple,
        Projection,
        PCF4x4,
        PCF2x2
    }

    /// <summary>
    /// Each feature is a single bit, so a feature set is one OR-ed value, for example NormalMap |
    /// Specular = 2048 + 512 = 2560. Basic is 0, so a test like (flags &amp; Basic) != 0 is always
    /// false.
    /// </summary>
    [System.Flags]
    public enum ShaderFeatureFlags
    {
        Basic = 0,
        UI2D = 1,
        VertexCompression = 2,
        LightMap = 4,
        NoTexturing = 8,
        DynamicDirectionalLighting = 16,
        DynamicPointLight = 32,
        DynamicSecondPointLight = 64,
        PerPixelLighting = 128,
        AmbientDiffuse = 256,
        Specular = 512,
        SpecularDiffuse = 1024,
        NormalMap = 2048,
        DetailMapping = 4096,
        SpecularMap = 8192,
        ColoredVertices = 16384,
        UseSkinning = 32768,
        Fog = 65536,
        Fresnel = 131072,
        ParallaxMap = 262144,
        Water = 524288,
        AlphaTest = 1048576,
        EmissiveMap = 2097152,
        /// <summary>
        /// The bit 4194304 is skipped, so GenerateShadowMap is bit 23 and UseShadowMap is bit 24.
        /// </summary>
        GenerateShadowMap = 8388608,
        UseShadowMap = 16777216,
        PostScreenHDR = 67108864,
        PostScreenBlurOrGlow = 134217728,
        PostScreenColorAdjust = 268435456,
        /// <summary>
        /// This is bit 30, the highest bit an int-based enum can use without reaching the sign bit.
        /// </summary>
        PostScreenDownsample = 1073741824
    }
}
