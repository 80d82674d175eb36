/*
 * Shows a floating health bar and level label over one enemy, styled by the enemy's StatMultiplier
 * tier. The constructor picks one of four background/additive material pairs and builds a progress
 * widget and a label as children. Update, reached through Tick, lets any buff with a positive
 * health override take over the bar's colours and fill. It then anchors the bar above the enemy's
 * head bone in screen space and refreshes the label. Render draws the result.
 */
#region ===================================== USINGS =====================================

using Delta;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.UI.Labels;
using Label = Soulcraft.UI.Labels.Label;


#endregion

namespace Soulcraft.UI.Widgets.GameWidgets
{
    /// <summary>
    /// Draws a healthbar for given enemy
    /// </summary>
    public class EnemyHealthBar : HealthBar
    {
        /// <summary>
        /// These materials are static, so every bar in the same tier shares one instance, created
        /// the first time its property is read. Setting DrawLayer on one in the constructor
        /// therefore changes it for every bar that uses it.
        /// </summary>
        private static Material2DColored enemyHealthBar1Material;
        private static Material2DColored enemyHealthBar2Material;
        private static Material2DColored enemyHealthBar3Material;
        private static Material2DColored enemyHealthBar4Material;
        private static Material2DColored enemyHealthBarAdditive1Material;
        private static Material2DColored enemyHealthBarAdditive2Material;
        private static Material2DColored enemyHealthBarAdditive3Material;
        private static Material2DColored enemyHealthBarAdditive4Material;

        private static Material2DColored EnemyHealthBar1Material
        {
            get
            {
                if (enemyHealthBar1Material == null)
                {
                    enemyHealthBar1Material = new Material2DColored("EnemyHealthBar1");
                }

                return enemyHealthBar1Material;
            }
        }

        private static Material2DColored EnemyHealthBar2Material
        {
            get
            {
                if (enemyHealthBar2Material == null)
                {
                    enemyHealthBar2Material = new Material2DColored("EnemyHealthBar2");
                }

                return enemyHealthBar2Material;
            }
        }

        private static Material2DColored EnemyHealthBar3Material
        {
            get
            {
                if (enemyHealthBar3Material == null)
                {
                    enemyHealthBar3Material = new Material2DColored("EnemyHealthBar3");
                }

                return enemyHealthBar3Material;
            }
        }

        private static Material2DColored EnemyHealthBar4Material
        {
            get
            {
                if (enemyHealthBar4Material == null)
                {
                    enemyHealthBar4Material = new Material2DColored("EnemyHealthBar4");
                }

                return enemyHealthBar4Material;
            }
        }

        private static Material2DColored EnemyHealthBarAdditive1Material
        {
            get
            {
                if (enemyHealthBarAdditive1Material == null)
                {
                    enemyHealthBarAdditive1Material = new Material2DColored("EnemyHealthBarAdditive1");
                }

                return enemyHealthBarAdditive1Material;
            }
        }

        private static Material2DColored EnemyHealthBarAdditive2Material
        {
            get
            {
                if (enemyHealthBarAdditive2Material == null)
                {
                    enemyHealthBarAdditive2Material = new Material2DColored("EnemyHealthBarAdditive2");
                }

                return enemyHealthBarAdditive2Material;
            }
        }

        private static Material2DColored EnemyHealthBarAdditive3Material
        {
            get
            {
                if (enemyHealthBarAdditive3Material == null)
                {
                    enemyHealthBarAdditive3Material = new Material2DColored("EnemyHealthBarAdditive3");
                }

                return enemyHealthBarAdditive3Material;
            }
        }

        private static Material2DColored EnemyHealthBarAdditive4Material
        {
            get
            {
                if (enemyHealthBarAdditive4Material == null)
                {
                    enemyHealthBarAdditive4Material = new Material2DColored("EnemyHealthBarAdditive4");
                }

                return enemyHealthBarAdditive4Material;
            }
        }

        #region ===================================== VARIABLES =====================================

        /// <summary>
        /// Default colours. Update puts them back whenever no buff overrides them.
        /// </summary>
        private Color healthColor;
        private Color healthReductionColor;

        private Label levelLabel;

        #endregion

        #region ===================================== PROPERTIES =====================================

        /// <summary>
        /// Keeps levelLabel one layer above the bar when the layer changes. healthProgressWidget is
        /// not re-layered here.
        /// </summary>
        public override RenderLayer Layer 
        { 
            get { return base.Layer; } 
            set
            {
                if (Layer != value)
                {
                    base.Layer = value;

                    if (levelLabel != null)
                    {
                        levelLabel.Layer = value + 1;
                    }
                }
            } 
        }

        /// <summary>
        /// Color of health
        /// </summary>
        public Color HealthColor
        {
            // Returns the widget's current colour when the widget exists. During a buff override
            // that can differ from the stored healthColor.
            get
            { 
                return healthProgressWidget != null ? healthProgressWidget.ProgressColor : healthColor;
            }

            set
            {
                // Stored even when the widget exists, so Update can restore it after an override
                // ends.
                healthColor = value;

                if (healthProgressWidget != null)
                {
                    healthProgressWidget.ProgressColor = healthColor;
                }
            }
        }

        #endregion

        #region ===================================== METHODS =====================================

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="holder">entity which health we want to show</param>
        public EnemyHealthBar(BaseEnemy holder)
            : base(holder)
        {
            Identifier = "EnemyHealthBar";

            LocalArea = new Rectangle(0, 0, 340 * GameSettings.PixelWidth, 122 * GameSettings.PixelHeight);

            var design = Design;

            design.Background = EnemyHealthBar1Material;
            healthBarAdditiveMaterial = EnemyHealthBarAdditive1Material;

            // Tiers by StatMultiplier: up to 1 uses tier 1, up to 1.5 tier 2, up to 2 tier 3,
            // anything above tier 4. Example: 1.8 fails the 1.5 test and passes the 2.0 test, so
            // it gets tier 3.
            if (holder.StatMultiplier > 1.0f)
            {
                if (holder.StatMultiplier <= 1.5f)
                {
                    design.Background = EnemyHealthBar2Material;
                    healthBarAdditiveMaterial = EnemyHealthBarAdditive2Material;
                }
                else if (holder.StatMultiplier <= 2.0f)
                {
                    design.Background = EnemyHealthBar3Material;
                    healthBarAdditiveMaterial = EnemyHealthBarAdditive3Material;
                }
                else
                {
                    design.Background = EnemyHealthBar4Material;
                    healthBarAdditiveMaterial = EnemyHealthBarAdditive4Material;
                }
            }

            // The additive layer goes one layer above the background.
            design.Background.DrawLayer = Layer;
            healthBarAdditiveMaterial.DrawLayer = Layer + 1;

            healthColor = Color.Red;
            healthReductionColor = new Color(1.0f, 0.73f, 0.23f, 1.0f);

			// The fill sits inside the frame at (124, 62) scaled pixels. It is 186x20, starts full
			// at Progress 1 and shows lost health in healthReductionColor.
			healthProgressWidget = new ProgressWidget();
            healthProgressWidget.Position = new Point(124 * GameSettings.PixelWidth, 62 * GameSettings.PixelHeight);
			healthProgressWidget.MinSize = new Size(0, 0);
			healthProgressWidget.Size = new Size(186 * GameSettings.PixelWidth, 20 * GameSettings.PixelHeight);
			healthProgressWidget.ProgressColor = healthColor;
			healthProgressWidget.EnableNegativeProgress = true;
			healthProgressWidget.NegativeProgressColor = healthReductionColor;
			healthProgressWidget.Gradient = Gradient.LeftRight;
			healthProgressWidget.Progress = 1.0f;
            healthProgressWidget.Layer = Layer;

            Add(healthProgressWidget);

            // The text stays empty until the first Update writes the enemy's level into it.
            levelLabel = new Label
            {
                Position = new Point(32 * GameSettings.PixelWidth, 40 * GameSettings.PixelHeight),
                Size = new Size(72 * GameSettings.PixelWidth, 70 * GameSettings.PixelHeight),
                FontSize = 20,
                Text = "",
                Layer = Layer + 1
            };

            Add(levelLabel);
		}

        /// <summary>
        /// Update enemy health bar
        /// </summary>
        public void Tick()
        {
            Update();
        }

        protected internal override void Update()
        {
            base.Update();

            // Runs after base.Update, so with no holder the base update still happens but nothing
            // below it does.
            if (holder == null)
            {
                return;
            }

            bool anyHealthOverride = false;

            // Every buff with a positive override writes the widget, so when several apply, the
            // last one in ActiveBuffs wins. Example: an override of 30 against a maximum of 120
            // sets Progress to 0.25.
            foreach (var activeBuff in holder.ActiveBuffs)
            {
                var healthOverride = activeBuff.GetHealthOverride();

                if (healthOverride > 0)
                {
                    anyHealthOverride = true;
                    healthProgressWidget.ProgressColor = activeBuff.GetHealthColorOverride();
                    healthProgressWidget.NegativeProgressColor = activeBuff.GetHealthReductionColorOverride();
                    healthProgressWidget.Progress = healthOverride / activeBuff.GetMaxHealthOverride();
                }
            }

			// Only the colours are restored here. Progress is not touched in this branch.
			if (!anyHealthOverride)
			{
				healthProgressWidget.ProgressColor = healthColor;
				healthProgressWidget.NegativeProgressColor = healthReductionColor;
			}

            // Gets enemys position and place health bar over unit model
            var enemyPosition = holder.Position;

            enemyPosition = holder.HeadBoneMatrix.Translation;
            // Lifts the anchor 1.5 along Z above the head bone before projecting it to the screen.
            enemyPosition.Z += 1.5f;

            var screenPosition = Screen.Project(enemyPosition);

            // Centres the bar on the projected point by subtracting half its Size. Example: a
            // 340x122 bar at pixel factor 1 moves back by (170, 61).
            Position = new Point(screenPosition) - new Point(Size.WidthHalf, Size.HeightHalf);

            levelLabel.Text = holder.Level.ToString();
            // Uses the same thresholds as the constructor's material tiers: white up to 1,
            // LightOrange up to 1.5, the reduction colour up to 2, red above 2.
            levelLabel.FontColor = holder.StatMultiplier <= 1.0f ? Color.White :
                   holder.StatMultiplier <= 1.5f ? Color.LightOrange :
                   holder.StatMultiplier <= 2.0f ? healthReductionColor :
                   Color.Red;
        }

        /// <summary>
        /// Renders health bar
        /// </summary>
        public void Render()
        {
            DrawControl();
        }

        #endregion
    }
}
