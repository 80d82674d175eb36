/*
 * Declares a parameterless void callback type for model animation changes.
 */
using Delta.Rendering.Models.Animations;

namespace Delta.Rendering.Models
{
    public delegate void AnimationChangedDelegate();
}
