// Stands in for the Android host: android.widget, laid out but not drawn.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context)
			: base(context)
		{
		}

		/// <summary>
		/// Gravity is dropped in this stub, as are the gravity setters of LinearLayout, unlike
		/// Android, where it places the children inside the layout.
		/// </summary>
		public void SetGravity(GravityFlags gravity)
		{
		}

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height)
				: base(width, height)
			{
			}
		}
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context)
			: base(context)
		{
		}

		public Orientation Orientation { get; set; }

		public void SetGravity(GravityFlags gravity)
		{
		}

		public void SetHorizontalGravity(GravityFlags horizontalGravity)
		{
		}

		public void SetVerticalGravity(GravityFlags verticalGravity)
		{
		}

		public new class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams(int width, int height)
				: base(width, height)
			{
			}
		}
	}

	public class TextView : View
	{
		public TextView(Context context)
			: base(context)
		{
		}

		public string Text { get; set; }

		public float TextSize { get; set; }

		public GravityFlags Gravity { get; set; }

		public TextAlignment TextAlignment { get; set; }

		public void SetMaxWidth(int maxPixels)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context)
			: base(context)
		{
		}

		/// <summary>
		/// The bitmap is not kept here, unlike Android, which shows it.
		/// </summary>
		public void SetImageBitmap(Bitmap bm)
		{
		}

		public void SetMaxWidth(int maxWidth)
		{
		}

		public void SetScaleType(ScaleType scaleType)
		{
		}

		public sealed class ScaleType : Java.Lang.Object
		{
			public static readonly ScaleType FitCenter = new ScaleType();

			private ScaleType()
			{
			}
		}
	}

	/// <summary>
	/// A short message over the app. There is no screen here: showing it writes it to the log.
	/// </summary>
	public class Toast : Java.Lang.Object
	{
		private readonly string text;

		private Toast(string text)
		{
			this.text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text);
		}

		public void Show()
		{
			Android.Util.Log.Info("Toast", text);
		}
	}
}
