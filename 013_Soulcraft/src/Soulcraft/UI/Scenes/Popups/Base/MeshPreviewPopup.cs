/*
 * Shows a 3D preview of a skin's mesh inside a popup. Open builds a fixed, locked camera and the
 * light, loads the front stone mesh once, then builds the preview model and effect from
 * PreviewSkin, so PreviewSkin must be set before Open. Each update ticks the model and restarts
 * MenuIdle when an animation finishes; each draw renders the stone, then the model at the skin's
 * PreviewMatrix. Close disposes camera, effect and model but keeps the stone for the next Open.
 */
using System.ComponentModel;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Rendering.Models;
using Delta.Rendering.Models.Animations;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Effects;
using Soulcraft.Entities.Units.Skins;

namespace Soulcraft.UI.Scenes.Popups.Base
{
	/// <summary>
	/// 3D preview popup
	/// </summary>
	public class MeshPreviewPopup : BasePopupScene
	{
		BaseSkin previewSkin;
		LookAtCamera camera;
		protected Model previewModel;
		Model frontStone;
		EditorEffect specialEffect;
		protected ScrollablePanel cardPanel;

		[Browsable(false)]
		public BaseSkin PreviewSkin
		{
			get
			{
				return (this.previewSkin);
			}
			set
			{
				// Rebuilds only when there is no skin or model yet, or the skin type or mesh name
				// changes; another skin of the same type and mesh keeps the current model.
				if ((previewSkin == null) || (previewModel == null) || !(previewSkin.GetType().Equals(value.GetType())) || !(previewSkin.MeshName.Equals(value.MeshName)))
				{
					previewSkin = value;
					UpdateModel();
				}
			}
		}

		public MeshPreviewPopup()
			: this(false, ButtonFlags.Right)
		{
		}

		public MeshPreviewPopup(bool constructFromContent)
			: this(constructFromContent, ButtonFlags.Right)
		{
		}

		public MeshPreviewPopup(bool constructFromContent, ButtonFlags setButtonFlags)
			: base(constructFromContent, setButtonFlags)
		{
		}

		#region BaseScene Members

		public override void Open()
		{
			base.Open();

			// Distance for tiger (menu)
			camera = new LookAtCamera(new Vector(-1.85f, -7.92f, -2.11f), new Vector(-1.222f, -5.19f, -0.99f));
			camera.IsLocked = true;
			camera.FOV = MathHelper.DegreeToRadians(15);

			// (-2, -1, 2) has length 3, so it normalizes to about (-0.667, -0.333, 0.667).
			Vector dir = new Vector(-2f, -1, 2);
			dir.Normalize();
			Light.Direction = dir;
			Light.AmbientColor = new Color(0.3f, 0.3f, 0.5f);
			Light.DirectionalColor = new PreciseColor(1.4f, 1.4f, 1.5f);

			// preload an updated UI model
			if (frontStone == null)
			{
				frontStone = new Model("MenuMesh1");
			}

			// rebuild preview models
			UpdateModel();
		}

		private void UpdateModel()
		{
			this.previewModel = new Model(PreviewSkin.MeshName);
			this.previewModel.LoadAnimations(PreviewSkin.AnimationMetaNames);
			this.previewModel.PlayAnimation("MenuIdle");

			// The old effect is stopped before a new one starts; an empty EffectName leaves no
			// effect.
			if (specialEffect != null)
			{
				specialEffect.Deactivate();
			}
			if (!PreviewSkin.EffectName.Equals(""))
			{
				this.specialEffect = EditorEffect.Activate(PreviewSkin.EffectName, PreviewSkin.PreviewMatrix.Translation);
			}
			else
			{
				this.specialEffect = null;
			}
		}

		public override void Close()
		{
			if (camera != null)
			{
				camera.Dispose();
				camera = null;
			}
			if (specialEffect != null)
			{
				specialEffect.Deactivate();
				specialEffect = null;
			}

			if (previewModel != null)
			{
				previewModel.Dispose();
				previewModel = null;
			}

			base.Close();
		}

		public override void GetPreloadData(BasePreloadData data)
		{
			base.GetPreloadData(data);
			data.AddMesh("MenuMesh1");
			data.AddEffect("MenuSnow", 1);
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			
			// update preview model to show natural animation
			if (previewModel != null)
			{
				AnimationData animation = previewModel.Tick();
				// When the playing animation finishes, MenuIdle starts again, so the idle loops.
				if (animation != null && animation.Finished)
				{
					previewModel.PlayAnimation("MenuIdle");
				}
			}
		}

		protected virtual void UpdatePageContent()
		{
			// NOP usually overwritten
		}

		protected override void DrawControl()
		{
			base.DrawControl();
			if (frontStone != null)
			{
				frontStone.Draw();
			}
			if (previewModel != null)
			{
				previewModel.Draw(ref PreviewSkin.PreviewMatrix);
			}
		}

		#endregion
	}
}
