using Android.Views;
using Android.Widget;

namespace Delta.Platforms.MonoDroid
{
	/// <summary>
	/// Places the banner ad on the screen: the alignments set the gravity of the activity's ad
	/// layout, on the UI thread.
	/// </summary>
	public static class AdHelper
	{
		private static HorizontalAlignment horizontalAlignment = HorizontalAlignment.Center;
		private static VerticalAlignment verticalAlignment = VerticalAlignment.Bottom;

		public static HorizontalAlignment HorizontalAlignment
		{
			get { return horizontalAlignment; }
			set
			{
				horizontalAlignment = value;
				UpdateLayout();
			}
		}

		public static VerticalAlignment VerticalAlignment
		{
			get { return verticalAlignment; }
			set
			{
				verticalAlignment = value;
				UpdateLayout();
			}
		}

		private static void UpdateLayout()
		{
			LinearLayout layout = MonoDroidActivity.AdMobViewLayout;
			if (layout == null || MonoDroidActivity.Current == null)
			{
				return;
			}

			GravityFlags gravity;
			switch (horizontalAlignment)
			{
				case HorizontalAlignment.Left: gravity = GravityFlags.Left; break;
				case HorizontalAlignment.Right: gravity = GravityFlags.Right; break;
				case HorizontalAlignment.Strech: gravity = GravityFlags.FillHorizontal; break;
				default: gravity = GravityFlags.CenterHorizontal; break;
			}
			switch (verticalAlignment)
			{
				case VerticalAlignment.Top: gravity |= GravityFlags.Top; break;
				case VerticalAlignment.Center: gravity |= GravityFlags.CenterVertical; break;
				case VerticalAlignment.Strech: gravity |= GravityFlags.FillVertical; break;
				default: gravity |= GravityFlags.Bottom; break;
			}
			MonoDroidActivity.Current.RunOnUiThread(() => layout.SetGravity(gravity));
		}
	}
}
