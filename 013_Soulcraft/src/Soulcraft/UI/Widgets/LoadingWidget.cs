/*
 * Customises the progress bar for loading screens by drawing the "LoadingBox" material beneath the
 * base bar, with a fixed progress color and 1/256 padding on all sides. The Layer override keeps
 * that material's draw layer in step with the widget. The BackgroundColor setter discards
 * assignments. OnSizeChanged rescales the inner labels and padding by the new-to-old size ratio.
 */
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Scenes.UserInterfaces.Controls;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.UI.Labels;

namespace Soulcraft.UI.Widgets
{
	/// <summary>
	/// Customized progress bar widget for loading.
	/// </summary>
	public class LoadingWidget : ProgressWidget
	{
		/// <summary>
		/// Frame material drawn before the bar; Preload loads it by name.
		/// </summary>
		Delta.Rendering.Basics.Materials.Material2DColored background;

		public override RenderLayer Layer
		{
			get { return base.Layer; }
			set
			{
				if (base.Layer != value)
				{
					base.Layer = value;

					this.background.DrawLayer = value;
				}
			}
		}

		public override Delta.Utilities.Datatypes.Color BackgroundColor
		{
			set { }
			get { return base.BackgroundColor; }
		}

		public LoadingWidget()
		{								
			this.Identifier = "LoadingWidget";
			LocalArea = new Rectangle(0f, 0f, 190f / 512f, 13.5f / 512f);

			this.ProgressColor = Color.CornflowerBlue;

			// The design background is cleared so that only the LoadingBox material frames the
			// bar.
			if (this.Design != null)
				this.Design.Background = null;

			this.background = new Material2DColored("LoadingBox") { DrawLayer = this.Layer };

			this.paddingLeft = this.paddingRight = 1f / 256f;
			this.paddingTop = this.paddingBottom = 1f / 256f;
		}

		public override void Preload()
		{
			base.Preload();
			
			Preloader.PreloadMaterial(this.background.Name);
		}

		protected override void DrawControl()
		{
			// Drawing the frame before base.DrawControl puts the progress bar over it.
			if (this.background != null)
				this.background.Draw(this.DrawingArea, 0f);

			base.DrawControl();
		}

		/// <summary>
		/// Refreshes the widget after the size of it changed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="oldSize">Old size of the widget</param>
		/// <param name="newSize">New size of the widget</param>
		protected override void OnSizeChanged(BaseUIElement sender, Size newSize, Size oldSize)
		{
			// Per-axis ratio: growing from width 0.2 to 0.4 gives 2, which doubles label widths
			// and the left and right padding.
			var scale = new Size(newSize.Width / oldSize.Width, newSize.Height / oldSize.Height);

			this.progressLabel.Size *= scale;
			this.negativeProgressLabel.Size *= scale;
			this.textLabel.Size *= scale;
			this.paddingLeft *= scale.Width;
			this.paddingRight *= scale.Width;
			this.paddingTop *= scale.Height;
			this.paddingBottom *= scale.Height;
		}
	}
}
