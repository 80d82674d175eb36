using System.Collections.Generic;
using Delta.Rendering.Models;
using Delta.Rendering.Models.Animations;

namespace Soulcraft.Engine.Animation
{
  public class AnimationGroupSet
  {
    private Dictionary<string, AnimationGroup> animationGroupMap;
    public int Count { get { return animationGroupMap.Count; } }

    public AnimationGroupSet()
    {
      animationGroupMap = new Dictionary<string, AnimationGroup>();
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate group name, so each group in a set needs a unique Name.
    /// </summary>
    public void Add( AnimationGroup animationGroup)
    {
      animationGroupMap.Add(animationGroup.Name, animationGroup);
    }

    /// <summary>
    /// Returns null rather than throwing when no group has that name.
    /// </summary>
    public AnimationGroup Get(string name)
    {
      AnimationGroup animationGroup = null;

      if (animationGroupMap.TryGetValue(name, out animationGroup))
      {
        return animationGroup;
      }

      return null;
    }

    /// <summary>
    /// Only groups whose body part equals the cast value are changed; groups left at All are
    /// skipped unless that value is passed.
    /// </summary>
    public void SetRootBoneIdForAllGroups(int bodyPart, int rootBoneId)
    {

      foreach (AnimationGroup animationGroup in animationGroupMap.Values)
      {
        if (animationGroup.AnimationGroupBodyPart == (AnimationBodyParts)bodyPart)
        {
          animationGroup.SetRootBoneId(rootBoneId);
        }
      }
    }
  }
}
