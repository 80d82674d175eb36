/*
 * Lists card motion states; MoveIn is 0, so None is not the default value.
 */
namespace Delta.UserInterface.Controls
{
  public enum CardAnimationState
  {
    MoveIn,
    MoveOut,
    None,
  }
}
