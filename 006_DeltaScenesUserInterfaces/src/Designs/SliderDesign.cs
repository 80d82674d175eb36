using Delta.Rendering.Basics.Materials;

namespace Delta.Scenes.UserInterfaces.Designs
{
	/// <summary>
	/// Defines the look of a slider: the bar, and the knob (tracker) in its normal, hovered and
	/// pressed state.
	/// </summary>
	public class SliderDesign : TextControlDesign
	{
		/// <summary>
		/// Gets or sets the material of the bar the knob slides on.
		/// </summary>
		public Material2DColored Trackerbar { get; set; }

		/// <summary>
		/// Gets or sets the material of the knob.
		/// </summary>
		public Material2DColored Tracker { get; set; }
	}
}
