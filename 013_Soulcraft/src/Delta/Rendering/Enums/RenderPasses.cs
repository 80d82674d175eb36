/*
 * Distinguishes the shadow pass (0) from the scene pass (1).
 */
namespace Delta.Rendering.Enums
{
    public enum RenderPasses
    {
        ShadowPass,
        ScenePass
    }
}
