/*
 * Provides a button for a world map location that draws status overlays on top of its base look.
 * Flags set by callers (IsLocked, IsPremium, Challenged, ChallengeType) decide in DrawControl
 * which overlays appear. The constructor and the Layer setter both keep every overlay material one
 * draw layer above the button. Preload registers each overlay material's name with the Preloader.
 */
using Delta.Graphics;
using Soulcraft.Level;
using Delta.Utilities.Datatypes;
using Delta.Rendering.Basics.Fonts;
using Delta.Rendering.Basics.Materials;
using Soulcraft.Engine;


namespace Soulcraft.UI.Buttons
{
	internal class WorldLocationButton : Button
	{
		private Material2DColored premiumLockeMaterial;

		private Material2DColored lockedMarterial;

		private Material2DColored premiumMaterial;

		private Material2DColored[] challengedMaterial;

		private Rectangle challengeRect;

		/// <summary>
		/// Default width and height that the constructor copies into LocalArea.
		/// </summary>
		public static readonly Size DefaultSize = new Size(0.17089844f, 0.119628906f);

		public static readonly int DefaultFontSize = 24;

		public override Delta.Rendering.Enums.RenderLayer Layer
		{
			get
			{
				return base.Layer;
			}
			set
			{
				if (this.Layer == value)
				{
					return;
				}
				base.Layer = value;
				// Overlays move to value + 1 so they keep drawing above the button's background
				// after a layer change.
				this.premiumLockeMaterial.DrawLayer = value + 1;
				this.lockedMarterial.DrawLayer = value + 1;
				this.premiumMaterial.DrawLayer = value + 1;
				for (int i = 0; i < this.challengedMaterial.Length; i++)
				{
					this.challengedMaterial[i].DrawLayer = value + 1;
				}
			}
		}

		public int LocationId
		{
			get;
			set;
		}

		public Point Offset
		{
			get;
			set;
		}

		public bool IsLocked
		{
			get;
			set;
		}

		public bool IsPremium
		{
			get;
			set;
		}

		public int RequiredLevel
		{
			get;
			set;
		}

		public bool Challenged
		{
			get;
			set;
		}

		public GameType ChallengeType
		{
			get;
			set;
		}

		internal WorldLocationButton()
		{
			// -1 stays as the location id until a caller assigns one.
			this.LocationId = -1;
			this.Offset = Point.Zero;
			this.IsLocked = false;
			this.IsPremium = false;
			this.Challenged = false;
			this.ChallengeType = GameType.Arena;
			this.RequiredLevel = 1;
			base.Identifier = "WorldLocationButton";
			this.FontSize = WorldLocationButton.DefaultFontSize;
			this.TextAlignment = Delta.Rendering.Basics.Fonts.TextAlignmentType.Right;
			this.LocalArea = new Delta.Utilities.Datatypes.Rectangle(0f, 0f, WorldLocationButton.DefaultSize.Width, WorldLocationButton.DefaultSize.Height);
			(base.Design as Delta.Scenes.UserInterfaces.Designs.TextControlDesign).TextColor = Color.Red;
			this.premiumLockeMaterial = new Material2DColored("LockedPremium")
			{
				DrawLayer = this.Layer + 1
			};
			this.lockedMarterial = new Material2DColored("LockedNoPremium")
			{
				DrawLayer = this.Layer + 1
			};
			this.premiumMaterial = new Material2DColored("LockedPremiumFree")
			{
				DrawLayer = this.Layer + 1
			};
			// The array position is the index DrawControl reads through (int)ChallengeType, so
			// each entry must sit at the index of its GameType value, Arena at GameType.Arena's
			// value and so on.
			this.challengedMaterial = new Material2DColored[] { new Material2DColored("GametypeArena")
			{
				BlendColor = Color.FromIntRGB(34, 248, 187),
				DrawLayer = this.Layer + 1
			}, new Material2DColored("GametypeRun")
			{
				BlendColor = Color.FromIntRGB(34, 248, 187),
				DrawLayer = this.Layer + 1
			}, new Material2DColored("GametypeSearch")
			{
				BlendColor = Color.FromIntRGB(34, 248, 187),
				DrawLayer = this.Layer + 1
			}, new Material2DColored("GametypeDefense")
			{
				BlendColor = Color.FromIntRGB(34, 248, 187),
				DrawLayer = this.Layer + 1
			}, new Material2DColored("GametypeBoss")
			{
				BlendColor = Color.FromIntRGB(34, 248, 187),
				DrawLayer = this.Layer + 1
			} };
			this.challengeRect = new Delta.Utilities.Datatypes.Rectangle(0f, 0f, 0.1171875f, 0.068359375f);
		}

		public override void Preload()
		{
			base.Preload();
			if (this.premiumLockeMaterial != null)
			{
				Preloader.PreloadMaterial(this.premiumLockeMaterial.Name);
			}
			if (this.lockedMarterial != null)
			{
				Preloader.PreloadMaterial(this.lockedMarterial.Name);
			}
			if (this.premiumMaterial != null)
			{
				Preloader.PreloadMaterial(this.premiumMaterial.Name);
			}
			for (int i = 0; i < this.challengedMaterial.Length; i++)
			{
				if (this.challengedMaterial[i] != null)
				{
					Preloader.PreloadMaterial(this.challengedMaterial[i].Name);
				}
			}
		}

		protected override void DrawControl()
		{
			base.DrawControl();
			// A locked button shows only the premium or normal lock image and returns, so the
			// premium and challenge overlays never draw on locked locations.
			if (this.IsLocked)
			{
				if (this.IsPremium)
				{
					this.premiumLockeMaterial.Draw(base.DrawingArea, 0f);
					return;
				}
				this.lockedMarterial.Draw(base.DrawingArea, 0f);
				return;
			}
			// Unlocked premium locations get the free-premium overlay, and a challenge icon can
			// still draw on top of it.
			if (this.IsPremium)
			{
				this.premiumMaterial.Draw(base.DrawingArea, 0f);
			}
			if (this.Challenged)
			{
				// The icon takes the top-left corner, half the button width wide and about 0.583
				// of that high: a 0.2-wide button gives an icon 0.1 by about 0.0583.
				Delta.Utilities.Datatypes.Rectangle drawingArea = new Delta.Utilities.Datatypes.Rectangle(base.DrawingArea.X, base.DrawingArea.Y, base.DrawingArea.Width * 0.5f, base.DrawingArea.Width * 0.5f * 5.83300026E-01f);
				this.challengedMaterial[(int)this.ChallengeType].Draw(drawingArea, 0f);
			}
		}

		protected internal override void Update()
		{
			base.Update();
		}
	}
}
