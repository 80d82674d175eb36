/*
 * Lists body regions: All is 0 and the default, then UpperBody and LowerBody.
 */
namespace Delta.Rendering.Models.Animations
{
    public enum AnimationBodyParts
    {
        All,
        UpperBody,
        LowerBody
    }
}
