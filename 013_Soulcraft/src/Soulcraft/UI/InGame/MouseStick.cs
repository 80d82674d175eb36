using Delta.InputSystem;
using Delta.InputSystem.Interfaces;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// Represents a pseudo stick for mouse input simulating an analog on-screen input device.
	/// </summary>
	public class MouseStick : IStick
	{
		private GameInputAction gameInputAction;
		private IPosition position = null;
		private float lengthMultiplier = 0f;

		/// <summary>
		/// Gets the horizontal and vertical axis of the EmulatedStick. There value ranges for both axis
		/// from -1f to +1f.
		/// </summary>
		public Point StickPosition
		{
			get
			{
				// While the bound input action is not active the stick reports no deflection, so
				// releasing the button always recentres it.
				if (!InputHelper.Check(gameInputAction))
					return Point.Zero;

				Vector unitPosition = BralaVan.Screen.Project(position.Position);
				unitPosition.X = Input.Mouse.Position.X - unitPosition.X;
				unitPosition.Y = Input.Mouse.Position.Y - unitPosition.Y;
				unitPosition.Z = 0;

				// Deflection grows with the cursor's distance from the projected centre times
				// lengthMultiplier and is capped at 1; with a multiplier of 4, a distance of 0.1
				// gives 0.4 and anything past 0.25 gives full deflection.
				float length = Point.Distance(new Point(BralaVan.Screen.Project(position.Position)), Input.Mouse.Position) * lengthMultiplier;
				if (length > 1f)
					length = 1f;

				// Normalizing keeps only the direction, so the capped length alone sets the
				// magnitude.
				unitPosition.Normalize();

				// Y is negated so that moving the cursor up on screen gives a positive stick Y.
				return new Point(unitPosition.X * length, -unitPosition.Y * length);
			}
		}

		/// <summary>
		/// Creates a new instance of MouseStick.
		/// </summary>
		/// <param name="gameInputAction">The button required to use this stick.</param>
		/// <param name="position">The position used to determine the center of the virtual stick.</param>
		/// <param name="lengthMultiplier">A value multiplied to the normalized length of the vector created by cursor position and stick center.</param>
		public MouseStick(GameInputAction gameInputAction, IPosition position, float lengthMultiplier)
		{
			this.gameInputAction = gameInputAction;
			this.position = position;
			this.lengthMultiplier = lengthMultiplier;
		}
	}
}
