namespace Soulcraft.Engine
{
    /// <summary>
    /// Represents actions of the <see cref="VirtualGameStick"/>.
    /// </summary>
    public enum GameStickAction
    {
        /// <summary>
        /// Move the character with the mouse.
        /// </summary>
        MovementMouse,
        /// <summary>
        /// Move and attack with the mouse.
        /// </summary>
        MovementAttackMouse,
        /// <summary>
        /// Movement with touch.
        /// </summary>
        MovementTouch,
        /// <summary>
        /// Attack with mouse
        /// </summary>
        AttackMouse,
        /// <summary>
        /// Attack und cast with mouse
        /// </summary>
        AttackCastMouse,
        /// <summary>
        /// Attack with touch
        /// </summary>
        AttackTouch,
        /// <summary>
        /// Movement and camera sticks of the keyboard and gamepad bindings made by
        /// InputHelper.SetupGameButtons.
        /// </summary>
        Move,
        MoveSecondary,
        Camera,
        CameraKeyboard,
        CameraTouch
    }
}
