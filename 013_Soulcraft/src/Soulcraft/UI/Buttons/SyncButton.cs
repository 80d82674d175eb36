/*
 * A fixed-size round sync button: it sets its identifier and its size, scaled by GameSettings
 * pixel factors, and gives each button state its own material.
 */
namespace Soulcraft.UI.Buttons
{
	using Delta;
	using Delta.Rendering.Basics.Materials;
	using Delta.Scenes.UserInterfaces.Designs;
	using Delta.Utilities.Datatypes;

	/// <summary>
	/// Round sync button
	/// </summary>
	public class SyncButton : Button
	{
		public SyncButton()
		{
			 Identifier = "SyncButton";

			LocalArea = new Rectangle(0, 0, 160 * GameSettings.PixelWidth, 160 * GameSettings.PixelHeight);

			// The `as` cast expects the inherited Design to be a TextControlDesign. If it is not,
			// design is null and the next line throws.
			var design = Design as TextControlDesign;

			design.Background = new Material2DColored("RoundbuttonSyncNormal") { DrawLayer = Layer };
			design.Hover = new Material2DColored("RoundbuttonSyncMouseover") { DrawLayer = Layer };
			design.Pressed = new Material2DColored("RoundbuttonSyncPressed") { DrawLayer = Layer };
			// Disabled uses the normal image, so a disabled sync button looks the same as an idle
			// one.
			design.DisabledBackground = new Material2DColored("RoundbuttonSyncNormal") { DrawLayer = Layer };
		}
	}
}
