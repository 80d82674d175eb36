/*
 * Draws a sky dome mesh that follows the active camera: the mesh named Skydome is loaded on first
 * use unless one is assigned, and each draw scales it to the camera's far plane, centers it on the
 * camera position and adds a fixed Z rotation.
 */
namespace Delta.Rendering.Models
{
    using Android.Runtime;
    using Delta.Utilities.Datatypes;

    using Cameras;

    /// <summary>Draws the sky dome around the current camera.</summary>
    [Preserve(AllMembers = true)]
    public static class Sky
    {
        #region properties

        /// <summary>Gets the mesh.</summary>
        static Mesh usedSkyMesh;
        public static Mesh SkyMesh
        {
            get
            {
                // Loaded lazily; assigning null makes the next read load it again.
                if(usedSkyMesh == null)
                    usedSkyMesh = new Mesh("Skydome");

                return usedSkyMesh;
            }
            set
            {
                usedSkyMesh = value;
            }
        }
        #endregion

        #region draw
        /// <summary>Draws this instance.</summary>
        public static void Draw()
        {
            var skybox = Matrix.CreateRotationZ(30.0f);

            var skyboxWorld = Matrix.CreateScaleAndTranslation(BaseCamera.Current.FarPlane, BaseCamera.Current.Position);

            Matrix.Multiply(ref skybox, ref skyboxWorld, ref skyboxWorld);

            SkyMesh.Draw(ref skyboxWorld, null, PreciseColor.Unused);
        }
        #endregion
    }
}
