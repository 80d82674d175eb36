/*
 * Builds and drives the in-game overlay: a status bar, skill widgets for boots, armor, weapon and
 * amulet, invisible buttons laid over them, a potion button, a soul counter, status text and two
 * on-screen sticks. Each Tick repositions the widgets and picks the active input source (touch
 * sticks, gamepad, or mouse and keyboard). Every input source turns a direction into
 * camera-relative ControllerData through ProcessControlls, and Tick copies that data into the
 * player as its last step. Button actions from every source go through ButtonReleased; a failed
 * ability use sets a flag in buttonPressQueued, and the next Tick replays it. Render draws the
 * controls, the status text and pulsing hint arrows, which GetHintPosition and GetHintRotation
 * place around their target control.
 */
using System;
using Delta;
using BralaVan;
using Delta.Rendering.Basics;
using Delta.Rendering;
using Delta.Rendering.Enums;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.InputSystem;
using Delta.Rendering.Basics.Fonts;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.I18n;
using Soulcraft.Level;
using Soulcraft.Controller;

namespace Soulcraft.UI.Widgets.GameWidgets
{
    /// <summary>
    /// The heads up display of the game
    /// </summary>
    public class Hud : BaseWidget
    {
        /// <summary>
        /// Margin in screen units. It keeps widgets off the screen edges and spaces hint arrows
        /// away from the control they point at.
        /// </summary>
        public const float BorderOffset = 0.01f;

        private BasePlayer player;
        private PlayerStatusBar statusBar;
        private SkillWidget bootsSkillWidget;
        private SkillWidget armorSkillWidget;
        private SkillWidget weaponSkillWidget;
        private SkillWidget amuletSkillWidget;
        /// <summary>
        /// Which of weapon or amulet the HUD treats as the active attack skill. It starts as
        /// Invalid and becomes Weapon in the constructor only if the player has a weapon ability.
        /// Tick compares it with player.SelectedSkill.Type.
        /// </summary>
        private EquipmentType activeAttackSkillType;
        /// <summary>
        /// Left-half touch stick. It and attackController both report through PadMoved, which tells
        /// them apart by sender.
        /// </summary>
        private Controller movementControler;
        private Controller attackController;
        /// <summary>
        /// Both stick data fields are reset to Zero in Tick while the player exists and the HUD is
        /// visible. Input handlers then refill them, and the end of Tick writes them into the
        /// player.
        /// </summary>
        private ControllerData movementControllerData;
        private ControllerData attackControllerData;
        /// <summary>
        /// These buttons have empty text and are never passed to Add. Tick positions and ticks each
        /// one itself. Armor and boots buttons exist only with the matching ability, the multi
        /// button only with a weapon or amulet ability, and the potion button always.
        /// </summary>
        private GameButton armorButton;
        private GameButton bootsButton;
        private GameButton multiButton;
        private GameButton potionButton;
        /// <summary>
        /// One retry flag per button: index 0 is the multi button, 1 is armor and 2 is boots. The
        /// potion button has no slot.
        /// </summary>
        private bool[] buttonPressQueued;
        private SoulViewWidget soulViewWidget;
        private StatusText statusText;

        public override RenderLayer Layer
        {
            get
            {
                return base.Layer;
            }
            set
            {
                // Skipping an unchanged value avoids pushing the same layer down to every child
                // again.
                if (base.Layer == value)
                    return;

                base.Layer = value;
                // Children keep the same offsets the constructor gives them. The status bar sits
                // two layers above the HUD, the amulet widget one above, and the rest share the
                // HUD layer.
                this.statusBar.Layer = (RenderLayer)((int)value + 2);
                // Skill widgets are null when the player lacks that ability, so each one is
                // checked before use.
                if (this.bootsSkillWidget != null)
                    this.bootsSkillWidget.Layer = value;
                if (this.armorSkillWidget != null)
                    this.armorSkillWidget.Layer = value;
                if (this.weaponSkillWidget != null)
                    this.weaponSkillWidget.Layer = value;
                if (this.amuletSkillWidget != null)
                    this.amuletSkillWidget.Layer = (RenderLayer)((int)value + 1);
                this.movementControler.Layer = value;
                this.attackController.Layer = value;
                this.soulViewWidget.Layer = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Hud"/> class.
        /// </summary>
        /// <param name="player">The player.</param>
        public Hud(BasePlayer player)
        {
            this.player = player;
            Identifier = "Hud";
            // The HUD spans the whole screen so its children can be placed in screen-relative
            // coordinates.
            LocalArea = new Rectangle(0, 0, Screen.Area.Width, Screen.Area.Height);
            // With no background, the game scene stays visible behind the overlay.
            Design.Background = null;

            this.movementControllerData = ControllerData.Zero;
            this.attackControllerData = ControllerData.Zero;
            // Three slots, matching the index mapping described on the field.
            this.buttonPressQueued = new bool[3];
            // This stays Invalid when there is no weapon ability, which keeps the multi-button
            // swap logic in ButtonReleased from running.
            this.activeAttackSkillType = EquipmentType.Invalid;

            this.statusBar = new PlayerStatusBar(player);
            this.statusBar.Layer = (RenderLayer)((int)this.Layer + 2);
            // The bar is centred horizontally, with its bottom edge BorderOffset above the HUD
            // bottom. For example, a width of 1 and a bar width of 0.5 gives X = 0.5 - 0.25 =
            // 0.25.
            this.statusBar.Position = new Point(this.LocalArea.Center.X - 
                                                this.statusBar.Size.WidthHalf, 
                                                this.LocalArea.Bottom - 
                                                this.statusBar.Size.Height - 
                                                BorderOffset);
            this.Add(this.statusBar);

            // Abilities is indexed by the EquipmentType value cast to int. A null entry means no
            // widget and no button for that slot.
            if (player.Abilities[(int)EquipmentType.Boots] != null)
            {
                bootsSkillWidget = new SkillWidget(player.Abilities[(int)EquipmentType.Boots]);
                this.bootsSkillWidget.Layer = this.Layer;
                // Boots go on the right edge, with the widget's bottom at the vertical centre.
                // Tick overwrites this position every frame so the widget sits above the attack
                // stick.
                bootsSkillWidget.Position = new Point(LocalArea.Right -
                                                       bootsSkillWidget.Size.Width -
                                                       BorderOffset,
                                                       LocalArea.Center.Y -
                                                       bootsSkillWidget.Size.Height);
                this.Add(this.bootsSkillWidget);

                // The button covers the widget exactly. Adding LocalArea.TopLeft converts the
                // widget's local position into the button's coordinates.
                this.bootsButton = new GameButton("", LocalArea.TopLeft + bootsSkillWidget.Position, 
                                                  bootsSkillWidget.Size);
                this.bootsButton.Released += new GameButton.StateCallback(ButtonReleased);
            }

            if (player.Abilities[(int)EquipmentType.Armor] != null)
            {
                armorSkillWidget = new SkillWidget(player.Abilities[(int)EquipmentType.Armor]);
                this.armorSkillWidget.Layer = this.Layer;
                // Armor mirrors boots on the left edge. Tick later moves it above the movement
                // stick.
                armorSkillWidget.Position = new Point(LocalArea.Left + 
                                                       BorderOffset, 
                                                       LocalArea.Center.Y - 
                                                       armorSkillWidget.Size.Height);
                this.Add(this.armorSkillWidget);

                this.armorButton = new GameButton("", LocalArea.TopLeft + armorSkillWidget.Position, 
                                                  armorSkillWidget.Size);
                this.armorButton.Released += new GameButton.StateCallback(ButtonReleased);
            }

            if (player.Abilities[(int)EquipmentType.Weapon] != null)
            {
                weaponSkillWidget = new SkillWidget(player.Abilities[(int)EquipmentType.Weapon]);
                // The weapon widget gets a fixed size and no border. It is anchored to the status
                // bar's top-right corner and pushed 0.0078125 past the right edge and above the
                // top.
                this.weaponSkillWidget.Size = new Size(0.1484375f, 0.1484375f);
                this.weaponSkillWidget.Border = false;
                this.weaponSkillWidget.Layer = this.Layer;
                weaponSkillWidget.Position = new Point(this.statusBar.LocalArea.Right -
                                                        this.weaponSkillWidget.Size.Width + 0.0078125f,
                                                        this.statusBar.LocalArea.Top - 0.0078125f);
                this.Add(this.weaponSkillWidget);

                // The weapon is the initial active attack skill, so the multi button starts by
                // switching to the amulet.
                this.activeAttackSkillType = EquipmentType.Weapon;
            }

            if (player.Abilities[(int)EquipmentType.Amulet] != null)
            {
                this.amuletSkillWidget = new SkillWidget(player.Abilities[(int)EquipmentType.Amulet]);
                // The amulet widget sits at a fixed offset inside the status bar, at a smaller
                // size and one layer above the HUD.
                this.amuletSkillWidget.Position = this.statusBar.Position +
                               new Point(0.43828124f, 0.0734375f);
                this.amuletSkillWidget.Size = new Size(0.0703125f, 0.0703125f);
                this.amuletSkillWidget.Border = false;
                this.amuletSkillWidget.Layer = (RenderLayer)((int)this.Layer + 1); 
                this.Add(this.amuletSkillWidget);
            }

            // One shared multi button serves both weapon and amulet. It spans a fixed 0.125 by
            // 0.140625 area offset 0.3828125 to the right of the status bar position, and Tick
            // reapplies the same offset.
            if (player.Abilities[(int)EquipmentType.Weapon] != null ||
                player.Abilities[(int)EquipmentType.Amulet] != null)
            {
                multiButton = new GameButton("", LocalArea.TopLeft + 
                                           statusBar.Position + 
                                           new Point(0.3828125f, 0f),
                                             new Size(0.125f, 0.140625f));
                // The multi button is the only one given a click sound here.
                multiButton.ClickSoundName = "menu_change";
                multiButton.Released += new GameButton.StateCallback(ButtonReleased);
            }

            // The potion button is a 0.125 square at the status bar's top-left corner.
            potionButton = new GameButton("", LocalArea.TopLeft + statusBar.LocalPosition, 
                                          new Size(0.125f, 0.125f));
            potionButton.Released += new GameButton.StateCallback(ButtonReleased);

            //anzeige der seele (rechte obere ecke)
            soulViewWidget = new SoulViewWidget();
            // The soul counter starts at 0 in the top-right corner. Tick syncs it to
            // player.LevelSouls and makes it blink whenever the value changes.
            soulViewWidget.Layer = Layer;
            soulViewWidget.Soul = 0;
            soulViewWidget.Position = new Point(LocalArea.Right - soulViewWidget.Size.Width -BorderOffset, BorderOffset);
            Add(soulViewWidget);

            //statusText
            statusText = new StatusText();
            // statusText is never passed to Add. It is drawn directly in Render. Its area is
            // fixed, and text is aligned to the bottom of it.
            statusText.Area = new Rectangle(0.599375f, 0.3046875f, 0.390625f, 0.3125f);
            statusText.Alignment = TextAlignmentType.Bottom;

            // The stick graphic sits 0.04 in from the left edge and twice DefaultRadius times
            // ScaleFactor plus 0.04 up from the bottom. Its touch area is the left half of the HUD
            // minus BorderOffset.
            movementControler = new Controller(new Point(Screen.Area.Left + 0.04f,
                Screen.Area.Bottom - Controller.DefaultRadius * Controller.ScaleFactor * 2 - 0.04f)
                , "IngameRoundareaMove")
            {
                Position = new Point(0, 0),
                Size = new Size(LocalArea.Width * 0.5f - BorderOffset, LocalArea.Height),
                Text = Language.Get("hud_left_stick"),
                Layer = Layer
            };

            // Both sticks get the same three widgets. bootsSkillWidget or armorSkillWidget is
            // still null at this point when the player lacks that ability.
            movementControler.AddChild(statusBar);
            movementControler.AddChild(bootsSkillWidget);
            movementControler.AddChild(armorSkillWidget);
            movementControler.Moved += PadMoved;
            Add(movementControler);

            // The attack stick mirrors the movement stick at the bottom-right. Its area starts
            // BorderOffset to the right of the centre and covers the right half.
            attackController = new Controller(new Point(Screen.Area.Right - Controller.DefaultRadius * Controller.ScaleFactor * 2 - 0.04f,
                Screen.Area.Bottom - Controller.DefaultRadius * Controller.ScaleFactor * 2 - 0.04f)
                , "IngameRoundareaAttack")
            {
                Position = new Point(LocalArea.Center.X + BorderOffset, 0),
                Size = new Size(LocalArea.Width * 0.5f - BorderOffset, LocalArea.Height),
                Text = Language.Get("hud_right_stick"),
                Layer = Layer
            };
            attackController.AddChild(statusBar);
            attackController.AddChild(bootsSkillWidget);
            attackController.AddChild(armorSkillWidget);
            attackController.Moved += PadMoved;
            Add(attackController);
            
        }

        /// <summary>
        /// Preloads this instance.
        /// </summary>
        public override void Preload()
        {
            // The base call comes first. Each part is then null-checked, because skill widgets and
            // most buttons depend on the player's abilities.
            base.Preload();

            if (statusBar != null)
                statusBar.Preload();

            if (bootsSkillWidget != null)
                bootsSkillWidget.Preload();

            if (armorSkillWidget != null)
                armorSkillWidget.Preload();

            if (weaponSkillWidget != null)
                weaponSkillWidget.Preload();

            if (amuletSkillWidget != null)
                amuletSkillWidget.Preload();

            if (movementControler != null)
                movementControler.Preload();

            if (attackController != null)
                attackController.Preload();

            if (this.armorButton != null)
                this.armorButton.Preload();

            if (this.potionButton != null)
                this.potionButton.Preload();

            if (this.bootsButton != null)
                this.bootsButton.Preload();

            if (this.multiButton != null)
                this.multiButton.Preload();
        }

        /// <summary>
        /// ticks this instance.
        /// </summary>
        public virtual void Tick()
        {
            float y;
            // When a player exists and is dead, or the level is won or failed, the whole tick is
            // skipped. No input is read and the player's attack and movement data are not
            // rewritten.
            if (this.player != null && 
                (this.player.Health <= 0f || this.player.ParentLevel != null && 
                 (this.player.ParentLevel.LevelWon || this.player.ParentLevel.LevelFailed)))
                return;

            if (this.armorSkillWidget != null)
            {
                // The armor widget sits just above the movement stick's area, with a floor of its
                // own height. Example: stick top 0.7, LocalArea top 0 and height 0.1 give y = 0.7
                // - 0.1 - 0.01 = 0.59; a stick top of 0.15 gives 0.04, which is raised to 0.1.
                y = this.movementControler.ControllerArea.Top - this.LocalArea.Top - 
                    this.armorSkillWidget.Size.Height - BorderOffset;
                if (y < this.armorSkillWidget.Size.Height)
                    y = this.armorSkillWidget.Size.Height;
                this.armorSkillWidget.Position = new Point(this.LocalArea.Left + BorderOffset, y);
            }

            if (this.bootsSkillWidget != null)
            {
                // Same placement rule for boots, measured against the attack stick.
                y = this.attackController.ControllerArea.Top - this.LocalArea.Top - 
                    this.bootsSkillWidget.Size.Height - BorderOffset;
                if (y < this.bootsSkillWidget.Size.Height)
                    y = this.bootsSkillWidget.Size.Height;
                this.bootsSkillWidget.Position = new Point(this.LocalArea.Right - 
                                                        this.bootsSkillWidget.Size.Width - BorderOffset,
                                                        y);
            }

            if (this.player != null && this.Visible)
            {
                if (this.player.Health <= 0)
                    this.State = ControlState.Disabled;
                else
                    this.State = ControlState.Enabled;
                // Zeroing here means that, unless some input writes new data this tick, the player
                // receives zero movement and zero attack.
                this.movementControllerData = ControllerData.Zero;
                this.attackControllerData = ControllerData.Zero;
            }

            // The touch sticks are disabled whenever a gamepad is connected or mouse-and-keyboard
            // mode is on, and enabled otherwise.
            if (Input.GamePad.IsConnected || Setup.UseMouseAndKeyboard)
            {
                this.movementControler.State = ControlState.Disabled;
                this.attackController.State = ControlState.Disabled;
            }
            else
            {
                this.movementControler.State = ControlState.Enabled;
                 this.attackController.State = ControlState.Enabled ;
            }

            // In mouse-and-keyboard mode a connected gamepad is still read first. Keyboard and
            // mouse then run second, so a held key or mouse press overrides the gamepad's data for
            // that tick.
            if(Setup.UseMouseAndKeyboard)
            {
                if (Input.GamePad.IsConnected)
                    ProcessGamePadInput();
                ProcessMouseKeyboardInput();
            }
            else
            {
                if (Input.GamePad.IsConnected)
                    ProcessGamePadInput();
            }

            // Replays presses that failed on an earlier tick. The flag is cleared before
            // ButtonReleased runs, and ButtonReleased sets it again if the ability fails once
            // more, so the press is retried every tick until it succeeds.
            for (int i = 0; i < this.buttonPressQueued.Length; i++)
            {
                if (this.buttonPressQueued[i])
                {
                    this.buttonPressQueued[i] = false;
                    switch (i)
                    {
                        case 0:
                            ButtonReleased(this.multiButton);
                            break;
                        case 1:
                            ButtonReleased(this.armorButton);
                            break;
                        case 2:
                            ButtonReleased(this.bootsButton);
                            break;

                        default:
                            break;
                    }
                }
            }

            // The buttons are not children, so each one is moved to follow its widget (armor and
            // boots move above) and ticked here.
            if (this.multiButton != null)
            {
                this.multiButton.Position = this.LocalArea.TopLeft + 
                                            this.statusBar.Position + 
                                            new Point(0.3828125f, 0f);
                this.multiButton.Tick();
            }

            if (this.armorButton != null)
            {
                // armorButton exists only when armorSkillWidget does, so the widget is non-null
                // here; the same holds for boots below.
                this.armorButton.Position = this.LocalArea.TopLeft + 
                                            this.armorSkillWidget.Position;
                this.armorButton.Tick();
            }

            if (this.bootsButton != null)
            {
                this.bootsButton.Position = this.LocalArea.TopLeft + 
                                            this.bootsSkillWidget.Position;
                this.bootsButton.Tick();
            }

            if (this.potionButton != null)
            {
                this.potionButton.Position = this.LocalArea.TopLeft + 
                                             this.statusBar.LocalPosition;
                this.potionButton.Tick();
            }

            // Only a change in the count triggers a blink, so the counter does not blink every
            // frame.
            if (this.soulViewWidget != null &&
                this.soulViewWidget.Soul != this.player.LevelSouls)
            {
                this.soulViewWidget.BlinkNextFrame = true;
                this.soulViewWidget.Soul = this.player.LevelSouls;
            }

            this.Update();

            // If the weapon slot in player.Abilities now holds a different object, the widget is
            // rebuilt with the old area and layer. The new ability's Name is shown through
            // Language.Get.
            if (this.weaponSkillWidget != null && 
                this.weaponSkillWidget.Skill != player.Abilities[(int)EquipmentType.Weapon])
            {
                Rectangle area = this.weaponSkillWidget.LocalArea;
                RenderLayer layer = this.weaponSkillWidget.Layer;
                    
                Remove(this.weaponSkillWidget);
                this.weaponSkillWidget = new SkillWidget(player.Abilities[(int)EquipmentType.Weapon]);
                this.weaponSkillWidget.Border = false;
                this.weaponSkillWidget.LocalArea = area;
                this.weaponSkillWidget.Layer = layer;
                    
                Add(this.weaponSkillWidget);

                statusText.Add(Language.Get(
                               this.player.Abilities[(int) this.weaponSkillWidget.SkillType].Name), Color.White); 
            }

            // Same rebuild for the amulet slot.
            if (this.amuletSkillWidget != null && 
                this.amuletSkillWidget.Skill != this.player.Abilities[(int)EquipmentType.Amulet])
            {
                Rectangle area =
                    this.amuletSkillWidget.LocalArea;
                RenderLayer layer =
                    this.amuletSkillWidget.Layer;

                Remove(this.amuletSkillWidget);
                this.amuletSkillWidget = new SkillWidget(player.Abilities[(int)EquipmentType.Amulet]);
                this.amuletSkillWidget.Border = false;
                this.amuletSkillWidget.LocalArea = area;
                this.amuletSkillWidget.Layer = layer;

                Add(this.amuletSkillWidget);

                statusText.Add(Language.Get(
                               this.player.Abilities[(int)this.amuletSkillWidget.SkillType].Name), Color.White); 
            }

            // Syncs the layout when the player's selected skill differs from the tracked one. The
            // tracked type updates even when one of the two widgets is missing, and then no swap
            // happens.
            if (this.player != null &&
                this.player.SelectedSkill != null &&
                this.player.SelectedSkill.Type != this.activeAttackSkillType)
            {
                this.activeAttackSkillType = this.player.SelectedSkill.Type;
                if (this.weaponSkillWidget != null && this.amuletSkillWidget != null)
                {
                    Rectangle temp = Rectangle.One;
                    RenderLayer tempLayer = RenderLayer.Normal;
                    // Both branches make the same exchange of area and layer between the two
                    // widgets. Any other skill type leaves them where they are.
                    switch (this.activeAttackSkillType)
                    {
                        case EquipmentType.Weapon:
                            temp = this.weaponSkillWidget.LocalArea;
                            tempLayer = this.weaponSkillWidget.Layer;

                            this.weaponSkillWidget.LocalArea = this.amuletSkillWidget.LocalArea;
                            this.weaponSkillWidget.Layer = this.amuletSkillWidget.Layer;

                            this.amuletSkillWidget.LocalArea = temp;
                            this.amuletSkillWidget.Layer = tempLayer;
                            break;

                        case EquipmentType.Amulet:
                            temp = this.amuletSkillWidget.LocalArea;
                            tempLayer = this.amuletSkillWidget.Layer;

                            this.amuletSkillWidget.LocalArea = this.weaponSkillWidget.LocalArea;
                            this.amuletSkillWidget.Layer = this.weaponSkillWidget.Layer;

                            this.weaponSkillWidget.LocalArea = temp;
                            this.weaponSkillWidget.Layer = tempLayer;
                            break;
                    }
                }
            }

            // Hands the data gathered this tick to the player. This runs last so that sticks,
            // gamepad and keyboard have all had their chance to write.
            this.player.AttackData = this.attackControllerData;
            this.player.MovementData = this.movementControllerData;
        }

        /// <summary>
        /// Renders this instance
        /// </summary>
        public virtual void Render()
        {
            // Draws nothing when hidden. The status text is drawn here because it is not a child
            // control.
            if (this.Visible)
            {
                this.DrawControl();
                this.statusText.Render();

                if (player != null && player.ParentLevel != null && player.ParentLevel.HintList != null)
                {
                    // Alpha pulses through hint arrows. Time.Milliseconds % 500 runs from 0 to
                    // 499, so alpha falls from 1.0 to about 0.5 and then jumps back; at 250 it is
                    // 0.75.
                    Color color = new Color(1.0f, 1.0f, 1.0f, (1f - (Time.Milliseconds % 500) / 1000f));

                    // All hints share the pulsing colour. Hints without a material are skipped.
                    foreach (Hint hint in player.ParentLevel.HintList.Values)
                    {
                        if (hint.HintMaterial != null)
                        {
                            Point point = GetHintPosition(hint.HintType, hint.HintAlignment, hint.HintMaterial.Size);
                            hint.HintMaterial.BlendColor = color;
                            hint.HintMaterial.Draw(new Rectangle(point, hint.HintMaterial.Size), GetHintRotation(hint.HintAlignment));
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Returns the top-left corner for drawing a hint material next to its target control.
        /// Health, mana, menu and unknown hint types return Point.Zero without the size adjustment.
        /// A missing target control gives a zero position and zero size, but still gets the
        /// adjustment.
        /// </summary>
        private Point GetHintPosition(HintType hintType, HintAlignment hintAlignment, Size matSize)
        {
            float borderOffset = BorderOffset;

            Point result = Point.Zero;
            Size size = Size.Zero;

            switch (hintType)
            {
                case HintType.ArmorSkillHint:
                    result = armorButton != null ? armorButton.Position : Point.Zero;
                    size = armorButton != null ? armorButton.Size : Size.Zero;
                    break;
                case HintType.MovementSkillHint:
                    result = bootsButton != null ? bootsButton.Position : Point.Zero;
                    size = bootsButton != null ? bootsButton.Size : Size.Zero;
                    break;
                case HintType.WeaponAndMagicSkillHint:
                    result = multiButton != null ? multiButton.Position : Point.Zero;
                    size = multiButton != null ? multiButton.Size : Size.Zero;
                    break;
                case HintType.PotionHint:
                    result = potionButton != null ? potionButton.Position : Point.Zero;
                    size = potionButton != null ? potionButton.Size : Size.Zero;
                    break;
                case HintType.MovementStickHint:
                    result = movementControler != null ? movementControler.ControllerArea.Position : Point.Zero;
                    size = movementControler != null ? movementControler.ControllerArea.Size : Size.Zero;
                    break;
                case HintType.AttackStickHint:
                    result = attackController != null ? attackController.ControllerArea.Position : Point.Zero;
                    size = attackController != null ? attackController.ControllerArea.Size : Size.Zero;
                    break;
                case HintType.HealthHint:
                    return Point.Zero;
                case HintType.ManaHint:
                    return Point.Zero;
                case HintType.MenuHint:
                    return Point.Zero;
                default:
                    return Point.Zero;
            }

            // The material is first centred on the target's top-left corner, then shifted by the
            // alignment. Example: target at (0.8, 0.4) sized 0.1 by 0.1, material 0.04 square,
            // TopRight gives (0.8 - 0.02 + 0.11, 0.4 - 0.02 - 0.01) = (0.89, 0.37).
            result -= (Point)(matSize / 2f);
            switch (hintAlignment)
            {
                case HintAlignment.TopLeft:
                    result += (Point)new Size(-borderOffset, -borderOffset);
                    break;
                case HintAlignment.TopRight:
                    result += (Point)new Size(size.Width + borderOffset, -borderOffset);
                    break;
                case HintAlignment.BottomLeft:
                    result += (Point)new Size(-borderOffset, size.Height + borderOffset);
                    break;
                case HintAlignment.BottomRight:
                    result += (Point)new Size(size.Width + borderOffset, size.Height + borderOffset);
                    break;
                case HintAlignment.Left:
                    result += (Point)new Size(-borderOffset, size.HeightHalf);
                    break;
                case HintAlignment.Right:
                    result += (Point)new Size(size.Width + borderOffset, size.HeightHalf);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Rotation for the hint material, paired with the offsets in GetHintPosition. The four
        /// corners get 45, 135, 225 and 315, Left gets 0, and Right and any other value get 180 and
        /// 0 respectively.
        /// </summary>
        private float GetHintRotation(HintAlignment hintAlignment)
        {
            switch (hintAlignment)
            {
                case HintAlignment.TopLeft:
                    return 45f;
                case HintAlignment.TopRight:
                    return 135f;
                case HintAlignment.BottomLeft:
                    return 225f;
                case HintAlignment.BottomRight:
                    return 315f;
                case HintAlignment.Left:
                    return 0f;
                case HintAlignment.Right:
                    return 180f;
                default:
                    return 0f;
            }
        }

        /// <summary>
        /// Handles the Moved event of the pad control.
        /// </summary>
        /// <param name="sender">The pad.</param>
        /// <param name="distance">The distance.</param>
        /// <param name="moveAmount">The move amount.</param>
        /// <param name="direction">The direction.</param>
        private void PadMoved(Controller sender, float distance, float moveAmount, Vector direction)
        {
            // Routes stick output to the matching data field by comparing the sender. The distance
            // argument is not read.
            if(sender == this.movementControler)
                movementControllerData = ProcessControlls(moveAmount, direction);
            if (sender == this.attackController)
                attackControllerData = ProcessControlls(moveAmount, direction);
        }

        /// <summary>
        /// Converts world relative movement data to camera space data
        /// </summary>
        /// <param name="moveAmount"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private ControllerData ProcessControlls(float moveAmount, Vector direction)
        {
            //angle between cam
            var cam = player.ParentLevel.Camera;
            // The camera's view direction is flattened onto the ground by dropping Z. The input
            // direction is then expressed as an angle against it, so that "forward" follows the
            // camera.
            Vector camVector = cam.Target - cam.Position;
            camVector.Z = 0f;

            float angle = Vector.AngleBetweenVectors(camVector, direction);
            // Amount is clamped to 0..1, so a gamepad stick length of 1.4 becomes 1. This requires
            // player.ParentLevel and its Camera to be set.
            moveAmount = MathHelper.Clamp(moveAmount, 0f, 1f);
            return new ControllerData(angle, moveAmount);
        }

        private void ProcessMouseKeyboardInput()
        {
            bool controlInputPressed = false;
            Vector moveDirection = Vector.Zero;
            // Forward beats backward and left beats right when both are held. Forward is -Y,
            // matching the negated gamepad Y in ProcessGamePadInput.
            if (Input.Keyboard.GetState(Setup.Forward) == InputState.Down)
            {
                moveDirection.Y = -1;
                controlInputPressed = true;
            }
            else if (Input.Keyboard.GetState(Setup.Backward) == InputState.Down)
            {
                moveDirection.Y = 1f;
                controlInputPressed = true;
            }
            if (Input.Keyboard.GetState(Setup.Leftward) == InputState.Down)
            {
                moveDirection.X = -1f;
                controlInputPressed = true;
            }
            else if (Input.Keyboard.GetState(Setup.Rightward) == InputState.Down)
            {
                moveDirection.X = 1f;
                controlInputPressed = true;
            }

            // Movement data is written only while a key is held, so otherwise the zeroed or
            // gamepad value stays. Diagonals are normalized, so (1, -1) becomes about (0.707,
            // -0.707), and the amount is always 1.
            if (controlInputPressed)
            {
                var direction = new Vector(moveDirection.X, moveDirection.Y, 0f);
                direction.Normalize();
                movementControllerData = ProcessControlls(1.0f, direction);
            }

            if (Input.Mouse.IsPressed(InputButton.Left))
            {
                // The attack direction points from the player's projected screen position to the
                // mouse.
                Vector camVec = Screen.Project(player.Position);
                camVec.X = Input.Mouse.Position.X - camVec.X;
                camVec.Y = Input.Mouse.Position.Y - camVec.Y;
                camVec.Z = 0f;

                // The attack amount is three times the screen distance, capped at 1. A distance of
                // 0.2 gives 0.6, and anything from about 0.334 upward gives 1.
                float angleFactor = (Point.Distance(new Point(Screen.Project(player.Position)), 
                                                    Input.Mouse.Position) * 3f);
                if (angleFactor > 1f)
                    angleFactor = 1f;

                camVec.Normalize();
                attackControllerData = ProcessControlls(angleFactor, camVec);
            }

            // Any scroll-wheel movement, in either direction, toggles weapon and amulet. E and Q
            // are fixed keys, not read from Setup.
            if (Input.Mouse.ScrollWheelDelta != 0f)
                ButtonReleased(multiButton);

            if (Input.Keyboard.GetState(InputButton.E) == InputState.Pressed)
                ButtonReleased(bootsButton);

            if (Input.Keyboard.GetState(InputButton.Q) == InputState.Pressed)
                ButtonReleased(armorButton);
        }

        private void ProcessGamePadInput()
        {
            Vector direction;
            //movement
            if (Input.GamePad.LeftThumbStick.X != 0 || 
                Input.GamePad.LeftThumbStick.Y != 0)
            {
                // Stick Y is negated to match the keyboard's forward-is-negative convention. The
                // stick length is passed as the amount and is clamped in ProcessControlls.
                direction = new Vector(Input.GamePad.LeftThumbStick.X, 
                                    -Input.GamePad.LeftThumbStick.Y, 0f);
                direction.Normalize();
                movementControllerData = ProcessControlls(Input.GamePad.LeftThumbStick.Length, direction);
            }
            else
                movementControllerData = ControllerData.Zero;

            //attack
            if (Input.GamePad.RightThumbStick.X != 0 || 
                Input.GamePad.RightThumbStick.Y != 0)
            {
                direction = new Vector(Input.GamePad.RightThumbStick.X, 
                                    -Input.GamePad.RightThumbStick.Y, 0f);
                direction.Normalize();
                attackControllerData = ProcessControlls(Input.GamePad.RightThumbStick.Length, direction);
            }
            else
                attackControllerData = ControllerData.Zero;

            // The else-if chain handles at most one button per tick, with priority A, right
            // shoulder, left shoulder, then Y for the potion.
            if (Input.GamePad.AReleased)
                ButtonReleased(multiButton);
            else if (Input.GamePad.RightShoulderReleased)
                ButtonReleased(bootsButton);
            else if (Input.GamePad.LeftShoulderReleased)
                ButtonReleased(armorButton);
            else if (Input.GamePad.YReleased)
                ButtonReleased(potionButton);
        }

        private void ButtonReleased(GameButton sender)
        {
            if (sender == null) //button didn't exist when pressed
                return;

            if (sender == multiButton)
            {
                // The toggle needs an amulet ability, both widgets and a tracked active type. It
                // asks the player to use whichever skill is currently inactive.
                if (this.player.Abilities[(int)EquipmentType.Amulet] != null &&
                    this.weaponSkillWidget != null &&
                    this.amuletSkillWidget != null &&
                    this.activeAttackSkillType != EquipmentType.Invalid)
                {
                    if (this.activeAttackSkillType == this.weaponSkillWidget.SkillType)
                    {
                        if (this.player.UseAbility(this.amuletSkillWidget.SkillType))
                        {
                            this.statusText.Add(Language.Get(this.player.Abilities[(int)this.amuletSkillWidget.SkillType].Name), Color.White);
                            // The weapon's area and layer are saved before removal. The rebuilt
                            // weapon widget takes the amulet's place and the rebuilt amulet widget
                            // takes the saved one.
                            Rectangle temp = this.weaponSkillWidget.LocalArea;
                            RenderLayer tempLayer = this.weaponSkillWidget.Layer;

                            Remove(this.weaponSkillWidget);
                            this.weaponSkillWidget = new SkillWidget(this.player.Abilities[(int)EquipmentType.Weapon]);
                            this.weaponSkillWidget.Border = false;
                            this.weaponSkillWidget.LocalArea = this.amuletSkillWidget.LocalArea;
                            this.weaponSkillWidget.Layer = this.amuletSkillWidget.Layer;
                            Add(this.weaponSkillWidget);

                            Remove(this.amuletSkillWidget);
                            this.amuletSkillWidget = new SkillWidget(this.player.Abilities[(int)EquipmentType.Amulet]);
                            this.amuletSkillWidget.Border = false;
                            this.amuletSkillWidget.LocalArea = temp;
                            this.amuletSkillWidget.Layer = tempLayer;
                            Add(this.amuletSkillWidget);

                            // The new active type is tracked so that the Tick check on
                            // SelectedSkill does not see a difference caused by this switch.
                            this.activeAttackSkillType = this.amuletSkillWidget.SkillType;
                        }
                        else
                            this.buttonPressQueued[0] = true;
                    }
                    else if (this.activeAttackSkillType == this.amuletSkillWidget.SkillType)
                    {
                        // Mirror of the branch above: switches back from amulet to weapon and
                        // exchanges the widget places the other way.
                        if (this.player.UseAbility(this.weaponSkillWidget.SkillType))
                        {
                            this.statusText.Add(Language.Get(this.player.Abilities[(int)this.weaponSkillWidget.SkillType].Name), Color.White);
                            Rectangle temp = this.amuletSkillWidget.LocalArea;
                            RenderLayer tempLayer = this.amuletSkillWidget.Layer;

                            Remove(this.amuletSkillWidget);
                            this.amuletSkillWidget = new SkillWidget(this.player.Abilities[(int)EquipmentType.Amulet]);
                            this.amuletSkillWidget.Border = false;
                            this.amuletSkillWidget.LocalArea = this.weaponSkillWidget.LocalArea;
                            this.amuletSkillWidget.Layer = this.weaponSkillWidget.Layer;
                            Add(this.amuletSkillWidget);

                            Remove(this.weaponSkillWidget);
                            this.weaponSkillWidget = new SkillWidget(this.player.Abilities[(int)EquipmentType.Weapon]);
                            this.weaponSkillWidget.Border = false;
                            this.weaponSkillWidget.LocalArea = temp;
                            this.weaponSkillWidget.Layer = tempLayer;
                            Add(this.weaponSkillWidget);

                            this.activeAttackSkillType = this.weaponSkillWidget.SkillType;
                        }
                        else
                            this.buttonPressQueued[0] = true;
                    }
                }
            }
            else if (sender == armorButton)
            {
                // Armor and boots show the ability name on success and queue a retry on failure.
                if (this.player.UseAbility(EquipmentType.Armor))
                {
                    this.statusText.Add(Language.Get(this.player.Abilities[(int)EquipmentType.Armor].Name), Color.White);
                }
                else
                    this.buttonPressQueued[1] = true;
            }
            else if (sender == bootsButton)
            {
                if (this.player.UseAbility(EquipmentType.Boots))
                {
                    this.statusText.Add(Language.Get(this.player.Abilities[(int)EquipmentType.Boots].Name), Color.White);
                }
                else
                    this.buttonPressQueued[2] = true;
            }

            else if(sender == potionButton)
            {
                // The potion press is not checked or queued, so nothing is retried if it has no
                // effect.
                this.player.UsePotion();
            }
        }

    }
}
