/*
 * Health bar panel for one enemy, wrapping a ProgressBar that colours lost health with a separate
 * negative-progress colour. The constructor picks size, materials and colour by tier. Bosses get a
 * fixed bar at the top centre, enemies with StatMultiplier above 1.3 get a purple elite bar, and
 * others get a plain bar, with elite and plain sizes scaled by 0.7. Each Tick sets the fill from
 * health or from a buff's health override, flags a flash when health dropped, and, for non-bosses,
 * moves the panel above the projected head position. DrawControl fades an additive flash over
 * about 0.1 seconds, and Draw skips dead enemies.
 */
namespace Soulcraft.UI.InGame;

public class EnemyHealthBar : Delta.UserInterface.Controls.Panel
{
	private Delta.Utilities.Datatypes.Color healthColor;

	private Soulcraft.Entities.Units.Enemies.BaseEnemy holder;

	private Delta.UserInterface.Controls.ProgressBar progressBar;

	private Delta.UserInterface.Materials.Material? additiveMaterial;

	private float dmgBlinkTime;

	private bool blinkHealth;

	private float holderHealthLastFrame;

	private Delta.Utilities.Datatypes.Color healthReductionColor;

	public Delta.Utilities.Datatypes.Color HealthColor
	{
		get
		{
			// Reads back the bar's colour, which Tick may have replaced with a buff override, so
			// the result can differ from the stored healthColor.
			if (progressBar != null)
			{
				return progressBar.ProgressColor;
			}
			return healthColor;
		}
		set
		{
			// The bar is only updated when the colour changes; Tick also reapplies healthColor
			// whenever no override is active.
			if (healthColor != value)
			{
				healthColor = value;
				if (progressBar != null)
				{
					progressBar.ProgressColor = healthColor;
				}
			}
		}
	}

	public EnemyHealthBar(Soulcraft.Entities.Units.Enemies.BaseEnemy holder)
		: base(constructFromContent: false)
	{
		this.holder = holder;
		base.Identifier = "EnemyHealthBar";
		// Seeded with the current health so the first Tick does not flash.
		holderHealthLastFrame = holder.Health;
		blinkHealth = false;
		dmgBlinkTime = 0f;
		HandleInput = false;
		healthColor = Delta.Utilities.Datatypes.Color.Red;
		healthReductionColor = new Delta.Utilities.Datatypes.Color(1f, 0.73f, 0.23f, 1f);
		progressBar = new Delta.UserInterface.Controls.ProgressBar
		{
			ProgressColor = healthColor,
			NegativeProgressColor = healthReductionColor,
			EnableNegativeProgress = true
		};
		Add(progressBar);
		float scale = 0.7f;
		if (holder.IsBossUnit)
		{
			base.HorizontalAlignment = Delta.UserInterface.LayoutProperties.HorizontalAlignmentType.Center;
			base.VerticalAlignment = Delta.UserInterface.LayoutProperties.VerticalAlignmentType.Top;
			base.Margin = new Delta.UserInterface.LayoutProperties.Margin(0f, 0.0125f, 0f, 0f);
			base.DefaultMaterial = new Delta.UserInterface.Materials.Material("EnemyHealthBarBoss");
			additiveMaterial = new Delta.UserInterface.Materials.Material("EnemyHealthBarBossAdditive");
			base.Size = new Delta.Utilities.Datatypes.Size(0.359375f, 0.07128906f);
			progressBar.Margin = new Delta.UserInterface.LayoutProperties.Margin(0.013671875f, 0.0078125f, 0f, 0f);
			progressBar.Size = new Delta.Utilities.Datatypes.Size(0.33203125f, 0.0126953125f);
		}
		else if (holder.StatMultiplier > 1.3f)
		{
			base.DefaultMaterial = new Delta.UserInterface.Materials.Material("EnemyHealthBarElite");
			additiveMaterial = new Delta.UserInterface.Materials.Material("EnemyHealthBarEliteAdditive");
			base.Size = new Delta.Utilities.Datatypes.Size(0.1953125f, 0.059570312f) * scale;
			progressBar.Margin = new Delta.UserInterface.LayoutProperties.Margin(0.009765625f, 0.01171875f, 0f, 0f) * scale;
			progressBar.Size = new Delta.Utilities.Datatypes.Size(0.17578125f, 0.017578125f) * scale;
			// Assigned to the field directly rather than through HealthColor, so the bar is
			// updated by hand on the next line.
			healthColor = Delta.Utilities.Datatypes.Color.FromIntRGB(124, 28, 223);
			progressBar.ProgressColor = healthColor;
		}
		else
		{
			base.DefaultMaterial = new Delta.UserInterface.Materials.Material("EnemyHealthBar");
			additiveMaterial = new Delta.UserInterface.Materials.Material("EnemyHealthBarAdditive");
			base.Size = new Delta.Utilities.Datatypes.Size(0.16699219f, 0.0234375f) * scale;
			progressBar.Margin = new Delta.UserInterface.LayoutProperties.Margin(0.0087890625f, 0.0068359375f, 0f, 0f) * scale;
			progressBar.Size = new Delta.Utilities.Datatypes.Size(0.14941406f, 0.0087890625f) * scale;
		}
	}

	protected override void Tick()
	{
		base.Tick();
		if (holder == null)
		{
			return;
		}
		bool hasHealthOverride = false;
		// Each buff with a positive override overwrites the bar, so when several apply, the last
		// one in ActiveBuffs wins. Example: override 30 of max 120 gives Progress 0.25.
		foreach (Soulcraft.AttributeModifiers.AttributeModifier activeBuff in holder.ActiveBuffs)
		{
			float healthOverride = activeBuff.GetHealthOverride();
			if (healthOverride > 0f)
			{
				hasHealthOverride = true;
				progressBar.ProgressColor = activeBuff.GetHealthColorOverride();
				progressBar.NegativeProgressColor = activeBuff.GetHealthReductionColorOverride();
				progressBar.Progress = healthOverride / activeBuff.GetMaxHealthOverride();
			}
		}
		if (!hasHealthOverride)
		{
			progressBar.ProgressColor = healthColor;
			progressBar.NegativeProgressColor = healthReductionColor;
			progressBar.Progress = holder.Health / holder.MaxHealth;
		}
		// A drop sets the flash and lowers the baseline; a rise (healing) only raises the baseline
		// without flashing.
		if (holder.Health < holderHealthLastFrame)
		{
			blinkHealth = true;
			holderHealthLastFrame = holder.Health;
		}
		else if (holderHealthLastFrame < holder.Health)
		{
			holderHealthLastFrame = holder.Health;
		}
		if (!holder.IsBossUnit)
		{
			// The anchor is the head bone position raised by Height along Z, plus 1.5 more units.
			Delta.Utilities.Datatypes.Vector headPosition = holder.HeadBoneMatrix.Translation + Delta.Utilities.Datatypes.Vector.UnitZ * holder.Height;
			headPosition.Z += 1.5f;
			Delta.Utilities.Datatypes.Vector screenPosition = BralaVan.Screen.Project(headPosition);
			float x = screenPosition.X;
			Delta.Utilities.Datatypes.Rectangle drawArea = base.DrawArea;
			float left = x - drawArea.Size.WidthHalf;
			float y = screenPosition.Y;
			drawArea = base.DrawArea;
			float top = y - drawArea.Size.HeightHalf;
			drawArea = BralaVan.Screen.Area;
			// Centres the panel on the projected point, with top measured from the screen area's
			// Top. Example: a plain bar is 0.1169 wide, so a point at X 0.5 gives left 0.5 −
			// 0.0585 = 0.4415.
			base.Margin = new Delta.UserInterface.LayoutProperties.Margin(left, top - drawArea.Top, 0f, 0f);
		}
	}

	public override void Draw()
	{
		// Health at or below zero, or an AIState equal to its default value, suppresses the bar
		// without touching its state.
		if (holder == null || holder.Health <= 0f || holder.AIState == default)
		{
			return;
		}
		if (Soulcraft.Setup.RenderUI)
		{
			base.Draw();
		}
	}

	protected override void DrawControl()
	{
		base.DrawControl();
		if (blinkHealth && additiveMaterial != null)
		{
			// Alpha falls linearly from 1 at time 0 to 0 at 0.1; at 0.05 it is 0.5. Time advances
			// here in DrawControl, so the flash only progresses on frames where the control is
			// drawn.
			float alpha = (0.1f - dmgBlinkTime) * 10f;
			additiveMaterial.BlendColor = new Delta.Utilities.Datatypes.Color(Delta.Utilities.Datatypes.Color.White, alpha);
			additiveMaterial.Draw(base.DrawArea, base.ClipArea);
			dmgBlinkTime += BralaVan.Time.Delta;
			if (dmgBlinkTime > 0.1f)
			{
				blinkHealth = false;
				dmgBlinkTime = 0f;
			}
		}
	}

	public override void GetPreloadData(Delta.Utilities.Helpers.Preloading.BasePreloadData data)
	{
		base.GetPreloadData(data);
		// Registers the flash material for preloading, since it is drawn directly rather than as
		// the panel's DefaultMaterial.
		if (additiveMaterial != null)
		{
			data.AddUIMaterial(additiveMaterial.Name);
		}
	}
}
