/*
 * Binds the game's numbered actions (GameInputAction and GameStickAction) to keyboard, mouse,
 * gamepad, touch and generic sources through the engine's static Input registry, and reads them
 * back by the same numbers. SetupGameButtons adds the bindings and ends by calling
 * SetupGamePadButtons(false). SetupGamePadButtons can be called again later to move six face and
 * shoulder bindings between gamepad index 0 and index 1. Check and GetStick query those registered
 * actions. IsNoKeyboardModifierPressed and AnyInput instead poll raw device states and ignore the
 * registered bindings.
 */
using Delta;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Engine
{
    /// <summary>
    /// Holds no fields of its own; every binding it adds and every state it reads lives in the
    /// static Input class.
    /// </summary>
    public class InputHelper
    {
        /// <summary>
        /// The result is true only when none of the five modifier buttons reports IsPressed. Only
        /// the generic Shift and Alt buttons are checked, while Control is checked in its generic,
        /// left and right forms. Any state other than IsPressed counts as not pressed here.
        /// </summary>
        public static bool IsNoKeyboardModifierPressed()
        {
            return Input.Keyboard.GetState(KeyboardButton.Control) != InputState.IsPressed &&
                   Input.Keyboard.GetState(KeyboardButton.LeftControl) != InputState.IsPressed &&
                   Input.Keyboard.GetState(KeyboardButton.RightControl) != InputState.IsPressed &&
                   Input.Keyboard.GetState(KeyboardButton.Shift) != InputState.IsPressed &&
                   Input.Keyboard.GetState(KeyboardButton.Alt) != InputState.IsPressed;
        }

        /// <summary>
        /// Reports a dismiss-style input: Escape, Space, Enter, the left or right mouse button, or
        /// a touch in the Released state, or any gamepad input. A key that is only held down does
        /// not count until it reaches Released.
        /// </summary>
        internal static bool AnyInput()
        {
            var anyTouch = false;

            // When no touches are active, this skips the scan and anyTouch stays false.
            if (Input.Touch.ActiveButtons.Count > 0)
            {
                foreach (var touch in Input.Touch.ActiveButtons)
                {
                    // Null entries in the active touch list are skipped rather than dereferenced.
                    if (touch == null) continue;
                    if (touch.InputState != InputState.Released) continue;

                    // The first released touch is enough to set the flag, so the loop stops there.
                    anyTouch = true;
                    break;
                }
            }

            // The touch scan above always runs before this expression. The || operands stop at the
            // first true one, so once Escape is Released, the mouse and gamepad are not queried.
            return Input.Keyboard.GetState(KeyboardButton.Escape) == InputState.Released ||
                   Input.Keyboard.GetState(KeyboardButton.Space) == InputState.Released ||
                   Input.Keyboard.GetState(KeyboardButton.Enter) == InputState.Released ||
                   Input.Mouse.GetState(MouseButton.MouseLeft) == InputState.Released ||
                   Input.Mouse.GetState(MouseButton.MouseRight) == InputState.Released ||
                   anyTouch ||
                   Input.HasAnyGamepadInput();
        }

        /// <summary>
        /// Several calls give one action number more than one source, each with its own state;
        /// Select, for example, gets D1, Control, Shift, its own generic button, the left mouse
        /// button and GamePadA. The form AddButton(action, (int)action, state) attaches the generic
        /// button with the action's own number.
        /// </summary>
        public static void SetupGameButtons()
        {
            Input.AddButton((int)GameInputAction.Select, KeyboardButton.D1, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Select, KeyboardButton.Control, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Select, KeyboardButton.Shift, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Select, (int)GameInputAction.Select, InputState.IsPressed);

            Input.AddButton((int)GameInputAction.SelectMax, (int)GameInputAction.SelectMax, InputState.IsPressed);
            // Space splits the left mouse button across three actions. Left click with Space
            // NotPressed feeds Select here and AbilityLeft (62). Left click with Space IsPressed
            // feeds AbilityMiddle (64).
            Input.AddButton((int)GameInputAction.Select, MouseButton.MouseLeft, InputState.IsPressed).And(KeyboardButton.Space, InputState.NotPressed);

            // Q and the middle mouse button feed Special here and AbilityMiddle as well (65, 66),
            // so one press reaches both actions.
            Input.AddButton((int)GameInputAction.Special, KeyboardButton.D2, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Special, KeyboardButton.Q, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Special, MouseButton.MouseMiddle, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.SpecialMax, (int)GameInputAction.SpecialMax, InputState.IsPressed);

            Input.AddButton((int)GameInputAction.Block, MouseButton.MouseRight, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityLeft, MouseButton.MouseLeft, InputState.IsPressed).And(KeyboardButton.Space, InputState.NotPressed);

            Input.AddButton((int)GameInputAction.AbilityMiddle, MouseButton.MouseLeft, InputState.IsPressed).And(KeyboardButton.Space, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityMiddle, MouseButton.MouseMiddle, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityMiddle, KeyboardButton.Q, InputState.IsPressed);

            Input.AddButton((int)GameInputAction.AbilityRight, KeyboardButton.D4, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityRight, KeyboardButton.E, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityRight, KeyboardButton.NumPad7, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityRight, (int)GameInputAction.AbilityRight, InputState.IsPressed);

            Input.AddButton((int)GameInputAction.AbilityRightMax, (int)GameInputAction.AbilityRightMax, InputState.IsPressed);

            Input.AddButton((int)GameInputAction.Use, KeyboardButton.D3, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Use, KeyboardButton.R, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Use, KeyboardButton.NumPad9, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Use, (int)GameInputAction.Use, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.UseMax, (int)GameInputAction.UseMax, InputState.IsPressed);

            // The source here comes from AddTrigger and is passed with 0.5f instead of an
            // InputState. Glide's trigger (89) calls AddTrigger with 0 and RightTrigger, while
            // this one uses 1 and LeftTrigger.
            Input.AddButton((int)GameInputAction.EquipmentSwitch, Input.AddTrigger(1, GamePadTrigger.LeftTrigger), 0.5f);
            // The bindings of one action use different states: G uses Pressed and the generic
            // button uses Released. Changing a state changes when Check reports the action.
            Input.AddButton((int)GameInputAction.EquipmentSwitch, KeyboardButton.G, InputState.Pressed);
            Input.AddButton((int)GameInputAction.EquipmentSwitch, (int)GameInputAction.EquipmentSwitch, InputState.Released);

            Input.AddButton((int)GameInputAction.ItemSwitch, (int)GameInputAction.ItemSwitch, InputState.Released);

            Input.AddButton((int)GameInputAction.Glide, KeyboardButton.Space, InputState.Pressed);
            Input.AddButton((int)GameInputAction.Glide, (int)GameInputAction.Glide, InputState.Pressed);
            Input.AddButton((int)GameInputAction.Glide, Input.AddTrigger(0, GamePadTrigger.RightTrigger), 0.5f);

            Input.AddButton((int)GameInputAction.Heal, KeyboardButton.H, InputState.Pressed);

            // The HUD's buttons are attached to the generic buttons of their actions' numbers: the
            // attack holds on while pressed, the skills, the potion and the status view act once.
            Input.AddButton((int)GameInputAction.Attack, (int)GameInputAction.Attack, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Magic, (int)GameInputAction.Magic, InputState.Pressed);
            Input.AddButton((int)GameInputAction.ArmorSpell, (int)GameInputAction.ArmorSpell, InputState.Pressed);
            Input.AddButton((int)GameInputAction.MovementSpell, (int)GameInputAction.MovementSpell, InputState.Pressed);
            Input.AddButton((int)GameInputAction.Potion, (int)GameInputAction.Potion, InputState.Pressed);
            Input.AddButton((int)GameInputAction.TogglePlayerStats, (int)GameInputAction.TogglePlayerStats, InputState.Released);
            Input.AddButton((int)GameInputAction.Help, KeyboardButton.F1, InputState.Pressed);
            // AttackMouse takes its value from the generic stick numbered AttackTouch.
            Input.AddStick((int)GameStickAction.AttackMouse, (int)GameStickAction.AttackTouch);

            // Escape, Start and Back all feed Menu.
            Input.AddButton((int)GameInputAction.Menu, KeyboardButton.Escape, InputState.Pressed);
            Input.AddButton((int)GameInputAction.Menu, GamePadButton.GamePadStart, InputState.Pressed);
            Input.AddButton((int)GameInputAction.Menu, GamePadButton.GamePadBack, InputState.Pressed);

            // These gamepad buttons are bound in the Released state, unlike the IsPressed
            // face-button bindings at the end of SetupGameButtons. GamePadA therefore feeds Jump
            // here and Select later.
            Input.AddButton((int)GameInputAction.Jump, GamePadButton.GamePadA, InputState.Released);
            Input.AddButton((int)GameInputAction.AbilityLeftMax, GamePadButton.GamePadB, InputState.Released);
            Input.AddButton((int)GameInputAction.AbilityMiddleMax, GamePadButton.GamePadY, InputState.Released);

            Input.AddButton((int)GameInputAction.EquipmentSwitchMax, GamePadButton.GamePadLeftTrigger, InputState.Released);
            Input.AddButton((int)GameInputAction.GlideMax, GamePadButton.GamePadRightTrigger, InputState.Released);

            Input.AddButton((int)GameInputAction.MoveLeftMax, GamePadButton.GamePadLeftShoulder, InputState.Released);
            Input.AddButton((int)GameInputAction.MoveRightMax, GamePadButton.GamePadRightShoulder, InputState.Released);
            Input.AddButton((int)GameInputAction.MenuPadLeft, GamePadButton.GamePadLeft, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.MenuPadRight, GamePadButton.GamePadRight, InputState.IsPressed);

            Input.AddButton((int)GameInputAction.MenuPadUp, GamePadButton.GamePadUp, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.MenuPadDown, GamePadButton.GamePadDown, InputState.IsPressed);
            // The cursor keys are bound twice: here to the four Max actions, and at 156 to 159 to
            // the CameraKeyboard stick. One arrow press reaches both.
            Input.AddButton((int)GameInputAction.AbilityRightMax, KeyboardButton.CursorRight, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.UseMax, KeyboardButton.CursorLeft, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.SelectMax, KeyboardButton.CursorDown, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.SpecialMax, KeyboardButton.CursorUp, InputState.IsPressed);

            // MenuAction is bound to SecondaryEnter here and to the right shoulder in
            // SetupGamePadButtons.
            Input.AddButton((int)GameInputAction.MenuAction, KeyboardButton.SecondaryEnter, InputState.Released);

            // The MovementMouse stick combines the left gamepad stick, its own generic stick, and
            // the generic MovementTouch and MoveSecondary sticks. The direction keys below add to
            // it as well.
            Input.AddStick((int)GameStickAction.MovementMouse, GamePadStick.LeftStick);
            Input.AddStick((int)GameStickAction.MovementMouse, (int)GameStickAction.MovementMouse);
            Input.AddStick((int)GameStickAction.MovementMouse, (int)GameStickAction.MovementTouch);
            Input.AddStick((int)GameStickAction.MovementMouse, (int)GameStickAction.MoveSecondary);

            // AddButton both registers the MoveUp action and returns the binding the stick uses.
            // Holding Forward adds Point.UnitY to the HUD's movement stick, and MoveUp can still be
            // checked on its own.
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveUp, Setup.Forward, InputState.IsPressed), Point.UnitY);
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveUp, KeyboardButton.NumPad8, InputState.IsPressed), Point.UnitY);

            // Backward and NumPad5 and NumPad2 all register MoveDown and push the stick by
            // -Point.UnitY. Forward does the same with +UnitY.
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveDown, Setup.Backward, InputState.IsPressed), -Point.UnitY);
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveDown, KeyboardButton.NumPad5, InputState.IsPressed), -Point.UnitY);
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveDown, KeyboardButton.NumPad2, InputState.IsPressed), -Point.UnitY);

            // Leftward and NumPad4 give -Point.UnitX, and Rightward and NumPad6 (147, 148) give
            // +UnitX, so each axis has keys for both signs.
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveLeft, Setup.Leftward, InputState.IsPressed), -Point.UnitX);
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveLeft, KeyboardButton.NumPad4, InputState.IsPressed), -Point.UnitX);

            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveRight, Setup.Rightward, InputState.IsPressed), Point.UnitX);
            Input.AddStick((int)GameStickAction.MovementMouse, Input.AddButton((int)GameInputAction.MoveRight, KeyboardButton.NumPad6, InputState.IsPressed), Point.UnitX);

            // Camera uses the right gamepad stick plus its own generic stick and CameraTouch. The
            // arrow keys go to the separate CameraKeyboard stick.
            Input.AddStick((int)GameStickAction.Camera, GamePadStick.RightStick);
            Input.AddStick((int)GameStickAction.Camera, (int)GameStickAction.Camera);
            Input.AddStick((int)GameStickAction.Camera, (int)GameStickAction.CameraTouch);

            Input.AddStick((int)GameStickAction.CameraKeyboard, (int)GameStickAction.CameraKeyboard);

            // Each call registers a Camera button action and returns the binding for the stick.
            // CursorRight gives +UnitX, CursorUp gives +UnitY, and the other two give the
            // negatives.
            Input.AddStick((int)GameStickAction.CameraKeyboard, Input.AddButton((int)GameInputAction.CameraRight, KeyboardButton.CursorRight, InputState.IsPressed), Point.UnitX);
            Input.AddStick((int)GameStickAction.CameraKeyboard, Input.AddButton((int)GameInputAction.CameraLeft, KeyboardButton.CursorLeft, InputState.IsPressed), -Point.UnitX);
            Input.AddStick((int)GameStickAction.CameraKeyboard, Input.AddButton((int)GameInputAction.CameraUp, KeyboardButton.CursorUp, InputState.IsPressed), Point.UnitY);
            Input.AddStick((int)GameStickAction.CameraKeyboard, Input.AddButton((int)GameInputAction.CameraDown, KeyboardButton.CursorDown, InputState.IsPressed), -Point.UnitY);

            // The face buttons also reach other actions. A feeds Jump (108), B feeds
            // AbilityLeftMax (109), and Y feeds AbilityMiddleMax (110).
            Input.AddButton((int)GameInputAction.Select, GamePadButton.GamePadA, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.AbilityRight, GamePadButton.GamePadY, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Use, GamePadButton.GamePadB, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Special, GamePadButton.GamePadX, InputState.IsPressed);
            Input.AddButton((int)GameInputAction.Special, (int)GameInputAction.Special, InputState.IsPressed);

            // Binds the six face and shoulder actions to gamepad index 0 through the same method
            // used to move them for local co-op.
            SetupGamePadButtons(false);
        }

        /// <summary>
        /// Removes six bindings from both gamepad indices 0 and 1, then adds them again for one
        /// index only. Removing from both first lets a later call move the bindings, rather than
        /// leaving a copy on the previous index. Here B feeds AbilityRightMax and X feeds UseMax,
        /// while at 163 and 164 they feed Use and Special.
        /// </summary>
        public static void SetupGamePadButtons(bool localCoopMode)
        {
            Input.RemoveButton((int)GameInputAction.AbilityRightMax, GamePadButton.GamePadB, InputState.IsPressed, 0);
            Input.RemoveButton((int)GameInputAction.UseMax, GamePadButton.GamePadX, InputState.IsPressed, 0);
            Input.RemoveButton((int)GameInputAction.SelectMax, GamePadButton.GamePadA, InputState.IsPressed, 0);
            Input.RemoveButton((int)GameInputAction.SpecialMax, GamePadButton.GamePadY, InputState.IsPressed, 0);
            Input.RemoveButton((int)GameInputAction.MenuAction, GamePadButton.GamePadRightShoulder, InputState.Pressed, 0);
            Input.RemoveButton((int)GameInputAction.SecondaryAction, GamePadButton.GamePadLeftShoulder, InputState.Pressed, 0);

            Input.RemoveButton((int)GameInputAction.AbilityRightMax, GamePadButton.GamePadB, InputState.IsPressed, 1);
            Input.RemoveButton((int)GameInputAction.UseMax, GamePadButton.GamePadX, InputState.IsPressed, 1);
            Input.RemoveButton((int)GameInputAction.SelectMax, GamePadButton.GamePadA, InputState.IsPressed, 1);
            Input.RemoveButton((int)GameInputAction.SpecialMax, GamePadButton.GamePadY, InputState.IsPressed, 1);
            Input.RemoveButton((int)GameInputAction.MenuAction, GamePadButton.GamePadRightShoulder, InputState.Pressed, 1);
            Input.RemoveButton((int)GameInputAction.SecondaryAction, GamePadButton.GamePadLeftShoulder, InputState.Pressed, 1);

            // For example, SetupGamePadButtons(true) puts SelectMax on GamePadA of index 1, so
            // index 0's A no longer reaches SelectMax, though it still reaches Select and Jump.
            var player = localCoopMode ? 1 : 0;

            Input.AddButton((int)GameInputAction.AbilityRightMax, GamePadButton.GamePadB, InputState.IsPressed, player);
            Input.AddButton((int)GameInputAction.UseMax, GamePadButton.GamePadX, InputState.IsPressed, player);
            Input.AddButton((int)GameInputAction.SelectMax, GamePadButton.GamePadA, InputState.IsPressed, player);
            Input.AddButton((int)GameInputAction.SpecialMax, GamePadButton.GamePadY, InputState.IsPressed, player);
            Input.AddButton((int)GameInputAction.MenuAction, GamePadButton.GamePadRightShoulder, InputState.Pressed, player);
            Input.AddButton((int)GameInputAction.SecondaryAction, GamePadButton.GamePadLeftShoulder, InputState.Pressed, player);
        }

        /// <summary>
        /// Passes the action's number to CheckButton. The result depends on each registered source
        /// and the state it was bound with.
        /// </summary>
        public static bool Check(GameInputAction gameInputAction)
        {
            return Input.CheckButton((int)gameInputAction);
        }

        /// <summary>
        /// Returns the stick's combined Point, with keyboard contributions given as unit vectors,
        /// as in MovementMouse and CameraKeyboard.
        /// </summary>
        public static Point GetStick(GameStickAction gameStickAction)
        {
            return Input.GetStick((int)gameStickAction);
        }
    }
}
