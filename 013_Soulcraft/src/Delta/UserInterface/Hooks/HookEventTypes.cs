/*
 * Lists hookable UI events; ButtonPressed is 0 and the default value.
 */
namespace Delta.UserInterface.Hooks
{
    public enum HookEventTypes
    {
        ButtonPressed,
        SceneOpened,
        SceneClosed,
        SceneUpdated,
        ActiveTileChanged,
        CardAnimationFinished
    }
}
