using System;

namespace Delta.Rendering.Enums
{
    /// <summary>
    /// Declaration order gives the values 0 to 8, with Background at 0 and Dynamic at 8. Reordering
    /// members changes these numbers, so anything that stores or compares layers by value shifts
    /// with them.
    /// </summary>
    public enum RenderLayer
    {
        /// <summary>
        /// Contains the skybox and other stuff
        /// </summary>
        Background,
        /// <summary>
        /// Normal DX-Scene Objects - No sorting - Front2Back for best performance
        /// </summary>
        Normal,
        /// <summary>
        /// Normal DX-Scene Objects - Render as Normal but write Depth-Buffer
        /// While Normal Geometry prewrites the depth to only render visible FragmentShader we need a bypass so put
        ///  shadow receiving geometry into it - like Actors or Terrain
        /// </summary>
        NormalWithDepth,
        /// <summary>
        /// In Front of the normal objects
        /// </summary>
        Front,
        /// <summary>
        /// UI elements - mostly sprites
        /// </summary>
        UI,
        /// <summary>
        /// Text in UI elements like buttons - mostly Textures
        /// </summary>
        Text,
        /// <summary>
        /// Overlay Layer
        /// </summary>
        Overlay,
        /// <summary>
        /// Overlay texts
        /// </summary>
        OverlayText,
        /// <summary>
        /// Dynamic Geometry
        /// </summary>
        Dynamic

    }
}
