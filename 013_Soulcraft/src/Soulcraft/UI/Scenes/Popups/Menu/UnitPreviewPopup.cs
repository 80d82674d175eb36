/*
 * Shows a 3D preview of one unit in a popup, with its level, health and damage in stat cards.
 * AssignReferences binds the stat labels, and UpdateModel writes into them, so binding must come
 * first. Open reads PreviewUnit, so a unit must be assigned before the popup opens. Open then
 * fixes the camera, sets the renderer's global light and rebuilds the unit model. Each frame,
 * UpdateControl advances the model's animation and DrawControl draws the front stone and then the
 * unit, using the matrix that UpdateModel computed.
 */
using System;

using Soulcraft.Entities.Units;
using Soulcraft.Progress;

using Delta.Rendering.Models;
using Delta.Rendering.Models.Animations;
using Delta.Rendering.Cameras;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Rendering;

using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Controls;

using Soulcraft.Effects;

using Soulcraft.Entities.Units.Enemies.RogueEnemies;
using Soulcraft.Entities.Units.Enemies.TankEnemies;



namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class UnitPreviewPopup : BasePopupScene
	{
		private BaseUnit previewUnit;
		public BaseUnit PreviewUnit
		{
			get {  return this.previewUnit; }
			set
			{
				this.previewUnit = value;

				if (PreviewUnit == null || !previewUnit.GetType().Equals(value.GetType()) ||
				    !previewUnit.MeshName.Equals(value.MeshName))
				{
					this.UpdateModel();
				}
			}
		}


		private int unitLevel = 0;
		public int UnitLevel 
		{ 
			get { return unitLevel; } 
			set 
			{
				unitLevel = value;
				if (PreviewUnit == null)
					this.UpdateModel();
			} 
		}


		private LookAtCamera camera;
		protected Model previewModel;
		private Model frontStone;
		protected AnimationGroup previewMeshAnimGroup;
		private EditorEffect specialEffect = null;
		Matrix previewMatrix;



		Label headlineItemCompareLabel;
		protected ScrollablePanel cardPanel;

		Label[] statsNameLabels;
		Label[] statsValueLabels;
		Label detailsLabel;

		public UnitPreviewPopup() : this(false)
		{
		}

		public UnitPreviewPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
		{
			this.contentName = "MonsterDetailsPopup";
		}

		public override void Open()
		{
			base.Open();

			this.HeaderLabel.FontColor = Color.White;

			this.headlineItemCompareLabel.Text = Localization.Get("popupsubhead_defense_unit_stats");

			// PreviewUnit must be non-null here. Its runtime type selects the progress entry whose
			// description key fills the details text.
			ProgressData data = ProgressManager.Instance.GetProgressData(this.PreviewUnit.GetType());
			this.detailsLabel.Text = Localization.Get(data.DescriptionI18nIdentifier);
		
			this.camera = new LookAtCamera(new Vector(-2.05f, -9.29f, -2.67f), new Vector(-1.444f, -5.19f, -0.99f));
			this.camera.IsLocked = true;
			this.camera.FOV = MathHelper.DegreeToRadians(15);
			
			// Light is global renderer state, and nothing in this class restores it, so this
			// direction and these colours stay in effect after the popup closes. The direction is
			// normalized before it is assigned.
			Vector lightDir = new Vector(-2, -1, 2);
			lightDir.Normalize();
			Delta.Rendering.Light.Direction = lightDir;
			Delta.Rendering.Light.AmbientColor = new Color(0.3f, 0.3f, 0.5f);
			Delta.Rendering.Light.DirectionalColor = new PreciseColor(1.4f, 1.4f, 1.5f);

			// The stone mesh is created on the first open only and is reused on later opens of the
			// cached popup.
			if (this.frontStone == null)
				this.frontStone = new Model("MenuMesh1");
			
			this.UpdateModel();
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();
			
			if (this.previewModel != null)
			{
				// Tick advances the current clip. Once it reports Finished, starting with the Idle
				// clip begun in UpdateModel, the model switches to MenuIdle.
				var animData = this.previewModel.Tick();
				if (animData != null && animData.Finished)
				{
					this.previewModel.PlayAnimation("MenuIdle");
				}
			}
		}

		protected override void DrawControl()
		{
			base.DrawControl();
			
			if (this.frontStone != null)
				this.frontStone.Draw();

			if (this.previewModel != null)
				this.previewModel.Draw(ref this.previewMatrix);
		}
		
		private void UpdateModel()
		{
			// innerScale is 80% of the popup scale, cut further for the exact types Abomination
			// and FireGolem (×0.6) and Berserker (×0.8); subclasses are not matched. With Scale 1
			// this gives 0.8 by default, 0.48 for Abomination and 0.64 for Berserker.
			float innerScale = this.Scale * 0.8f;
			
			// resize preview model
			if (this.PreviewUnit.GetType() == typeof(Abomination) || this.PreviewUnit.GetType() == typeof(FireGolem))
			{
				innerScale *= 0.6f;
			}
			else if (this.PreviewUnit.GetType() == typeof(Berserker))
			{
				innerScale *= 0.8f;
			}

			// Scales the mesh by the unit's own Scale times innerScale and lifts it 0.18 along Z,
			// then combines that with a rotation about Z into previewMatrix.
			Matrix rot = Matrix.CreateRotationZ(-45f);
			Matrix mat = Matrix.CreateScaleAndTranslation(this.PreviewUnit.Scale * innerScale, Vector.UnitZ * 0.18f);
			Matrix.Multiply(ref mat, ref rot, ref this.previewMatrix);

			// A new Model replaces the old one on every call and starts with Idle.
			this.previewModel = new Model(this.PreviewUnit.MeshName);
			this.previewModel.LoadAnimations(this.PreviewUnit.animationMetaNames);
			this.previewModel.PlayAnimation("Idle");
			
			if (this.specialEffect != null)
			{
				this.specialEffect.Deactivate();
			}
			
			this.specialEffect = null;
	
			// Slots 0 to 2 show level, maximum health and damage. Health and damage are truncated,
			// so 120.9 shows as 120.
			this.statsNameLabels[0].Text = Localization.Get("stats_level");
			this.statsValueLabels[0].Text = this.PreviewUnit.Level.ToString();
			this.statsValueLabels[0].Visible = true;
			this.statsNameLabels[0].Visible = true;


			this.statsNameLabels[1].Text = Localization.Get("buff_health");
			this.statsValueLabels[1].Text = ((int)this.PreviewUnit.MaxHealth).ToString();;
			this.statsValueLabels[1].Visible = true;
			this.statsNameLabels[1].Visible = true;


			this.statsNameLabels[2].Text = Localization.Get("buff_damage");
			this.statsValueLabels[2].Text = ((int)this.PreviewUnit.Damage).ToString();;
			this.statsNameLabels[2].Visible = true;
			this.statsValueLabels[2].Visible = true;


			// Hides every slot from index 3 on. With the four slots bound in AssignReferences,
			// that is only the last one.
			int startIndex = 3;
			for (int i = startIndex; i < this.statsValueLabels.Length; i++)
			{
				this.statsValueLabels[i].Visible = false;
				this.statsNameLabels[i].Visible = false;
			}
		}
		
		public override void GetPreloadData(BasePreloadData data)
		{
			base.GetPreloadData(data);
			
			data.AddMesh("MenuMesh1");
			
			data.AddEffect("MenuSnow", 1);
		}
		
		public override void AssignReferences()
		{
			base.AssignReferences();
			
			this.cardPanel = this.GetChild<ScrollablePanel>("ScrollablePanel", true);
			
			if (this.cardPanel != null)
			{
				this.cardPanel.UseOverscrolling = false;
				this.cardPanel.LockScrolling = true;
			}
			
			if (this.buttonBar[3] != null)
			{
				this.buttonBar[3].ActionState = ActionButtonState.Back;
			}

			this.headlineItemCompareLabel = this.GetChild<Label>("HeadlineItemCompare", true);
			this.detailsLabel = this.GetChild<Label>("DescriptionLabel", true);

			// stats cards
			int items = 4;
			this.statsNameLabels = new Label[items];
			this.statsValueLabels = new Label[items];
			for (int i = 0; i < items; i++)
			{
				this.statsValueLabels[i] = this.GetChild<Label>("BuffValueLeft" + (i + 1).ToString(), true);
				this.statsNameLabels[i] = this.GetChild<Label>("BuffLabel" + (i + 1).ToString(), true);
			}
		}
	}
}
