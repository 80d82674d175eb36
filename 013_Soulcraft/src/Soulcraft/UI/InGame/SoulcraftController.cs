using Delta.InputSystem.Interfaces;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Controller;
using Soulcraft.Helpers;
using Soulcraft.UI.Controls;

namespace Soulcraft.UI.InGame
{
	/// <summary>
	/// On-screen stick. A press inside the control takes hold of the knob, which then follows the
	/// finger up to Radius away from the stick's centre. The centre rests at the origin (placed in
	/// the control like a knob-sized child by the Origin* values); a dynamic stick centres where
	/// the press lands instead. The deflection is offered to the input system as a stick.
	/// </summary>
	[HideFromEditor]
	public class SoulcraftController : SoulcraftPanel, IStick
	{
		/// <summary>
		/// The knob's offset from the stick's centre, in screen units.
		/// </summary>
		protected Point direction;

		protected Material knobMaterial;

		private Material backgroundMaterial;
		private Point startPosition;
		private bool isHolding;

		/// <summary>
		/// Size the knob is drawn with.
		/// </summary>
		public Size KnobSize { get; set; }

		/// <summary>
		/// How far the knob can be moved away from the centre.
		/// </summary>
		public float Radius { get; set; }

		/// <summary>
		/// Whether the stick is drawn at all.
		/// </summary>
		public bool DrawController { get; set; }

		/// <summary>
		/// Draws only the knob, without the round area behind it.
		/// </summary>
		public bool DrawAsButton { get; set; }

		/// <summary>
		/// A press further than Radius from the origin does not take the knob; it is reported through
		/// IsPressedOutside and OutsideStartPosition instead.
		/// </summary>
		public bool DeactivateIfPressedOutSide { get; set; }

		/// <summary>
		/// Whether the knob can be moved; a stick that can not move gives no deflection.
		/// </summary>
		public bool EnableMove { get; set; }

		public bool IsPressedOutside { get; private set; }

		public Point OutsideStartPosition { get; private set; }

		/// <summary>
		/// True while a press holds the knob.
		/// </summary>
		public bool WasPressed
		{
			get { return isHolding; }
		}

		/// <summary>
		/// The stick's centre on screen.
		/// </summary>
		public Point StartPosition
		{
			get { return isHolding ? startPosition : Origin; }
		}

		public HorizontalAlignmentType OriginHorizontalAlignment { get; set; }

		public VerticalAlignmentType OriginVerticalAlignment { get; set; }

		public Margin OriginMargin { get; set; }

		/// <summary>
		/// Deflection of the knob, each axis from -1 to 1, with Y up.
		/// </summary>
		public Point StickPosition
		{
			get
			{
				if (!isHolding || !EnableMove || !Enable || Radius <= 0f)
				{
					return Point.Zero;
				}
				return new Point(direction.X / Radius, -direction.Y / Radius);
			}
		}

		public override float Transparency
		{
			get
			{
				return base.Transparency;
			}
			set
			{
				base.Transparency = value;
				float alpha = (1f - base.Transparency) * Setup.ContollerVisibility;
				if (knobMaterial != null)
				{
					knobMaterial.BlendColor = new Color(knobMaterial.BlendColor, alpha);
				}
				if (backgroundMaterial != null)
				{
					backgroundMaterial.BlendColor = new Color(backgroundMaterial.BlendColor, alpha);
				}
			}
		}

		private Point Origin
		{
			get
			{
				Rectangle area = DrawArea;
				float x;
				switch (OriginHorizontalAlignment)
				{
					case HorizontalAlignmentType.Left:
						x = area.Left + OriginMargin.Left + KnobSize.WidthHalf;
						break;
					case HorizontalAlignmentType.Right:
						x = area.Right - OriginMargin.Right - KnobSize.WidthHalf;
						break;
					default:
						x = area.Center.X + OriginMargin.Left - OriginMargin.Right;
						break;
				}

				float y;
				switch (OriginVerticalAlignment)
				{
					case VerticalAlignmentType.Top:
						y = area.Top + OriginMargin.Top + KnobSize.HeightHalf;
						break;
					case VerticalAlignmentType.Bottom:
						y = area.Bottom - OriginMargin.Bottom - KnobSize.HeightHalf;
						break;
					default:
						y = area.Center.Y + OriginMargin.Top - OriginMargin.Bottom;
						break;
				}

				return new Point(x, y);
			}
		}

		public SoulcraftController(string backgroundMaterialName, string knobMaterialName)
			: this(false, backgroundMaterialName, knobMaterialName, false)
		{
		}

		protected SoulcraftController(bool constructFromContent, string backgroundMaterialName, string knobMaterialName, bool drawAsButton)
			: base(constructFromContent)
		{
			backgroundMaterial = new Material(backgroundMaterialName != "" ? backgroundMaterialName : "IngameRoundarea")
			{
				BlendColor = new Color(1f, 1f, 1f, Setup.ContollerVisibility)
			};
			knobMaterial = new Material(knobMaterialName != "" ? knobMaterialName : "IngameRoundareaMove")
			{
				BlendColor = new Color(1f, 1f, 1f, Setup.ContollerVisibility)
			};

			DrawAsButton = drawAsButton;
			DrawController = true;
			EnableMove = true;
			KnobSize = new Size(0.1f);
			Radius = 0.1f;
			OriginHorizontalAlignment = HorizontalAlignmentType.Center;
			OriginVerticalAlignment = VerticalAlignmentType.Center;
			OriginMargin = Margin.Zero;
			direction = Point.Zero;
		}

		/// <summary>
		/// Turns a stick reading (its length and its direction on the screen, Y down) into what
		/// the player is told to do, and shows the reading on the knob. The wanted angle is the
		/// screen direction's turn from the camera's view along the ground, so that up the screen
		/// is away from the camera and right the screen is to the camera's right, however the
		/// camera is turned.
		/// </summary>
		public ControllerData ProcessControlls(float length, Vector screenDirection, Vector cameraForward)
		{
			if (!EnableMove || length <= 0f)
			{
				return ControllerData.Zero;
			}

			length = MathHelper.Min(length, 1f);
			if (!isHolding)
			{
				direction = new Point(screenDirection.X, screenDirection.Y) * (length * Radius);
			}

			cameraForward.Z = 0f;
			return new ControllerData(Vector.AngleBetweenVectors(cameraForward, screenDirection), length);
		}

		protected override void OnPressed(Point screenPosition)
		{
			base.OnPressed(screenPosition);

			if (!isHolding && !IsPressedOutside)
			{
				Point origin = Origin;
				if (DeactivateIfPressedOutSide && Point.Distance(origin, screenPosition) > Radius)
				{
					IsPressedOutside = true;
					OutsideStartPosition = screenPosition;
					return;
				}

				isHolding = true;
				startPosition = Dynamic ? ClampToArea(screenPosition) : origin;
			}

			if (isHolding)
			{
				Point offset = screenPosition - startPosition;
				float distance = offset.Length;
				if (distance > Radius)
				{
					offset = offset * (Radius / distance);
				}
				direction = offset;
			}
		}

		protected override void Tick()
		{
			base.Tick();

			// The press is over once the control is no longer pressed, wherever it was released.
			if (ControlState != ControlState.Pressed)
			{
				isHolding = false;
				IsPressedOutside = false;
				direction = Point.Zero;
			}
		}

		protected override void DrawControl()
		{
			base.DrawControl();

			if (!DrawController || !Visible)
			{
				return;
			}

			Point centre = StartPosition;
			if (!DrawAsButton)
			{
				backgroundMaterial.Draw(new Rectangle(centre.X - Radius, centre.Y - Radius, Radius * 2f, Radius * 2f), ClipArea);
			}

			knobMaterial.Draw(new Rectangle(centre.X + direction.X - KnobSize.WidthHalf,
				centre.Y + direction.Y - KnobSize.HeightHalf, KnobSize.Width, KnobSize.Height), ClipArea);
		}

		/// <summary>
		/// Keeps a dynamic stick's round area inside the control.
		/// </summary>
		private Point ClampToArea(Point position)
		{
			Rectangle area = DrawArea;
			position.X = MathHelper.Clamp(position.X, area.Left + Radius, MathHelper.Max(area.Left + Radius, area.Right - Radius));
			position.Y = MathHelper.Clamp(position.Y, area.Top + Radius, MathHelper.Max(area.Top + Radius, area.Bottom - Radius));
			return position;
		}
	}
}
