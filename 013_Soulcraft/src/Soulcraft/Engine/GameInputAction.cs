
namespace Soulcraft.Engine
{
    /// <summary>
    /// Specifies the different input actions that are handled by the <see cref="InputController"/>.
    /// </summary>
    public enum GameInputAction
    {
        /// <summary>
        /// Attack
        /// </summary>
        Attack,
        /// <summary>
        /// Guardian attack
        /// </summary>
        AttackGuardian,
        /// <summary>
        /// Directional Attack
        /// </summary>
        AttackDirectional,
        /// <summary>
        /// Magic
        /// </summary>
        Magic,
        /// <summary>
        /// Guardian magic
        /// </summary>
        MagicGuardian,
        /// <summary>
        /// Magic charge
        /// </summary>
        MagicCharge,
        /// <summary>
        /// Armor spell
        /// </summary>
        ArmorSpell,
        /// <summary>
        /// Guardian Armor spell
        /// </summary>
        ArmorSpellGuardian,
        /// <summary>
        /// Movement spell
        /// </summary>
        MovementSpell,
        /// <summary>
        /// Movement spell guardian
        /// </summary>
        MovementSpellGuardian,
        /// <summary>
        /// Use potion
        /// </summary>
        Potion,
        /// <summary>
        /// Help menu
        /// </summary>
        Help,
        /// <summary>
        /// Ingame menu
        /// </summary>
        Menu,
        /// <summary>
        /// Move 8 directions (digital)
        /// </summary>
        MoveUp,
        /// <summary>
        /// The four digital move actions follow MoveUp directly; their combination gives eight
        /// directions.
        /// </summary>
        MoveDown,
        MoveLeft,
        MoveRight,
        /// <summary>
        /// Move (analog)
        /// </summary>
        Move,
        /// <summary>
        /// Cast (analog)
        /// </summary>
        CastUp,
        /// <summary>
        /// The four cast directions follow CastUp as one block; Move sits between the move and cast
        /// blocks.
        /// </summary>
        CastDown,
        CastLeft,
        CastRight,
        /// <summary>
        /// Menu actions
        /// </summary>
        MenuAction,
        /// <summary>
        /// The menu navigation actions follow MenuAction in this order; members are implicitly
        /// numbered, so inserting one above shifts every later value.
        /// </summary>
        MenuBack,
        MenuInfo,
        MenuPadLeft,
        MenuPadRight,
        MenuPadUp,
        MenuPadDown,
        MenuNextTab,
        MenuPrevTab,
        MenuNextPage,
        MenuPrevPage,
        /// <summary>
        /// Toggle player stats
        /// </summary>
        TogglePlayerStats,
        /// <summary>
        /// Activate Guardian
        /// </summary>
        ActivateGuardian,

        /// <summary>
        /// Enemy selection cycles forward or back; these are the last members, so new actions
        /// appended after them keep existing values stable.
        /// </summary>
        SelectNextEnemy,
        SelectPrevEnemy,

        /// <summary>
        /// Actions of the keyboard and gamepad bindings made by InputHelper.SetupGameButtons. The
        /// Max actions are the same buttons on the pad that SetupGamePadButtons chooses.
        /// </summary>
        Select,
        SelectMax,
        Special,
        SpecialMax,
        Use,
        UseMax,
        AbilityLeft,
        AbilityLeftMax,
        AbilityMiddle,
        AbilityMiddleMax,
        AbilityRight,
        AbilityRightMax,
        EquipmentSwitch,
        EquipmentSwitchMax,
        ItemSwitch,
        Glide,
        GlideMax,
        Jump,
        Heal,
        Block,
        MoveLeftMax,
        MoveRightMax,
        CameraUp,
        CameraDown,
        CameraLeft,
        CameraRight,
        SecondaryAction
    }
}
