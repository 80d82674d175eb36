/*
 * Owns the off-screen render targets and 2D materials for a post-processing chain: the scene
 * renders at full resolution into SceneRT, is downsampled into an eighth-resolution target, then
 * blurred horizontally and vertically into two more targets of that size. FinalSceneImage combines
 * SceneRT as diffuse and depth map with the vertically blurred target and a color-correction LUT,
 * and is left for the caller to draw after Render. The kernel scaler and color threshold live in
 * fields so the two Add methods can rebuild the shader offsets that depend on them.
 */
using Delta.ContentSystem.Graphics;
using BralaVan;
using Delta.Graphics;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Level
{
    public class RenderTargetManager
    {
        public Material2D           ShadowImage;

        public Material2D           RawSceneImage;
        public Material2D           DownsampledSceneImage;
        public Material2D           HorizontalBlurImage;
        public Material2D           VerticalBlurImage;
        public Material2D           FinalSceneImage;

        public RenderToTexture      SceneRT;
        public RenderToTexture      DownsampledSceneRT;
        public RenderToTexture      HorizontalBlurRT;
        public RenderToTexture      VerticalBlurRT;

        /// <summary>
        /// Multiplier on the one-texel blur step; it starts at 1 and is changed only through
        /// AddToKernelOffsetScaler.
        /// </summary>
        private float               kernelOffsetScaler;

        /// <summary>
        /// Sent to the downsample material as the third component of its offset vector; starts at
        /// 0.66.
        /// </summary>
        private float               blurColorThreshold;

        /// <summary>
        /// Size shared by the three reduced targets, also used to turn the scaler into texel
        /// offsets for the blur passes.
        /// </summary>
        private Size                eighthRes;
                                        


        /// <summary>
        /// Initializes a new instance of the <see cref="RenderTargetManager"/> class.
        /// </summary>
        /// <param name="lutTextureName">Name of the lut texture.</param>
        public RenderTargetManager(string lutTextureName)
        {
            kernelOffsetScaler = 1f;
            blurColorThreshold = 0.66f;

            SceneRT = RenderToTexture.Create(Settings.Resolution, true, false, false);
            // The factor is one eighth per axis. For example, 1280x720
            // gives 160x90 blur targets.
            eighthRes = Settings.Resolution * 0.125f;
            // All three reduced targets use eighthRes, so each blur pass reads and writes textures
            // of the same size.
            DownsampledSceneRT = RenderToTexture.Create(eighthRes,     false, false, false);
            HorizontalBlurRT = RenderToTexture.Create(eighthRes,    false, false, false);
            VerticalBlurRT = RenderToTexture.Create(eighthRes, false, false, false);
            
            ShadowImage = new Material2D(ShadowManager.ShadowRenderTarget, "TexturedShader2D");
            // One full-resolution texel per axis times the scaler; at 1280x720 with scaler 1 that
            // is 1/1280 by 1/720.
            RawSceneImage = new Material2D(SceneRT, "TexturedShader2Downsample")
            {
                BlurKernelOffset = new Vector(kernelOffsetScaler / Settings.Resolution.Width, kernelOffsetScaler / Settings.Resolution.Height, blurColorThreshold)
            };
            // Reads the downsampled target with a purely horizontal offset, 1/160 at width 160,
            // and Render draws it into HorizontalBlurRT.
            DownsampledSceneImage = new Material2D(DownsampledSceneRT, "TexturedShader2DBlur")
            {
                BlurKernelOffset = new Vector(kernelOffsetScaler / eighthRes.Width, 0, 0)
            };
            // Reads HorizontalBlurRT with a purely vertical offset and is drawn into
            // VerticalBlurRT, completing the two-pass blur.
            HorizontalBlurImage = new Material2D(HorizontalBlurRT, "TexturedShader2DBlur")
            {
                BlurKernelOffset = new Vector(0, kernelOffsetScaler / eighthRes.Height, 0)
            };
            VerticalBlurImage = new Material2D(VerticalBlurRT, "TexturedShader2D");
            // Runs last because it wires SceneRT and VerticalBlurRT into the final material, so
            // both targets must already exist.
            SetLUTTexture(lutTextureName);
        }



        /// <summary>
        /// Sets the lut texture.
        /// </summary>
        /// <param name="lutTextureName">Name of the lut texture.</param>
        public void SetLUTTexture(string lutTextureName)
        {
            // A new material replaces FinalSceneImage on each call, so anyone still holding the
            // previous instance keeps the old LUT.
            FinalSceneImage = new Material2D(new MaterialData()
            {
                DiffuseMapName = "AxemasterDiffuseMedium",
                ColorCorrectionLutTextureName = lutTextureName,
                ShaderName = "PostScreen2D"
            });
            FinalSceneImage.DepthMap = SceneRT;
            FinalSceneImage.DiffuseMap = SceneRT;
            FinalSceneImage.AdditiveBlurMap = VerticalBlurRT;
        }



        /// <summary>
        /// Adds to kernel offset scaler.
        /// </summary>
        /// <param name="valueToAdd">The value to add.</param>
        public void AddToKernelOffsetScaler(float valueToAdd)
        {
            // All three offset vectors embed the scaler, so each one is rebuilt whenever it
            // changes.
            kernelOffsetScaler += valueToAdd;
            DownsampledSceneImage.BlurKernelOffset = new Vector(kernelOffsetScaler / eighthRes.Width, 0, 0);
            HorizontalBlurImage.BlurKernelOffset = new Vector(0, kernelOffsetScaler / eighthRes.Height, 0);
            RawSceneImage.BlurKernelOffset = new Vector(kernelOffsetScaler / Settings.Resolution.Width, kernelOffsetScaler / Settings.Resolution.Height, blurColorThreshold);
        }



        /// <summary>
        /// Adds to blur color threshold.
        /// </summary>
        /// <param name="valueToAdd">The value to add.</param>
        public void AddToBlurColorThreshold(float valueToAdd)
        {
            blurColorThreshold += valueToAdd;
            // Only the downsample material carries the threshold, so only its vector is rebuilt
            // here.
            RawSceneImage.BlurKernelOffset = new Vector(kernelOffsetScaler / Settings.Resolution.Width, kernelOffsetScaler / Settings.Resolution.Height, blurColorThreshold);
        }



        /// <summary>
        /// Renders this instance.
        /// </summary>
        public void Render()
        {
            // The passes must run in this order because each reads the target written by the one
            // before; the downsample draw reads SceneRT, which this first pass has just filled.
            SceneRT.Render(() =>
            {
                // Draw the actual Entities
                foreach (MeshDrawCall meshDrawCall in Mesh.DrawCallList)
                {
                    Mesh.DrawWithPass(meshDrawCall);
                }
            });
            DownsampledSceneRT.Render(() => RawSceneImage.Draw(Screen.Area));
            HorizontalBlurRT.Render(() => DownsampledSceneImage.Draw(Screen.Area));
            VerticalBlurRT.Render(() => HorizontalBlurImage.Draw(Screen.Area));
        }



        /// <summary>
        /// Disposes the textures of all render targets.
        /// </summary>
        public void Dispose()
        {
            // Releases only the render target textures; the materials built on them are left as
            // they are.
            SceneRT.DisposeTexture();
            DownsampledSceneRT.DisposeTexture();
            HorizontalBlurRT.DisposeTexture();
            VerticalBlurRT.DisposeTexture();
        }
    }
}
