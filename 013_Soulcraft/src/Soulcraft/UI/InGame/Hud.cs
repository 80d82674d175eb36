/*
 * Builds and runs the in-game heads-up panel: the player's status and soul views, a difficulty
 * panel, skill and potion buttons, and two on-screen sticks for movement and aimed magic. Each
 * element is registered in an identifier-keyed cache, and whichever layout is active uses that
 * cache to position the elements. The constructor also binds the elements and three mouse sticks
 * to input slots, and the multiplayer mode decides which touch and game-pad layouts are built.
 * Each frame, UpdateControl refreshes button transparency and potion blinking and switches layouts
 * when the input device changes. It then handles device actions and mouse sticks, updates tutorial
 * hints, and passes the collected stick data to the player, which can start a charged magic skill.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Delta;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Controller;
using Soulcraft.Engine;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.InGame.SoulcraftLayout;
using Soulcraft.UI.Widgets;
using Delta.Utilities.Helpers;
using Soulcraft.Skills;

#endregion

namespace Soulcraft.UI.InGame
{
    [Delta.UserInterface.Base.HideFromEditor]
    public class Hud : SoulcraftPanel
    {
        /// <summary>
        /// Scales the knob size of both sticks; the factor is public so that other code can reuse
        /// it.
        /// </summary>
        public static readonly float ButtonSizeMultiplier = 0.8f;

        private const float CornerOffset = 0.17f;

        /// <summary>
        /// Seconds that must pass between two potion uses; OnPotionDown sets the cooldown and
        /// UpdatePotion counts it down by Time.Delta.
        /// </summary>
        private const float PotionCooldown = 2.0f;

        private BasePlayer player = null;

        private PlayerStatusView playerStatusView;

        private ScreenBorderPanel guardianBorderPanel = null;

        private SkillController guardianAttackButton = null;

        private SkillButton guardianArmorSkillButton = null;

        private SkillButton guardianMovementSkillButton = null;

        private SkillButton guardianMagicSkillButton = null;

        private ActivateGuardianButton activateGuardianButton = null;

        private SkillButton attackButton;

        private SkillButton magicButton = null;

        private SkillButton armorSkillButton;

        private SkillButton movementSkillButton;

        private PotionButton potionButton;

        private ViewStatPanel soulViewPanel;

        private ViewStatPanel levelDifficultyPanel;

        /// <summary>
        /// Public so that layouts and other code can reach the stick; its Enable flag decides
        /// whether movement data reaches the player.
        /// </summary>
        public SoulcraftController movementController;

        /// <summary>
        /// Stick bound to the amulet skill; it is registered under the identifier "MagicController"
        /// even though the field is named for attacks.
        /// </summary>
        public SkillController attackController;

        private bool gamePadTriggerReleasedLeft;

        private TutorialFinger tutorialFinger = null;

        private HintType lastHintType;

        private bool showMouseKeyboardHint;

        private TutorialHelp keyboardHelp = null;

        private Material gamePadHintMaterial = null;

        private int positioningMode;

        /// <summary>
        /// True while the attack button has been moved to follow a press outside the attack stick;
        /// it tells ProcessAttackTapping to restore the button once that press ends.
        /// </summary>
        private bool attackIsPressed = false;

        /// <summary>
        /// Remaining potion cooldown in seconds, never below zero after UpdatePotion; a potion can
        /// only be used at zero.
        /// </summary>
        private float potionUsedCooldown = 0.0f;

        /// <summary>
        /// Stick results for the current frame, reset to zero at the start of UpdateControl and
        /// filled only by mouse stick input in ProcessDeviceInput.
        /// </summary>
        private ControllerData movementControllerData;

        private ControllerData attackControllerData;

        /// <summary>
        /// Accumulated time driving the potion blink; it only advances while the low-health warning
        /// is active and keeps its phase between warnings.
        /// </summary>
        private float potionBlinkTime = 0.0f;

        /// <summary>
        /// Maps each element's Identifier to the element, so layouts can place or reset elements by
        /// name; each key matches the Identifier set on its element.
        /// </summary>
        private Dictionary<string, BaseElement> hudElementCache = null;

        #region Hud Layout   

        /// <summary>
        /// The layout currently applied; UpdateControllerVisibility compares it by reference with
        /// touchLayout and gamePadLayout to decide when to re-layout.
        /// </summary>
        private Layout layout = null;

        /// <summary>
        /// Used whenever touch is the active device; in the guardian and local co-op modes it is
        /// the same object as gamePadLayout.
        /// </summary>
        public Layout touchLayout;

        private Layout gamePadLayout;

        #endregion

        private CritComboSystemView critComboSystem;

        /// <summary>
        /// Passes through the status view's health fraction.
        /// </summary>
        public float HealthPercentage
        {
            get
            {
                return this.playerStatusView.HealthPercentage;
            }
        }

        /// <summary>
        /// Set from outside; any value above zero makes UpdatePotion pulse the potion button while
        /// potions remain, and the value also enlarges the button.
        /// </summary>
        public float WarningAlpha { get; set; }

        /// <summary>
        /// Hiding the HUD also hides the combo view, which otherwise keeps its own visibility;
        /// showing the HUD again leaves the combo view as it is.
        /// </summary>
        public override bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;
                if (value == false && this.critComboSystem != null)
                {
                    this.critComboSystem.Visible = false;
                }
            }
        }

        /// <summary>
        /// Creates every HUD element once, caches it by identifier, binds it to input, and picks
        /// layouts by multiplayer mode. The player's skill system must already hold the weapon,
        /// armor and boots skills, because buttons are built from those slots without checks. The
        /// combo view's label identifier differs from its type name, but the same string is used
        /// for both the identifier and the cache key.
        /// </summary>
        public Hud(BasePlayer setPlayer, Delta.Utilities.Datatypes.Color levelDifficultyColor, string levelDifficultyText)
        {
            this.Identifier = "InGameHud";
            this.potionUsedCooldown = 0.0f;
            this.HorizontalAlignment = HorizontalAlignmentType.Strech;
            this.VerticalAlignment = VerticalAlignmentType.Strech;

            this.player = setPlayer;
            this.layout = null;
            this.hudElementCache = new Dictionary<string, BaseElement>();

            this.playerStatusView = new PlayerStatusView(this.player) { Identifier = "PlayerStatusViewPanel" };
            this.hudElementCache.Add("PlayerStatusViewPanel", this.playerStatusView);
            this.critComboSystem = new CritComboSystemView(this.player) {Identifier = "CritComboHitsAmountLabel" };
            this.hudElementCache.Add("CritComboHitsAmountLabel", this.critComboSystem);
            this.attackButton = new SkillButton(this.player, this.player.SkillSystem.Skills[(int)EquipmentType.Weapon]) { Identifier = "AttackButton" };
            this.hudElementCache.Add("AttackButton", this.attackButton);

            // A separate magic button exists only when an amulet skill is equipped and fires
            // instantly; if the skill needs charging, or there is none, magicButton stays null and
            // the amulet is driven through the attack stick instead.
            if (this.player.SkillSystem.Skills[(int)EquipmentType.Amulet] != null && this.player.SkillSystem.Skills[(int)EquipmentType.Amulet].NeedsCharge == false)
            {
                this.magicButton = new SkillButton(this.player, this.player.SkillSystem.Skills[(int)EquipmentType.Amulet]) { Identifier = "MagicSkillButton" };
                this.hudElementCache.Add("MagicSkillButton", this.magicButton);
            }

            this.armorSkillButton = new SkillButton(this.player, this.player.SkillSystem.Skills[(int)EquipmentType.Armor]) { Identifier = "ArmorSkillButton" };
            this.hudElementCache.Add("ArmorSkillButton", this.armorSkillButton);
            this.movementSkillButton = new SkillButton(this.player, this.player.SkillSystem.Skills[(int)EquipmentType.Boots]) { Identifier = "MovementSkillButton" };
            this.hudElementCache.Add("MovementSkillButton", this.movementSkillButton);
            this.potionButton = new PotionButton() { Identifier = "PotionButton" };
            this.hudElementCache.Add("PotionButton", this.potionButton);
            // The attack stick keeps focus while dragged and is drawn as a button. With the
            // dynamic controller setting on, it deactivates when pressed outside its area, which
            // ProcessAttackTapping turns into a tap attack.
            this.attackController = new SkillController(this.player, this.player.SkillSystem.Skills[(int)EquipmentType.Amulet])
            {
                Identifier = "MagicController",
                KnobSize = new Size(0.14f * Setup.HudSize * ButtonSizeMultiplier),
                UpdateChildsOnEnable = false,
                HandleInput = true,
                Dynamic = false,
                DrawAsButton = true,
                DeactivateIfPressedOutSide = Setup.DynamicController,
                KeepFocus = true
            };
            this.hudElementCache.Add("MagicController", this.attackController);
            // The movement stick takes the dynamic setting directly, so it can follow the touch
            // point, while the attack stick is always static.
            this.movementController = new SoulcraftController("", "")
            {
                Identifier = "MovementController",
                KnobSize = new Size(0.14f * Setup.HudSize * ButtonSizeMultiplier),
                UpdateChildsOnEnable = false,
                HandleInput = true,
                Dynamic = Setup.DynamicController,
                DrawAsButton = true,
                KeepFocus = true
            };
            this.hudElementCache.Add("MovementController", this.movementController);
            this.soulViewPanel = new ViewStatPanel { Identifier = "SoulViewPanel", StatTextColor = Delta.Utilities.Datatypes.Color.FromIntRGB(0, 255, 175) };
            this.hudElementCache.Add("SoulViewPanel", this.soulViewPanel);
            this.levelDifficultyPanel = new ViewStatPanel { Identifier = "LevelDifficultyViewPanel", StatText = levelDifficultyText, StatTextColor = levelDifficultyColor };
            this.hudElementCache.Add("LevelDifficultyViewPanel", this.levelDifficultyPanel);

            // The tutorial finger sits on layer 10 and ignores input, so it can be drawn over the
            // buttons it points at without stealing their touches.
            this.tutorialFinger = new TutorialFinger();
            this.tutorialFinger.IgnoreInput = true;
            this.tutorialFinger.Layer = 10;
            this.Add(this.tutorialFinger);

            // The key and pad hint starts hidden; UpdateHintsForTutorial shows and moves it each
            // frame for non-touch devices.
            this.keyboardHelp = new TutorialHelp();
            this.keyboardHelp.Visible = false;
            this.keyboardHelp.HandleInput = false;
            this.Add(this.keyboardHelp);
            this.gamePadHintMaterial = new Material("HelpController");

            // Binds each button to a numbered input button slot, so device buttons press the
            // matching HUD element; the magic binding is skipped when no magic button was created.
            Input.AttachToButton(0, this.attackButton);

            if (this.magicButton != null)
            {
                Input.AttachToButton(3, this.magicButton);
            }

            Input.AttachToButton(6, this.armorSkillButton);
            Input.AttachToButton(8, this.movementSkillButton);
            Input.AttachToButton(10, this.potionButton);
            Input.AttachToButton(33, this.playerStatusView);

            // The two on-screen sticks and three mouse sticks take separate stick slots. The mouse
            // sticks send move, directional attack and magic charge actions for this player, with
            // 20 as the value for the first two and 3 for the charge stick.
            Input.AttachToStick(2, this.movementController);
            Input.AttachToStick(5, this.attackController);
            MouseStick moveStick = new MouseStick(GameInputAction.Move, this.player, 20.0f);
            Input.AttachToStick(0, moveStick);
            MouseStick attackStick = new MouseStick(GameInputAction.AttackDirectional, this.player, 20.0f);
            Input.AttachToStick(1, attackStick);
            MouseStick attackCast = new MouseStick(GameInputAction.MagicCharge, this.player, 3.0f);
            Input.AttachToStick(3, attackCast);

            // Single and Host get hero layouts with a separate game-pad layout and a blue energy
            // bar. Client and GuardianSingle get guardian layouts, and LocalCoop gets a combined
            // layout. In those three modes gamePadLayout is the same object as touchLayout, so
            // changing the device never swaps the layout.
            switch (MultiplayerSystem.Instance.Mode)
            {
                case MultiplayerMode.Single:
                case MultiplayerMode.Host:
                    {
                        // TabletControls selects the tablet or the phone variant; the cast to
                        // Layout lets the conditional expression unify the two layout types.
                        this.touchLayout = Setup.TabletControls ? (Layout)new TabletLayout(this) : new PhoneLayout(this);
                        this.playerStatusView.DefaultMaterial.Name = "HeroBlock";
                        this.playerStatusView.SwitchEnergyBarColor(Delta.Utilities.Datatypes.Color.FromIntRGB(70, 135, 255));

                        this.gamePadLayout = new GamePadLayout(this);
                    }

                    break;
                case MultiplayerMode.Client:
                case MultiplayerMode.GuardianSingle:
                    {
                        this.touchLayout = Setup.TabletControls ? (Layout)new GuardianTabletLayout(this) : new GuardianPhoneLayout(this);

                        // The guardian spirit's own HUD material and an orange energy bar replace
                        // the defaults only when a spirit is attached; otherwise the status view
                        // keeps its default material.
                        if (this.player.GuardianSpirit != null)
                        {
                            if (this.guardianBorderPanel != null)
                            {
                                this.guardianBorderPanel.BorderBlendColor = this.player.GuardianSpirit.BorderEffectColor;
                            }

                            this.playerStatusView.DefaultMaterial.Name = this.player.GuardianSpirit.HudMaterialName;
                            this.playerStatusView.SwitchEnergyBarColor(Delta.Utilities.Datatypes.Color.FromIntRGB(255, 120, 0));
                        }

                        this.gamePadLayout = this.touchLayout;
                    }

                    break;
                case MultiplayerMode.LocalCoop:
                    {
                        this.touchLayout = new CombinedGuardianControllerLayout(this);
                        this.playerStatusView.DefaultMaterial.Name = "HeroBlock";
                        this.playerStatusView.SwitchEnergyBarColor(Delta.Utilities.Datatypes.Color.FromIntRGB(70, 135, 255));

                        this.gamePadLayout = this.touchLayout;
                    }

                    break;
            }

            // The touch layout is always applied first. If another device is active, the first
            // UpdateControllerVisibility switches to the game-pad layout.
            this.Layout(this.touchLayout);
        }

        /// <summary>
        /// Remembers the layout before applying it, so later reference checks and
        /// ProcessAttackTapping's reset use the layout that placed the elements.
        /// </summary>
        public void Layout(Layout layout)
        {
            this.layout = layout;
            layout.Apply(this.hudElementCache);
        }

        /// <summary>
        /// Per-frame update, whose order matters. Stick data is cleared before the children update,
        /// and the layout is chosen before attack tapping moves the attack button. Device input
        /// fills the stick data and may hide disabled sticks after visibility has been set. The
        /// data is handed to the player before ProcessAttackCharging reads it back from the player.
        /// </summary>
        protected override void UpdateControl()
        {
            // Without this reset, a direction from an earlier frame would keep driving the player,
            // because ProcessDeviceInput only writes these values while a mouse stick is off
            // centre.
            this.movementControllerData = ControllerData.Zero;
            this.attackControllerData = ControllerData.Zero;
            base.UpdateControl();

            this.UpdateButtonAlphaValues();

            this.UpdatePotion();

            this.soulViewPanel.StatText = this.player.LevelSouls.ToString();

            // Runs before ProcessDeviceInput, whose last step sets DrawController to false for
            // disabled sticks and so overrides the true set here in the same frame.
            this.UpdateControllerVisibility();
            this.ProcessAttackTapping();
            this.ProcessDeviceInput();

            this.UpdateHintsForTutorial();

            // On a Client the hero's movement and attack data are not written from this HUD. A
            // disabled stick always hands the player zero, even if mouse input produced data this
            // frame.
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
            {
                if (this.movementController.Enable)
                {
                    this.player.MovementData = this.movementControllerData;
                }
                else
                {
                    this.player.MovementData = ControllerData.Zero;
                }

                if (this.attackController.Enable)
                {
                    this.player.AttackData = this.attackControllerData;
                }
                else
                {
                    this.player.AttackData = ControllerData.Zero;
                }
            }

            // Runs last because it tests the player's AttackData that was just assigned above; on
            // a Client it sees whatever value the player already holds.
            this.ProcessAttackCharging();
        }

        /// <summary>
        /// Nothing is drawn while Setup.RenderUI is false. The floating experience and soul numbers
        /// are drawn after the panel, so they appear on top, and only while the panel they belong
        /// to is visible.
        /// </summary>
        public override void Draw()
        {
            if (Setup.RenderUI == true)
            {
                base.Draw();

                if (this.player.ExperienceNumbers != null && this.playerStatusView != null && this.playerStatusView.Visible == true)
                {
                    this.player.ExperienceNumbers.Render();
                }

                if (this.player.SoulNumbers != null && this.soulViewPanel != null && this.soulViewPanel.Visible == true)
                {
                    this.player.SoulNumbers.Render();
                }
            }
        }

        /// <summary>
        /// Clears pressed or hovered state on the attack, armor and movement buttons; the magic
        /// button, potion button and sticks are left as they are.
        /// </summary>
        public void ResetControlStates()
        {
            this.attackButton.ControlState = ControlState.None;
            this.armorSkillButton.ControlState = ControlState.None;
            this.movementSkillButton.ControlState = ControlState.None;
        }

        /// <summary>
        /// Shows the text in the difficulty panel, coloured after the difficulty.
        /// </summary>
        public void SetDifficultyStatus(string text, DifficultyType difficulty)
        {
            this.levelDifficultyPanel.StatText = text;
            this.levelDifficultyPanel.StatTextColor = Soulcraft.Helpers.DifficultyHelper.GetDifficultyColor(difficulty);
        }

        /// <summary>
        /// Shows the icon, such as the portrait of the enemy to fight, beside the difficulty text.
        /// </summary>
        public void SetLevelInfoIcon(string materialName)
        {
            // The icon is square, with its side equal to the panel's current height, so it matches
            // the text row.
            this.levelDifficultyPanel.StatIconMaterial = new Material(materialName);
            this.levelDifficultyPanel.StatIconSize = new Size(this.levelDifficultyPanel.Size.Height);
        }

        /// <summary>
        /// Shows or hides and enables or disables groups of HUD elements by action type. Values not
        /// listed fall to the default case and change nothing. Most cases set Visible and Enable
        /// together, but Move and Magic only touch Enable, and the top panels only touch Visible.
        /// </summary>
        public void SetHudActionState(UIActionType actionType, bool enable)
        {
            switch (actionType)
            {
                default:
                    return;
                // All toggles every group at once, including the movement stick and either the
                // magic button or the attack stick's movement.
                case UIActionType.All:
                    this.movementController.Enable = enable;
                    // Uses the same test that decided in the constructor whether magicButton was
                    // created, choosing between the magic button and the attack stick's ability to
                    // move.
                    if (this.player.SkillSystem.Skills[(int)EquipmentType.Amulet] != null && this.player.SkillSystem.Skills[(int)EquipmentType.Amulet].NeedsCharge == false)
                    {
                        this.magicButton.Enable = enable;
                    }
                    else
                    {
                        this.attackController.EnableMove = enable;
                    }

                    this.armorSkillButton.Visible = enable;
                    this.armorSkillButton.Enable = enable;
                    this.movementSkillButton.Visible = enable;
                    this.movementSkillButton.Enable = enable;
                    this.attackButton.Visible = enable;
                    this.attackButton.Enable = enable;
                    this.potionButton.Visible = enable;
                    this.potionButton.Enable = enable;
                    this.playerStatusView.Visible = enable;
                    this.soulViewPanel.Visible = enable;
                    this.levelDifficultyPanel.Visible = enable;
                    this.critComboSystem.ForceHide = enable;
                    return;
                case UIActionType.Armor:
                    this.armorSkillButton.Visible = enable;
                    this.armorSkillButton.Enable = enable;
                    return;
                case UIActionType.Attack:
                    this.attackButton.Visible = enable;
                    this.attackButton.Enable = enable;
                    return;
                // Only enablement changes here, so the magic button or attack stick stays on
                // screen while disabled.
                case UIActionType.Magic:
                    if (this.player.SkillSystem.Skills[(int)EquipmentType.Amulet] != null && this.player.SkillSystem.Skills[(int)EquipmentType.Amulet].NeedsCharge == false)
                    {
                        this.magicButton.Enable = enable;
                    }
                    else
                    {
                        this.attackController.EnableMove = enable;
                    }

                    return;
                // A disabled movement stick makes UpdateControl hand the player zero movement and
                // makes ProcessDeviceInput stop drawing the stick.
                case UIActionType.Move:
                    this.movementController.Enable = enable;
                    return;
                case UIActionType.Movement:
                    this.movementSkillButton.Visible = enable;
                    this.movementSkillButton.Enable = enable;
                    return;
                case UIActionType.Potion:
                    this.potionButton.Visible = enable;
                    this.potionButton.Enable = enable;
                    return;
                case UIActionType.TopUI:
                    this.playerStatusView.Visible = enable;
                    this.soulViewPanel.Visible = enable;
                    this.levelDifficultyPanel.Visible = enable;
                    return;
                // The combo view is only touched while a combo is running, so an inactive combo
                // keeps its current ForceHide state.
                case UIActionType.TopUILeft:
                    this.playerStatusView.Visible = enable;

                    if (this.player.ComboSystem.IsComboActive == true)
                    {
                        this.critComboSystem.ForceHide = enable;
                    }

                    return;
                case UIActionType.TopUIRight:
                    this.soulViewPanel.Visible = enable;
                    this.levelDifficultyPanel.Visible = enable;

                    return;
            }
        }

        /// <summary>
        /// Turns a press that starts outside the attack stick into a tap attack and moves the
        /// attack button under the finger. OnAttackPressed runs every frame while that press lasts.
        /// Input is switched off on the moved button so the same touch is not also read as a button
        /// press.
        /// </summary>
        private void ProcessAttackTapping()
        {
            if (this.attackController.IsPressedOutside == true)
            {
                this.OnAttackPressed(false);

                this.attackButton.ControlState = ControlState.None;
                this.attackButton.HandleInput = false;
                this.attackButton.HorizontalAlignment = HorizontalAlignmentType.Left;
                this.attackButton.VerticalAlignment = VerticalAlignmentType.Top;
                // Places the button's centre on the press point, measured from the stick's
                // top-left corner. For example, with the press at X 0.80, the stick's left edge at
                // 0.60 and a button 0.10 wide, the left margin is 0.80 - 0.60 - 0.05 = 0.15.
                this.attackButton.Margin = new Margin(this.attackController.OutsideStartPosition.X - this.attackController.DrawArea.Left - this.attackButton.Size.WidthHalf, this.attackController.OutsideStartPosition.Y - this.attackController.DrawArea.Top - this.attackButton.Size.HeightHalf, 0.0f, 0.0f);

                this.attackIsPressed = true;
            }
            else
            {
                // Runs once, on the first frame after the outside press ends. It gives the button
                // its input back and asks the layout to restore only the "AttackButton" entry to
                // its normal position.
                if (this.attackIsPressed == true)
                {
                    this.attackButton.HandleInput = true;

                    this.attackIsPressed = false;
                    if (this.layout != null)
                    {
                        this.layout.Reset(this.hudElementCache, "AttackButton");
                    }
                }
            }
        }

        /// <summary>
        /// Reads device actions and mouse sticks for the current frame. Hero actions and mouse
        /// sticks are only processed when this side controls the hero, not in Client or
        /// GuardianSingle. Guardian actions are processed only in modes that have a guardian
        /// player. Each handler re-checks pause, freeze and button enablement itself.
        /// </summary>
        private void ProcessDeviceInput()
        {
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client &&
                MultiplayerSystem.Instance.Mode != MultiplayerMode.GuardianSingle)
            {
                // The attack action goes to OnAttackPressed for the hero, which does nothing if
                // the attack button is disabled or the level is paused or frozen.
                if (InputHelper.Check(GameInputAction.Attack))
                {
                    if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
                    {
                        bool hitTest = false;

                        switch (Delta.InputSystem.Input.ActiveDevice)
                        {
                            case Delta.InputSystem.Devices.DeviceType.Keyboard:
                            case Delta.InputSystem.Devices.DeviceType.Mouse:
                                hitTest = this.player.GuardianSpirit.PickEnemyFromScreen(Delta.InputSystem.Input.Mouse.Position);
                                break;
                            case Delta.InputSystem.Devices.DeviceType.Touch:
                                foreach (TouchData touchData in Delta.InputSystem.Input.Touch.ActiveButtons)
                                {
                                    if (touchData.InputState == Delta.InputSystem.InputState.IsPressed)
                                    {
                                        hitTest = this.player.GuardianSpirit.PickEnemyFromScreen(touchData.Position);

                                        break;
                                    }
                                }

                                break;
                        }
                    }
                    else
                    {
                        this.OnAttackPressed(false);
                    }
                }

                if (InputHelper.Check(GameInputAction.Magic))
                {
                    this.OnMagicSkillDown(false);
                }

                if (InputHelper.Check(GameInputAction.MovementSpell))
                {
                    this.OnMovementSkillDown(false);
                }

                if (InputHelper.Check(GameInputAction.ArmorSpell))
                {
                    this.OnArmorSkillDown(false);
                }

                if (InputHelper.Check(GameInputAction.Potion))
                {
                    this.OnPotionDown();
                }
            }

            // Flips whether the status view shows numeric values; this works in every multiplayer
            // mode.
            if (InputHelper.Check(GameInputAction.TogglePlayerStats))
            {
                this.playerStatusView.ShowValues = !this.playerStatusView.ShowValues;
            }

            if (InputHelper.Check(GameInputAction.ActivateGuardian) == true && MultiplayerSystem.Instance.Mode == MultiplayerMode.Single) // can only activate the guardian as single
            {
                this.OnActivateGuardianSpirit();
            }

            // Target cycling goes to the guardian spirit in every mode except Host; the handlers
            // do nothing when the player has no spirit.
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Host)
            {
                if (InputHelper.Check(GameInputAction.SelectNextEnemy))
                {
                    this.OnSelectNextEnemy();
                }

                if (InputHelper.Check(GameInputAction.SelectPrevEnemy))
                {
                    this.OnSelectPreviousEnemy();
                }
            }

            // Guardian actions pass true, so each handler uses the guardian spirit's skill system
            // and energy instead of the hero's.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.LocalCoop || MultiplayerSystem.Instance.Mode == MultiplayerMode.Client || MultiplayerSystem.Instance.Mode == MultiplayerMode.GuardianSingle)
            {
                if (InputHelper.Check(GameInputAction.MagicGuardian))
                {
                    this.OnMagicSkillDown(true);
                }

                if (InputHelper.Check(GameInputAction.MovementSpellGuardian))
                {
                    this.OnMovementSkillDown(true);
                }

                if (InputHelper.Check(GameInputAction.ArmorSpellGuardian))
                {
                    this.OnArmorSkillDown(true);
                }

                if (InputHelper.Check(GameInputAction.AttackGuardian))
                {
                    this.OnAttackPressed(true);
                }
            }

            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client &&
                MultiplayerSystem.Instance.Mode != MultiplayerMode.GuardianSingle)
            {
                // Mouse input
                Point movementMouse = InputHelper.GetStick(GameStickAction.MovementMouse);
                Point attackMouse = InputHelper.GetStick(GameStickAction.AttackMouse);
                Point attackCastMouse = InputHelper.GetStick(GameStickAction.AttackCastMouse);

                // The sticks' Y points up; it is negated to give the direction on the screen, where
                // Y grows downward, which the controllers turn by the camera's view into the world.
                // The direction is normalized and the stick length is passed separately as the
                // strength. Any mouse movement input takes over from the player's AI for this
                // frame; none gives control back.
                Vector cameraForward = Vector.UnitY;
                // Uses the level's player camera when there is one; without a level or camera, the
                // stick directions are turned by the default forward vector.
                SoulcraftCamera camera = this.player.ParentLevel != null ? this.player.ParentLevel.PlayerCamera : null;
                // A camera looking straight down has no horizontal offset between target and
                // position, so the default forward vector stays in use instead of a vector with no
                // horizontal direction.
                if (camera != null && (camera.Target.X != camera.Position.X || camera.Target.Y != camera.Position.Y))
                {
                    cameraForward = camera.Target - camera.Position;
                }

                // For a stick reading of (3, 4), the strength is 5 and the normalized direction is
                // (0.6, -0.8, 0).
                if (movementMouse.X != 0.0f || movementMouse.Y != 0.0f)
                {
                    Vector movementDirection = new Vector(movementMouse.X, -movementMouse.Y, 0.0f);
                    movementDirection.Normalize();

                    this.movementControllerData = this.movementController.ProcessControlls(movementMouse.Length, movementDirection, cameraForward);

                    this.player.OverrideAI = true;
                }
                else
                {
                    this.player.OverrideAI = false;
                }

                // The directional attack stick is ignored while the active skill aims by itself,
                // so manual aim does not fight auto-aim.
                if (attackMouse.X != 0.0f || attackMouse.Y != 0.0f)
                {
                    if (this.player.SkillSystem.ActiveSkill == null || (this.player.SkillSystem.ActiveSkill != null && this.player.SkillSystem.ActiveSkill.IsAutoAim == false))
                    {
                        Vector attackDirection = new Vector(attackMouse.X, -attackMouse.Y, 0.0f);
                        attackDirection.Normalize();

                        this.attackControllerData = this.attackController.ProcessControlls(attackMouse.Length, attackDirection, cameraForward);
                    }
                }

                // When both the attack stick and the cast stick have input, the cast stick wins
                // because it is written later; in LocalCoop the cast stick is ignored entirely.
                if (attackCastMouse.X != 0.0f || attackCastMouse.Y != 0.0f)
                {
                    if (MultiplayerSystem.Instance.Mode != MultiplayerMode.LocalCoop)
                    {
                        Vector attackDirection = new Vector(attackCastMouse.X, -attackCastMouse.Y, 0.0f);
                        attackDirection.Normalize();

                        this.attackControllerData = this.attackController.ProcessControlls(attackCastMouse.Length, attackDirection, cameraForward);
                    }
                }
            }

            // Disabled sticks are hidden after UpdateControllerVisibility has set DrawController
            // to true, so the hidden state holds for this frame's draw.
            if (this.movementController.Enable == false)
            {
                this.movementController.DrawController = false;
            }

            if (this.attackController.Enable == false)
            {
                this.attackController.DrawController = false;
            }
        }

        /// <summary>
        /// Any nonzero attack data counts as aiming. If the amulet skill needs charging and is not
        /// already the active skill, aiming starts it, so dragging the attack stick begins a
        /// charge. The not-enough-energy warning is raised on every frame in which the selected
        /// skill costs more than the player's energy.
        /// </summary>
        private void ProcessAttackCharging()
        {
            if (this.player.AttackData != ControllerData.Zero)
            {
                if (this.player.SkillSystem.ActiveSkill == null || this.player.SkillSystem.ActiveSkill.Type != EquipmentType.Amulet)
                {
                    if (this.player.SkillSystem.Skills[(int)EquipmentType.Amulet] != null && this.player.SkillSystem.Skills[(int)EquipmentType.Amulet].NeedsCharge)
                    {
                        this.player.SkillSystem.UseAbility(EquipmentType.Amulet);
                    }
                }

                if (this.player.SkillSystem.SelectedSkill != null && this.player.SkillSystem.SelectedSkill.EnergyCost > this.player.Energy)
                {
                    this.playerStatusView.TriggerNotEnoughManaWarning(this.player.SkillSystem.SelectedSkill.EnergyCost);
                }
            }
        }

        /// <summary>
        /// The guardian is activated only when a spirit exists and reports that it can be
        /// activated; otherwise the action is ignored.
        /// </summary>
        private void OnActivateGuardianSpirit()
        {
            if (this.player != null && this.player.GuardianSpirit != null && this.player.GuardianSpirit.CanActivate == true)
            {
                this.player.GuardianSpirit.Activate();
            }
        }

        private void OnSelectNextEnemy()
        {
            if (this.player != null && this.player.GuardianSpirit != null)
            {
                this.player.GuardianSpirit.SelectNextTargetUnit();
            }
        }

        private void OnSelectPreviousEnemy()
        {
            if (this.player != null && this.player.GuardianSpirit != null)
            {
                this.player.GuardianSpirit.SelectPreviousTargetUnit();
            }
        }

        /// <summary>
        /// Uses a potion at most once per PotionCooldown. For example, at about 60 frames per
        /// second the two-second cooldown blocks roughly 120 frames. Presses while paused or frozen
        /// are dropped without starting the cooldown.
        /// </summary>
        private void OnPotionDown()
        {
            if (this.potionButton.Enable == false)
            {
                return;
            }

            if (this.player != null && this.potionUsedCooldown <= 0.0f)
            {
                if (this.player.ParentLevel != null)
                {
                    if (this.player.ParentLevel.IsPaused == true || this.player.ParentLevel.IsFreezed == true)
                    {
                        return;
                    }
                }

                // The cooldown is set before the potion is used. Because UpdatePotion runs earlier
                // in the frame, the countdown starts on the next frame.
                this.potionUsedCooldown = PotionCooldown;

                this.player.UsePotion(false);
            }
        }

        /// <summary>
        /// Fires the weapon skill of either the hero or the guardian spirit. A disabled attack
        /// button blocks both. The action is also dropped while the level is paused, frozen, or
        /// disallows pad input, whatever device was used.
        /// </summary>
        private void OnAttackPressed(bool fromGuardian)
        {
            if (this.attackButton.Enable == false)
            {
                return;
            }

            if (this.player != null)
            {
                if (this.player.ParentLevel != null)
                {
                    if (this.player.ParentLevel.IsPaused == true || this.player.ParentLevel.IsFreezed == true || this.player.ParentLevel.IsGamepadInputAllowed == false)
                    {
                        return;
                    }
                }

                // For the guardian, the enemy under the mouse, or under the first touch that is
                // pressed, is picked before the weapon fires.
                if (fromGuardian == true)
                {
                    bool hitTest = false;

                    switch (Delta.InputSystem.Input.ActiveDevice)
                    {
                        case Delta.InputSystem.Devices.DeviceType.Keyboard:
                        case Delta.InputSystem.Devices.DeviceType.Mouse:
                            hitTest = this.player.GuardianSpirit.PickEnemyFromScreen(Delta.InputSystem.Input.Mouse.Position);
                            break;
                        case Delta.InputSystem.Devices.DeviceType.Touch:
                            foreach (TouchData touchData in Delta.InputSystem.Input.Touch.ActiveButtons)
                            {
                                if (touchData.InputState == Delta.InputSystem.InputState.IsPressed)
                                {
                                    hitTest = this.player.GuardianSpirit.PickEnemyFromScreen(touchData.Position);

                                    break;
                                }
                            }

                            break;
                    }
                }

                var skillSystem = fromGuardian ? this.player.GuardianSpirit.SkillSystem : this.player.SkillSystem;
                skillSystem.UseAbility(EquipmentType.Weapon);
            }
        }

        /// <summary>
        /// Fires the amulet skill. Unlike the other skill handlers, it does not check whether the
        /// magic button is enabled.
        /// </summary>
        private void OnMagicSkillDown(bool fromGuardian)
        {
            if (this.player != null)
            {
                if (this.player.ParentLevel != null)
                {
                    if (this.player.ParentLevel.IsPaused == true || this.player.ParentLevel.IsFreezed == true || this.player.ParentLevel.IsGamepadInputAllowed == false)
                    {
                        return;
                    }
                }

                var skillSystem = fromGuardian ? this.player.GuardianSpirit.SkillSystem : this.player.SkillSystem;
                // Energy is read before UseAbility runs, so the warning below compares the cost
                // with the energy held at the moment of the press.
                var energy = fromGuardian ? this.player.GuardianSpirit.Energy : this.player.Energy;
                if (skillSystem.UseAbility(EquipmentType.Amulet))
                {
                    // The warning appears only when the call returns true, the skill exists, the
                    // captured energy is below its cost, and its cooldown has run out.
                    if (skillSystem.Skills[(int)EquipmentType.Amulet] != null && energy < skillSystem.Skills[(int)EquipmentType.Amulet].EnergyCost && skillSystem.Skills[(int)EquipmentType.Amulet].RemainingCooldown <= 0.0f)
                    {
                        this.playerStatusView.TriggerNotEnoughManaWarning(skillSystem.Skills[(int)EquipmentType.Amulet].EnergyCost);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as OnMagicSkillDown for the armor slot, but it first requires the armor button
        /// to be enabled.
        /// </summary>
        private void OnArmorSkillDown(bool fromGuardian)
        {
            if (this.armorSkillButton.Enable == false)
            {
                return;
            }

            if (this.player != null)
            {
                if (this.player.ParentLevel != null)
                {
                    if (this.player.ParentLevel.IsPaused == true || this.player.ParentLevel.IsFreezed == true || this.player.ParentLevel.IsGamepadInputAllowed == false)
                    {
                        return;
                    }
                }

                var skillSystem = fromGuardian ? this.player.GuardianSpirit.SkillSystem : this.player.SkillSystem;
                var energy = fromGuardian ? this.player.GuardianSpirit.Energy : this.player.Energy;
                if (skillSystem.UseAbility(EquipmentType.Armor))
                {
                    if (skillSystem.Skills[(int)EquipmentType.Armor] != null && energy < skillSystem.Skills[(int)EquipmentType.Armor].EnergyCost && skillSystem.Skills[(int)EquipmentType.Armor].RemainingCooldown <= 0.0f)
                    {
                        this.playerStatusView.TriggerNotEnoughManaWarning(skillSystem.Skills[(int)EquipmentType.Armor].EnergyCost);
                    }
                }
            }
        }

        /// <summary>
        /// Fires the boots skill for the hero or guardian once the movement button is enabled and
        /// the level accepts input; it never raises an energy warning.
        /// </summary>
        private void OnMovementSkillDown(bool fromGuardian)
        {
            if (this.movementSkillButton.Enable == false)
            {
                return;
            }

            if (this.player != null)
            {
                if (this.player.ParentLevel != null)
                {
                    if (this.player.ParentLevel.IsPaused == true || this.player.ParentLevel.IsFreezed == true || this.player.ParentLevel.IsGamepadInputAllowed == false)
                    {
                        return;
                    }
                }

                var skillSystem = fromGuardian ? this.player.GuardianSpirit.SkillSystem : this.player.SkillSystem;
                skillSystem.UseAbility(EquipmentType.Boots);
            }
        }

        /// <summary>
        /// Fades every HUD control except the one being pressed, then snaps all of them back to
        /// zero transparency once nothing is pressed. The pressed control keeps its current value.
        /// </summary>
        private void UpdateButtonAlphaValues()
        {
            BaseElement pressed = null;

            // Transparency rises by 0.6 per second and is clamped to 0 to 0.5, so a control
            // reaches the maximum after about 0.83 seconds of holding another control.
            float delta = Time.Delta * 0.6f;

            // In modes with a guardian player, the guardian's active skill first selects the
            // matching guardian button. Any local control found pressed below replaces that
            // choice.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client || MultiplayerSystem.Instance.Mode == MultiplayerMode.LocalCoop)
            {
                ActiveSkill activeSkill = this.player.GuardianSpirit.SkillSystem.GetActiveSkill();

                if (activeSkill != null)
                {
                    switch (activeSkill.Type)
                    {
                        case EquipmentType.Amulet: pressed = this.guardianMagicSkillButton; break;
                        case EquipmentType.Armor: pressed = this.guardianArmorSkillButton; break;
                        case EquipmentType.Boots: pressed = this.guardianMovementSkillButton; break;
                        case EquipmentType.Weapon: pressed = this.guardianAttackButton; break;
                    }
                }
            }

            // Checked in fixed priority: attack stick, magic, attack, movement, armor, potion,
            // then the guardian buttons. Only the first pressed control stays opaque.
            if (this.attackController.WasPressed)
            {
                pressed = this.attackController;
            }
            else if (this.magicButton != null && this.magicButton.DrawState == DrawState.Pressed)
            {
                pressed = this.magicButton;
            }
            else if (attackButton.DrawState == DrawState.Pressed)
            {
                pressed = this.attackButton;
            }
            else if (movementSkillButton.DrawState == DrawState.Pressed)
            {
                pressed = this.movementSkillButton;
            }
            else if (armorSkillButton.DrawState == DrawState.Pressed)
            {
                pressed = this.armorSkillButton;
            }
            else if (potionButton.DrawState == DrawState.Pressed)
            {
                pressed = this.potionButton;
            }
            else if (this.guardianAttackButton != null && this.guardianAttackButton.DrawState == DrawState.Pressed)
            {
                pressed = this.guardianAttackButton;
            }
            else if (this.guardianArmorSkillButton != null && this.guardianArmorSkillButton.DrawState == DrawState.Pressed)
            {
                pressed = this.guardianArmorSkillButton;
            }
            else if (this.guardianMovementSkillButton != null && this.guardianMovementSkillButton.DrawState == DrawState.Pressed)
            {
                pressed = this.guardianMovementSkillButton;
            }
            else if (this.guardianMagicSkillButton != null && this.guardianMagicSkillButton.DrawState == DrawState.Pressed)
            {
                pressed = this.guardianMagicSkillButton;
            }

            if (pressed != null)
            {
                if (this.attackController != pressed)
                {
                    this.attackController.Transparency = MathHelper.Clamp(this.attackController.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.magicButton != null && this.magicButton != pressed)
                {
                    this.magicButton.Transparency = MathHelper.Clamp(this.magicButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.attackButton != pressed)
                {
                    this.attackButton.Transparency = MathHelper.Clamp(this.attackButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.movementSkillButton != pressed)
                {
                    this.movementSkillButton.Transparency = MathHelper.Clamp(this.movementSkillButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.armorSkillButton != pressed)
                {
                    this.armorSkillButton.Transparency = MathHelper.Clamp(this.armorSkillButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.potionButton != pressed)
                {
                    this.potionButton.Transparency = MathHelper.Clamp(this.potionButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.guardianAttackButton != null && this.guardianAttackButton != pressed)
                {
                    this.guardianAttackButton.Transparency = MathHelper.Clamp(this.guardianAttackButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.guardianArmorSkillButton != null && this.guardianArmorSkillButton != pressed)
                {
                    this.guardianArmorSkillButton.Transparency = MathHelper.Clamp(this.guardianArmorSkillButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.guardianMovementSkillButton != null && this.guardianMovementSkillButton != pressed)
                {
                    this.guardianMovementSkillButton.Transparency = MathHelper.Clamp(this.guardianMovementSkillButton.Transparency + delta, 0.0f, 0.5f);
                }

                if (this.guardianMagicSkillButton != null && this.guardianMagicSkillButton != pressed)
                {
                    this.guardianMagicSkillButton.Transparency = MathHelper.Clamp(this.guardianMagicSkillButton.Transparency + delta, 0.0f, 0.5f);
                }
            }
            else
            {
                if (this.attackController != null)
                {
                    this.attackController.Transparency = 0.0f;
                }

                if (this.attackButton != null)
                {
                    this.attackButton.Transparency = 0.0f;
                }

                if (this.movementSkillButton != null)
                {
                    this.movementSkillButton.Transparency = 0.0f;
                }

                if (this.armorSkillButton != null)
                {
                    this.armorSkillButton.Transparency = 0.0f;
                }

                if (this.potionButton != null)
                {
                    this.potionButton.Transparency = 0.0f;
                }

                if (this.magicButton != null)
                {
                    this.magicButton.Transparency = 0.0f;
                }

                if (this.guardianAttackButton != null)
                {
                    this.guardianAttackButton.Transparency = 0.0f;
                }

                if (this.guardianArmorSkillButton != null)
                {
                    this.guardianArmorSkillButton.Transparency = 0.0f;
                }

                if (this.guardianMovementSkillButton != null)
                {
                    this.guardianMovementSkillButton.Transparency = 0.0f;
                }

                if (this.guardianMagicSkillButton != null)
                {
                    this.guardianMagicSkillButton.Transparency = 0.0f;
                }
            }
        }

        /// <summary>
        /// Pulses the potion button while potions remain and the warning is active, updates the
        /// count label, and counts down the potion cooldown.
        /// </summary>
        private void UpdatePotion()
        {
            if (this.player.Potions > 0 && this.WarningAlpha > 0.0f)
            {
                this.potionBlinkTime += Time.Delta;

                // Sine plus one gives 0 to 2. Adding 0.5 and capping at 1 keeps the alpha between
                // 0.5 and 1, so the button dims for only part of each cycle.
                float potionAlpha = MathHelper.Sin(this.potionBlinkTime * 720.0f) + 1;
                float defaultMaterialBlendColor = MathHelper.Min(1.0f, potionAlpha + 0.5f);
                // A warning of 0.5 gives scale 1.0 and a warning of 1.0 gives 1.1; very small
                // warnings shrink the button toward 0.9.
                this.potionButton.Scale = this.WarningAlpha / 5.0f + 0.9f;

                this.potionButton.DefaultMaterial.BlendColor = new Delta.Utilities.Datatypes.Color(this.potionButton.DefaultMaterial.BlendColor, defaultMaterialBlendColor);
            }
            else
            {
                // Without a warning, or without potions, the scale and alpha return to normal,
                // while the blink phase is kept.
                this.potionButton.Scale = 1.0f;
                this.potionButton.DefaultMaterial.BlendColor = new Delta.Utilities.Datatypes.Color(this.potionButton.DefaultMaterial.BlendColor, 1.0f);
            }

            this.potionButton.Amount = this.player.Potions.ToString();

            // The countdown is clamped at zero, so OnPotionDown's "at most zero" test succeeds
            // again after the cooldown.
            this.potionUsedCooldown -= Time.Delta;
            if (this.potionUsedCooldown < 0.0f)
            {
                this.potionUsedCooldown = 0.0f;
            }
        }

        /// <summary>
        /// Chooses input handling and layout from the active device. Touch lets the buttons and
        /// attack stick take input directly. Other devices clear the sticks' state, turn off button
        /// input and use the game-pad layout. The layout is only reapplied when the reference
        /// differs, so it does not run every frame.
        /// </summary>
        private void UpdateControllerVisibility()
        {
            if (Input.ActiveDevice == DeviceType.Touch)
            {
                this.movementController.DrawController = true;
                this.attackController.DeactivateIfPressedOutSide = Setup.DynamicController;
                this.attackController.HandleInput = true;
                this.UpdateHandleInputsForControls(true);

                if (this.layout != this.touchLayout && this.touchLayout != null)
                {
                    this.Layout(this.touchLayout);
                }
            }
            else
            {
                this.movementController.DrawController = true;
                this.movementController.ControlState = ControlState.None;
                this.attackController.ControlState = ControlState.None;
                this.UpdateHandleInputsForControls(false);

                if (this.layout != this.gamePadLayout && this.gamePadLayout != null)
                {
                    this.Layout(this.gamePadLayout);
                }
            }

            // When the amulet fires from a plain magic button, the attack stick is not drawn; a
            // charged amulet, or none, shows the stick.
            if (this.player.SkillSystem.Skills[(int)EquipmentType.Amulet] != null && this.player.SkillSystem.Skills[(int)EquipmentType.Amulet].NeedsCharge == false)
            {
                this.attackController.DrawController = false;
            }
            else
            {
                this.attackController.DrawController = true;
            }
        }

        /// <summary>
        /// Switches direct pointer input on the attack, movement, armor and potion buttons; the
        /// magic button is not included.
        /// </summary>
        private void UpdateHandleInputsForControls(bool enable)
        {
            this.attackButton.HandleInput = enable;
            this.movementSkillButton.HandleInput = enable;
            this.armorSkillButton.HandleInput = enable;
            this.potionButton.HandleInput = enable;
        }

        /// <summary>
        /// Places tutorial pointers for the level's active hints. Both hint visuals are hidden
        /// first and only shown again if a hint applies. The level must be set, because its hint
        /// list is read without a check. When several hints are active, later ones in the list
        /// override earlier ones.
        /// </summary>
        private void UpdateHintsForTutorial()
        {
            var deviceType = Input.ActiveDevice;

            bool drawCircle = false;
            bool drawPoint = false;

            Point finderPos = Point.Zero;
            float radius = 0.0f;

            HintType currentHint = HintType.PotionHint;

            BaseElement placement = null;

            this.keyboardHelp.Visible = false;
            this.keyboardHelp.HandleInput = false;

            this.tutorialFinger.Visible = false;
            this.tutorialFinger.HandleInput = false;

            foreach (Hint hint in this.player.ParentLevel.HintList.Values)
            {
                switch (hint.HintType)
                {
                    case HintType.MovementStickHint:
                        {
                            // On touch devices a stick hint needs the stick to be visible and
                            // drawn. Because the && groups before the ||, other devices always
                            // show it.
                            if (movementController != null && (movementController.Visible == true && movementController.DrawController == true || deviceType != DeviceType.Touch))
                            {
                                drawCircle = true;
                                drawPoint = false;

                                // Circle hints start at the stick's centre. For non-touch devices
                                // the hint is nudged sideways and slightly vertically, so the key
                                // hint sits beside the stick rather than on it.
                                finderPos = this.movementController.StartPosition;
                                if (deviceType != DeviceType.Touch)
                                {
                                    finderPos.X += 0.1f;
                                    finderPos.Y -= 0.01f;
                                }

                                // The finger circles at 35% of the stick radius; for example, a
                                // radius of 0.2 gives 0.07.
                                radius = this.movementController.Radius * 0.5f * 0.7f;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                    case HintType.WeaponAndMagicSkillHint:
                        {
                            if (this.attackController != null && (this.attackController.Visible == true && this.attackController.DrawController == true || deviceType != DeviceType.Touch))
                            {
                                drawCircle = true;
                                drawPoint = false;

                                finderPos = this.attackController.StartPosition;
                                if (deviceType != DeviceType.Touch)
                                {
                                    finderPos.X -= 0.175f;
                                    finderPos.Y += 0.01f;
                                }

                                radius = this.attackController.Radius * 0.5f * 0.7f;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                    case HintType.MagicSkillButtonHint:
                        {
                            if (magicButton != null)
                            {
                                drawCircle = false;
                                drawPoint = true;

                                placement = this.magicButton;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                    case HintType.AttackStickHint:
                        {
                            if (this.attackButton != null)
                            {
                                drawCircle = false;
                                drawPoint = true;

                                placement = this.attackButton;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                    case HintType.ArmorSkillHint:
                        {
                            if (this.armorSkillButton != null)
                            {
                                drawCircle = false;
                                drawPoint = true;

                                placement = this.armorSkillButton;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                    case HintType.MovementSkillHint:
                        {
                            if (this.movementSkillButton != null)
                            {
                                drawCircle = false;
                                drawPoint = true;

                                placement = this.movementSkillButton;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                    case HintType.PotionHint:
                        {
                            if (this.potionButton != null)
                            {
                                drawCircle = false;
                                drawPoint = true;

                                placement = this.potionButton;
                                currentHint = hint.HintType;
                            }
                        }

                        break;
                }

                // For keyboard, mouse and game pad, the help box follows each hint as the loop
                // runs, so the last hint in the list decides its content and position. The finger
                // stays hidden.
                if (deviceType != DeviceType.Touch)
                {
                    this.keyboardHelp.IsController = Input.ActiveDevice == DeviceType.GamePad;
                    this.keyboardHelp.Hint = hint.HintType;
                    // Next to a button, the help box sits to the left of the button, centred
                    // vertically on it, measured from this panel's top edge.
                    if (placement != null)
                    {
                        this.keyboardHelp.Margin = new Margin(placement.DrawArea.Left - this.keyboardHelp.Size.Width, placement.DrawArea.Center.Y - this.DrawArea.Top - this.keyboardHelp.Size.HeightHalf, 0.0f, 0.0f);
                    }
                    else
                    {
                        this.keyboardHelp.Margin = new Margin(finderPos.X - this.DrawArea.Left - this.keyboardHelp.Size.HeightHalf, finderPos.Y - this.DrawArea.Top - this.keyboardHelp.Size.HeightHalf, 0.0f, 0.0f);
                    }

                    this.keyboardHelp.Visible = true;

                    this.tutorialFinger.Visible = false;
                }
            }

            // On touch, the finger animation is restarted only when the hint type changes or the
            // finger is not already in the requested mode, so it is not restarted every frame.
            if (deviceType == DeviceType.Touch)
            {
                this.keyboardHelp.Visible = false;

                if (drawCircle == true && (this.lastHintType != currentHint || this.tutorialFinger.OnCircle == false))
                {
                    this.lastHintType = currentHint;
                    this.tutorialFinger.Circle(finderPos, radius);
                }
                else if (drawPoint == true && (this.lastHintType != currentHint || this.tutorialFinger.OnPoint == false))
                {
                    this.lastHintType = currentHint;
                    this.tutorialFinger.Point(placement);
                }
                else if ((drawCircle == false && this.tutorialFinger.OnCircle == true) || (drawPoint == false && this.tutorialFinger.OnPoint == true))
                {
                    // The finger stops when the mode it is running is no longer requested.
                    this.tutorialFinger.Stop();
                }

                // The finger is shown only while it is circling or pointing, which also hides it
                // once it has stopped.
                if (this.tutorialFinger.OnPoint == true || this.tutorialFinger.OnCircle == true)
                {
                    this.tutorialFinger.Visible = true;
                }
            }
        }
    }
}
