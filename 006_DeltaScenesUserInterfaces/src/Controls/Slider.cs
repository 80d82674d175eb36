using Delta.InputSystem;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Designs;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.Scenes.UserInterfaces.Controls
{
	/// <summary>
	/// Callback for a changed slider value; the new value is the slider's Value.
	/// </summary>
	public delegate void SliderValueChangedEvent(BaseControl sender, float lastValue);

	/// <summary>
	/// A bar with a knob that the user drags or clicks to choose a value between MinValue and
	/// MaxValue.
	/// </summary>
	public class Slider : BaseControl
	{
		private float value;

		/// <summary>
		/// Gets called when the value changed.
		/// </summary>
		public event SliderValueChangedEvent ValueChanged;

		/// <summary>
		/// Gets or sets the smallest value, at the left end of the bar.
		/// </summary>
		public float MinValue { get; set; }

		/// <summary>
		/// Gets or sets the largest value, at the right end of the bar.
		/// </summary>
		public float MaxValue { get; set; }

		/// <summary>
		/// Gets or sets the value, kept between MinValue and MaxValue.
		/// </summary>
		public float Value
		{
			get { return value; }
			set
			{
				float newValue = MathHelper.Clamp(value, MinValue, MaxValue);
				if (newValue != this.value)
				{
					float lastValue = this.value;
					this.value = newValue;
					if (ValueChanged != null)
					{
						ValueChanged(this, lastValue);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the knob.
		/// </summary>
		public Size TrackerKnobSize { get; set; }

		/// <summary>
		/// Gets the fallback design, which gets used if there was no design specified.
		/// </summary>
		protected override UIElementDesign FallbackDesign
		{
			get { return UITheme.Current.SliderDesign; }
		}

		public Slider()
		{
			MinValue = 0.0f;
			MaxValue = 1.0f;
			TrackerKnobSize = new Size(0.04f, 0.04f);
		}

		/// <summary>
		/// Clicking or dragging on the slider moves the knob to the pointer.
		/// </summary>
		public override void OnInputEvent(Command inputData)
		{
			base.OnInputEvent(inputData);

			switch (inputData.EventName)
			{
				case "ClickBegin":
				case "Click":
				case "DragBegin":
				case "DragMove":
					Value = GetValueAt(inputData.Position);
					inputData.IsHandled = true;
					break;
			}
		}

		/// <summary>
		/// Gets the value at the horizontal position of the given point.
		/// </summary>
		private float GetValueAt(Point position)
		{
			Rectangle area = DrawingArea;
			if (area.Width <= 0)
			{
				return Value;
			}
			float percentage = MathHelper.Clamp((position.X - area.Left) / area.Width, 0.0f, 1.0f);
			return MinValue + percentage * (MaxValue - MinValue);
		}

		/// <summary>
		/// Draws the bar, then the knob at the current value, then the children.
		/// </summary>
		protected override void DrawControl()
		{
			var design = Design as SliderDesign;
			if (design == null)
			{
				base.DrawControl();
				return;
			}

			Rectangle area = DrawingArea;
			if (design.Trackerbar != null)
			{
				design.Trackerbar.Draw(area, Rotation);
			}

			Material2DColored knob = design.Tracker;
			if (State == ControlState.Pressed && design.Pressed != null)
			{
				knob = design.Pressed;
			}
			else if (State == ControlState.Hovered && design.Hover != null)
			{
				knob = design.Hover;
			}

			if (knob != null)
			{
				float range = MaxValue - MinValue;
				float percentage = range != 0 ? (Value - MinValue) / range : 0.0f;
				var knobCenter = new Point(area.Left + percentage * area.Width, area.Center.Y);
				knob.Draw(Rectangle.FromCenter(knobCenter, TrackerKnobSize), Rotation);
			}

			for (int i = 0; i < Children.Count; i++)
			{
				Children[i].Draw();
			}
		}
	}
}
