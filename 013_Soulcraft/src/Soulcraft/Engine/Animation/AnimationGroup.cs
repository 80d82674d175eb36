using System;
using System.Collections.Generic;
using System.Linq;
using Delta.Rendering.Models;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml.Wrapper;
using Soulcraft.Helpers;

namespace Soulcraft.Engine.Animation
{
  public enum AnimationPlayType
  {
    Normal,
    Random,
    Sequential,
    SequentialAuto,
    Stopping,
  }

  public enum AnimationGroupPriorities
  {
    Deactivated = -1,
    Lowest,
    Low,
    Normal,
    High,
    Highest
  }

  public enum AnimationEndType
  {
    GoIdle,
    PickNext,
    None
  }
  
  /// <summary>
  /// Manages a group of different animations.
  /// Selects the animation to be played depending on the playtype.
  /// </summary>
  public class AnimationGroup
  {
    #region Member Variables
        
    /// <summary>
    /// Contains the body parts of the animation group.
    /// </summary>
    public AnimationBodyParts AnimationGroupBodyPart;
    private AnimationData[] animations;
    private int currentAnimationId;
    public bool isActive;
    public AnimationGroupPriorities BasePriority;

    private float[] randomFactors;

    #endregion // Member Variables

    #region Properties

    /// <summary>
    /// Simply the name of the animation within the
    /// animation group.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// A group that is not active can always be overridden, whatever its Overridable setting.
    /// </summary>
    public bool IsOverridable { get { return Overridable || !isActive; }}

    /// <summary>
    /// Determines if the current animation is overridable
    /// by another animation. Typically false for attack animations and the like.
    /// </summary>
    public bool Overridable { get; private set; }

    /// <summary>
    /// Determines how the animation gets updated.
    /// Normal picks any animation of the group at random.
    /// Random chooses a weighted random entry from the animation list.
    /// </summary>
    public AnimationPlayType PlayType { get; private set; }

    /// <summary>
    /// Inactive groups report Deactivated (-1), which ranks below Lowest when priorities are
    /// compared.
    /// </summary>
    public AnimationGroupPriorities Priority { get { return isActive ?  BasePriority : AnimationGroupPriorities.Deactivated; }}

    /// <summary>
    /// Returns the index of the last animation in this group.
    /// </summary>
    public int NumberOfAnimations { get { if (animations == null) { return 0; } return animations.Length - 1; } }

    /// <summary>
    /// Returns the ID of the currently playing animation.
    /// </summary>
    public int ActiveAnimationIndex { get { return currentAnimationId; } }

    #endregion // Properties

    #region Constructors

    public AnimationGroup()
    {
      Overridable = true;
      Name = "";
      animations = null;
      currentAnimationId = 0;
      PlayType = AnimationPlayType.Normal;
      AnimationGroupBodyPart = AnimationBodyParts.All;
    }

    public AnimationGroup(string groupName, AnimationData animation)
      : this(groupName, new AnimationData[] { animation }, AnimationPlayType.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData animation, AnimationBodyParts bodyPart)
      : this(groupName, new AnimationData[] { animation }, AnimationPlayType.Normal, bodyPart)
    {
    }

    public AnimationGroup(string groupName, AnimationData animation, bool overridable)
      : this(groupName, new AnimationData[] { animation }, AnimationPlayType.Normal, overridable, AnimationBodyParts.All, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData animation, bool overridable, AnimationBodyParts bodyPart)
      : this(groupName, new AnimationData[] { animation }, AnimationPlayType.Normal, overridable, bodyPart, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData animation, bool overridable, AnimationBodyParts bodyPart, AnimationGroupPriorities priority)
      : this(groupName, new AnimationData[] { animation }, AnimationPlayType.Normal, overridable, bodyPart, priority)
    {
    }

    public AnimationGroup(string groupName, List<AnimationData> animations, AnimationPlayType playType)
      : this(groupName, animations.ToArray(), playType, false, AnimationBodyParts.All, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, List<AnimationData> animations, AnimationPlayType playType, bool overridable)
      : this(groupName, animations.ToArray(), playType, overridable, AnimationBodyParts.All, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType)
      : this(groupName, animations.ToArray(), playType, false, AnimationBodyParts.All, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType, AnimationBodyParts bodyPart)
      : this(groupName, animations.ToArray(), playType, false, bodyPart, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType, bool overridable)
      : this(groupName, animations.ToArray(), playType, overridable, AnimationBodyParts.All, AnimationGroupPriorities.Normal)
    {
    }

    public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType, bool overridable, AnimationBodyParts bodyPart)
      : this(groupName, animations.ToArray(), playType, overridable, bodyPart, AnimationGroupPriorities.Normal)
    {
    }

    /// <summary>
    /// Every animation gets one extra frame range from additionalAnimationRanges at the same index,
    /// so that array must be at least as long as animations.
    /// </summary>
    public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType, bool overridable, AnimationBodyParts bodyPart, AnimationGroupPriorities priority, KeyValuePair<int,int>[] additionalAnimationRanges)
    {
      Overridable = overridable;
      Name = groupName;
      this.animations = animations;
      currentAnimationId = 0;
      PlayType = playType;
      AnimationGroupBodyPart = bodyPart;
      BasePriority = priority;

      // The weights are copied from each animation's RandomFactor; the sum is only used to detect
      // the all-zero case and to warn.
      randomFactors = new float[animations.Length];
      float max = 0.0f;
      for (int i = 0; i < animations.Length; i++)
      {
        // The group name overwrites each animation's own name, so every entry reports the group it
        // was added to.
        animations[i].Name = groupName;
        animations[i].FrameStartIndices.Add(new IntWrapper() { Value = additionalAnimationRanges[i].Key });
        animations[i].FrameStopIndices.Add(new IntWrapper() { Value = additionalAnimationRanges[i].Value });
        randomFactors[i] = animations[i].RandomFactor;
        max += randomFactors[i];
      }

      // With no weights given, every entry gets an equal share of 100, e.g. 4 animations get 25
      // each. An empty array also sums to zero, and its loop does nothing.
      if (max == 0.0f)
      {
        float prob = 100.0f / randomFactors.Length;
        for (int i = 0; i < randomFactors.Length; i++)
        {
          randomFactors[i] = prob;
        }
        max = 100.0f;
      }
      else if (max < 100.0f && PlayType == AnimationPlayType.Random)
        Log.Warning("Max probability below 100% from animation group " + groupName);
     }

    /// <summary>
    /// Same setup as the constructor above, without the extra frame ranges.
    /// </summary>
    public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType, bool overridable, AnimationBodyParts bodyPart, AnimationGroupPriorities priority)
    {
      Overridable = overridable;
      Name = groupName;
      this.animations = animations;
      currentAnimationId = 0;
      PlayType = playType;
      AnimationGroupBodyPart = bodyPart;
      BasePriority = priority;

      randomFactors = new float[animations.Length];
      float max = 0.0f;
      for (int i = 0; i < animations.Length; i++)
      {
        animations[i].Name = groupName;
        randomFactors[i] = animations[i].RandomFactor;
        max += randomFactors[i];
      }

      if (max == 0.0f)
      {
        float prob = 100.0f / randomFactors.Length;
        for (int i = 0; i < randomFactors.Length; i++)
        {
          randomFactors[i] = prob;
        }
        max = 100.0f;
      }
      else if (max < 100.0f && PlayType == AnimationPlayType.Random)
        Log.Warning("Max probability below 100% from animation group " + groupName);
    }

    #endregion // Constructors

    #region Methods

    /// <summary>
    /// Returns the next animation object playing for the group.
    /// </summary>
    public AnimationData GetNext()
    {
      // Sequential modes return the index held before the step, so the first call after
      // construction plays entry 0 and then wraps back to 0 after the last entry.
      int id = currentAnimationId;
      // Find the next animation depending on the play type
      switch (PlayType)
      {
        // Pick any animation of the group at random
        case AnimationPlayType.Normal:
          // RandomInt is called with the array length as the upper bound, so it is expected to
          // exclude that bound; with a single entry the random call is skipped.
          if (animations.Length > 1)
            currentAnimationId = Delta.Utilities.Helpers.RandomHelper.RandomInt(0, animations.Length);
          else
            currentAnimationId = 0;
          id = currentAnimationId;
          break;

        // Just get a random animation within the group
        case AnimationPlayType.Random:
          // The index is stored even when it is -1, which happens when the roll lands above the
          // weight sum; GetActiveAnimation then returns null for that state.
          currentAnimationId = Soulcraft.Helpers.RandomHelper.GetProbabilityIndex(randomFactors);
          id = currentAnimationId;
          break;

        // Play the animations one after another and start over after the last one
        case AnimationPlayType.Sequential:
        case AnimationPlayType.SequentialAuto:
          id = currentAnimationId;
          currentAnimationId++;
          if (currentAnimationId >= animations.Length)
          {
            currentAnimationId = 0;
          }
          break;
      }

      // A play type without a case here (Stopping) returns the current animation without changing
      // the index.
      return id > -1 ? animations[id] : null;
    }

    /// <summary>
    /// Deactivates the animation group
    /// </summary>
    public void Reset()
    {
      isActive = false;
    }

    /// <summary>
    /// Returns the index of the current animation 
    /// </summary>
    public int GetIndex()
    {
      return currentAnimationId;
    }

    /// <summary>
    /// Returns the current playing animation
    /// </summary>
    public AnimationData GetActiveAnimation()
    {
      if (animations != null && currentAnimationId > -1 && currentAnimationId < animations.Length)
        return animations[currentAnimationId];
      return null;
    }

    /// <summary>
    /// Overrides the rootbone ids for all animations in this group.
    /// </summary>
    public void SetRootBoneId(int rootboneId)
    {
      for (int i = 0; i < animations.Length; i++)
      {
        animations[i].RootBoneIndex = rootboneId;
      }
    }

    public override string ToString()
    {
      return Name + " " + currentAnimationId;
    }

    #endregion // Methods
  }
}
