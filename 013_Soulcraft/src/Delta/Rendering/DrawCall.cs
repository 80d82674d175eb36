using Delta.Rendering.Enums;

namespace Delta.Rendering
{
	/// <summary>
	/// One thing to draw this frame. Materials, fonts and the drawing helpers queue draw calls in
	/// the MaterialManager, which renders them sorted by their render layer.
	/// </summary>
	public abstract class DrawCall
	{
		/// <summary>
		/// The layer this call is drawn in; lower layers are drawn first.
		/// </summary>
		public RenderLayer Layer { get; protected set; }

		protected DrawCall(RenderLayer setLayer)
		{
			Layer = setLayer;
		}

		/// <summary>
		/// Hands the call to the graphics module.
		/// </summary>
		protected internal abstract void Render();
	}
}
