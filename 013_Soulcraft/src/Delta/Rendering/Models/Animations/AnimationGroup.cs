using Delta.ContentSystem.Graphics;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Delta.Utilities.Xml.Wrapper;
using System.Globalization; 

namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// A named set of clips that share one body part, priority and play type. GetNext picks from
    /// them. Only StaticMode reads or writes its XML.
    /// </summary>
    public class AnimationGroup : IXmlSavable
    {
        #region Xml Fields
        /// <summary>
        /// These strings are the element and attribute names in saved files. Renaming one stops
        /// existing files from loading.
        /// </summary>
        private const string AnimationGroupProperty = "AnimationGroup";
        private const string AnimationGroupNameProperty = "Name";
        private const string OverridableProperty = "Overridable";
        private const string AnimationBodyPartsProperty = "BodyParts";
        private const string AnimationPriorityProperty = "Priority";
        private const string AnimationPlayTypeProperty = "PlayType";

        /// <summary>
        /// Per-clip names. DefaultFrameRate, the clip name and the clip body part are not written,
        /// so loading gives 30 fps and the group's body part.
        /// </summary>
        private const string AnimationGroupDataProperty = "AnimationData";
        private const string AnimationGroupDataStartFrameProperty = "AnimationFrameRangeStart";
        private const string AnimationGroupDataEndFrameProperty = "AnimationFrameRangeEnd";
        private const string AnimationGroupDataLoopedProperty = "AnimationFrameIsLooped";
        private const string AnimationGroupDataBlendTimeProperty = "AnimationBlendFactor";
        private const string RandomFactorProperty = "RandomFactor";

        private const string FrameStartIndicesProperty = "FrameStartIndices";
        private const string FrameStopIndicesProperty = "FrameStopIndices";
        #endregion

        #region Properties

        /// <summary>
        /// Animation Group Bodypart by default
        /// </summary>
        public AnimationBodyParts AnimationGroupBodyPart;
        /// <summary>
        /// Overridable animation groups will override base animations (such as idle)
        /// </summary>
        public bool Overridable { get; private set; }

        /// <summary>
        /// Play type of current active animation group (see description at Enum division)
        /// </summary>
        public AnimationPlayType PlayType { get; private set; }

        /// <summary>
        /// Serialized name of the animation group
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Defines if the animation is active
        /// </summary>
        public bool isActive;
        
        /// <summary>
        /// Determent if animation should overwrite animation. If deactivated it acts as if not overridable.
        /// </summary> 
        public bool IsOverridable { get { return Overridable || !isActive; } }

        /// <summary>
        /// This animation's priority
        /// </summary> 
        public AnimationGroupPriorities BasePriority;
        /// <summary>
        /// Gets the Current priority of the animation group (AnimationGroupPriorities.Deactivated if group inactive)
        /// </summary> 
        public AnimationGroupPriorities Priority { get { if (isActive) { return BasePriority; } return AnimationGroupPriorities.Deactivated; } }
        /// <summary>
        /// Number of animations (list number -1)
        /// </summary>
        public int NumberOfAnimations { get { if (animations == null) { return 0; }return animations.Length - 1; } }
        /// <summary>
        /// Gets last played animation lookup index
        /// </summary>
        public int ActiveAnimationIndex { get { return currentAnimationId; } }

        #endregion
        #region Fields

        /// <summary>
        /// Animations of this group
        /// </summary> 
        private AnimationData[] animations;
        /// <summary>
        /// For Normal and Random this is the last index returned. For Sequential it is the index to
        /// return next.
        /// </summary>
        private int currentAnimationId;
        /// <summary>
        /// Weights parallel to animations. Only the Random play type reads them. It stays null
        /// after the default constructor until LoadFromXml runs.
        /// </summary>
        private float[] randomFactors;

        #endregion
        #region Constructors
        /// <summary>
        /// Default constructor (used before loading from xml).
        /// </summary>
        public AnimationGroup()
        {
            // The group has no clips until LoadFromXml runs. GetNext and SetRootBoneIndex read
            // animations and need it set. BasePriority keeps the enum's default value.
            Overridable = true;
            Name = "";
            animations = null;
            currentAnimationId = 0;
            PlayType = AnimationPlayType.Normal;
            AnimationGroupBodyPart = AnimationBodyParts.All;
        }
        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="groupName">Name of the animation group</param>
        /// <param name="animations">Array with animations (will be played one after another)</param>
        /// <param name="playType">Type of play back that will be used to continue through the array</param>
        /// <param name="overridable">Defines if the animation has priority on animations</param>
        /// <param name="bodyPart">Animation group alters the defined bodypart. If Appearing in a .ini if left out it's defined bodypart is 'All'(Legs will also get overwritten for example.)</param>
        /// <param name="priority">Priority of this animation to be selected. Higher priority animations are prefered.</param>
        public AnimationGroup(string groupName, AnimationData[] animations, AnimationPlayType playType, bool overridable, AnimationBodyParts bodyPart, AnimationGroupPriorities priority)
        {
            Overridable = overridable;
            Name = groupName;
            // The caller's array and its AnimationData objects are kept as given. The loop below
            // renames those same objects.
            this.animations = animations;
            currentAnimationId = 0;
            PlayType = playType;
            AnimationGroupBodyPart = bodyPart;
            BasePriority = priority;

            // Weights are copied out of the clips. Equalizing them below leaves each clip's own
            // RandomFactor unchanged.
            randomFactors = new float[animations.Length];
            var sum = 0.0f;
            for (var i = 0; i < animations.Length; i++)
            {
                // Clip names follow the group name, replacing the "Default" from AnimationData.
                animations[i].Name = groupName;
                randomFactors[i] = animations[i].RandomFactor;
                sum += randomFactors[i];
            }
             /// Set all random factors to an equal value. 
            if (sum == 0) //No random factors defined
            {
                /// we need the cast because int results in invalid value. if only one animation, that'll be played 100% of the time.
                var equalValue = 100f / randomFactors.Length;
                // With 4 clips each weight becomes 25. An empty array runs no iterations, so the
                // 100f / 0 result is never stored.
                for (var i = 0; i < randomFactors.Length; i++)
                {
                    randomFactors[i] = equalValue;
                }
                sum = 100;
            }
            else if (sum < 100 && playType == AnimationPlayType.Random)
            { 
                /// We have to have the sum 100 otherwise the probability in RandomHelper.GetProbabilityIndex() goes haywire.  
                Log.Warning("Max probability below 100% from animation group " + groupName, false);
            }
        }
        #endregion
        /// <summary>
        /// Gets next animation node
        /// </summary>
        /// <returns></returns>
        public AnimationData GetNext()
        {
            // The group needs at least one clip. Every branch that runs indexes animations, and
            // Normal sets index 0 even when the array is empty.
            var returnIndex = currentAnimationId;
            switch (PlayType)
            {
                // Normal ignores the weights. Any clip may be picked, including the one just
                // played.
                case AnimationPlayType.Normal:
                    if (animations.Length > 1)
                        currentAnimationId = RandomHelper.RandomInt(0, animations.Length);
                    else
                        currentAnimationId = 0;
                    returnIndex = currentAnimationId;
                    break;
                case AnimationPlayType.Random:
                    // Random needs randomFactors, which only the full constructor or LoadFromXml
                    // fills. A sum above 100 gives no warning.
                    currentAnimationId = Soulcraft.Helpers.RandomHelper.GetProbabilityIndex(randomFactors);
                    returnIndex = currentAnimationId;
                    break;
                // Returns the current clip, then advances and wraps. With 3 clips the calls return
                // 0, 1, 2, 0, and so on. Afterwards GetIndex points at the next clip, not the one
                // returned.
                case AnimationPlayType.Sequential:
                case AnimationPlayType.SequentialAuto:
                    returnIndex = currentAnimationId;
                    currentAnimationId++;
                    if (currentAnimationId >= this.animations.Length)
                        currentAnimationId = 0;
                    break;
            }

            // A PlayType value outside these cases (it is cast from an int when loading) returns
            // the current clip without moving on.
            return animations[returnIndex];
        }
        /// <summary>
        /// Resets the animation group.
        /// </summary>
        public void Reset()
        {
            // Only clears the active flag. currentAnimationId is kept, so a sequential group
            // resumes where it stopped.
            isActive = false;
        }
        /// <summary>
        /// Gets current animation lookup id
        /// </summary>
        /// <returns></returns>
        public int GetIndex()
        {
            return currentAnimationId;
        }

        /// <summary>
        /// Returns in case of start and loop indices only the loop indices.
        /// </summary>
        /// <returns></returns>
        public AnimationData GetActiveAnimation()
        {
            // For Sequential groups this is the clip GetNext will return next. It returns null
            // before clips are loaded.
            if (this.animations != null && currentAnimationId > -1 && currentAnimationId < this.animations.Length)
            {
                return animations[currentAnimationId];
            }

            return null;
        }

        /// <summary>
        /// Sets the bone at which a animation detaches persistance.
        /// </summary>
        /// <param name="rootboneIndex"></param>
        public void SetRootBoneIndex(int rootboneIndex)
        {
            // Every clip gets the same root bone. The group must have clips.
            for (var i = 0; i < animations.Length; i++)
            {
                animations[i].RootBoneIndex = rootboneIndex;
            }
        }
        public override string ToString()
        {
            return Name + " " + currentAnimationId;
        }
        #region Xml Serialisation 
        public void SetIdentifier(int identifier)
        {//We can ignore this.
        }
        /// <summary>
        /// Groups take no identifier in the XML system, so -1 is returned and SetIdentifier does
        /// nothing.
        /// </summary>
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            var node = info.SaveToXml(parentNode, AnimationGroupProperty, this);
            switch (info.Mode)
            {
                // Only StaticMode writes attributes and clips. InstanceMode leaves an empty
                // element.
                case LoadSaveMode.StaticMode:
                    node.AddAttribute(AnimationGroupNameProperty, this.Name);
                    node.AddAttribute(OverridableProperty, this.Overridable.ToString());
                    // Enums are stored as ints. Reordering or renumbering AnimationBodyParts,
                    // AnimationGroupPriorities or AnimationPlayType changes what existing files
                    // mean.
                    node.AddAttribute(AnimationBodyPartsProperty, this.AnimationGroupBodyPart.ToInt().ToString());
                    node.AddAttribute(AnimationPriorityProperty, this.BasePriority.ToInt().ToString());
                    node.AddAttribute(AnimationPlayTypeProperty, this.PlayType.ToInt().ToString());
                    /// NOTE: We do not save the current hold animation here
                    foreach (var animation in this.animations)
                    {
                        /// Add data nodes.
                        var dataNode = node.AddChild(AnimationGroupDataProperty);
                        dataNode.AddAttribute(AnimationGroupDataStartFrameProperty, animation.StartFrame.ToString());
                        dataNode.AddAttribute(AnimationGroupDataEndFrameProperty, animation.EndFrame.ToString());
                        dataNode.AddAttribute(AnimationGroupDataLoopedProperty, animation.Looped.ToString());
                        // Invariant culture keeps '.' as the decimal separator on any device
                        // locale, matching the invariant parse in LoadFromXml.
                        dataNode.AddAttribute(AnimationGroupDataBlendTimeProperty, animation.BlendFactor.ToString(NumberFormatInfo.InvariantInfo));
                        dataNode.AddAttribute(RandomFactorProperty, animation.RandomFactor.ToString(NumberFormatInfo.InvariantInfo));
                        // Both lists are always written, even when empty. LoadFromXml only reads
                        // them when the start list's child exists.
                        info.ListToXml(dataNode, FrameStartIndicesProperty, animation.FrameStartIndices);
                        info.ListToXml(dataNode, FrameStopIndicesProperty, animation.FrameStopIndices);
                    }
                    break;
                case LoadSaveMode.InstanceMode:
                    break;
            }
            return node;
        }

        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            switch (info.Mode)
            {
                case LoadSaveMode.StaticMode:
                    this.Name = node.GetAttribute(AnimationGroupNameProperty);
                    this.Overridable = bool.Parse(node.GetAttribute(OverridableProperty));
                    this.AnimationGroupBodyPart = (AnimationBodyParts)int.Parse(node.GetAttribute(AnimationBodyPartsProperty));
                    this.BasePriority = (AnimationGroupPriorities)int.Parse(node.GetAttribute(AnimationPriorityProperty));
                    this.PlayType = (AnimationPlayType)int.Parse(node.GetAttribute(AnimationPlayTypeProperty));

                    // Every child of the group node is read as a clip, so the array size equals
                    // the child count.
                    animations = new AnimationData[node.Children.Length];
                    var index = 0;
                    foreach (var animationNode in node.Children)
                    {
                        var animationNodeRandomFactor = animationNode.GetAttribute(RandomFactorProperty, false);
                        var animationNodeRandomFactorParsed = 100.0f;
                        if (!animationNodeRandomFactor.Equals(""))  { animationNodeRandomFactorParsed = float.Parse(animationNodeRandomFactor, NumberFormatInfo.InvariantInfo); }
                        // A missing or empty RandomFactor gives 100, the same as the constructor
                        // default. The trimming lists are replaced only when a FrameStartIndices
                        // child exists, and the stop list is read under that same check.
                        var animation = new AnimationData(int.Parse(animationNode.GetAttribute(AnimationGroupDataStartFrameProperty)),
                                                          int.Parse(animationNode.GetAttribute(AnimationGroupDataEndFrameProperty)),
                                                          bool.Parse(animationNode.GetAttribute(AnimationGroupDataLoopedProperty)),
                                                          float.Parse(animationNode.GetAttribute(AnimationGroupDataBlendTimeProperty), NumberFormatInfo.InvariantInfo),
                                                          this.AnimationGroupBodyPart,
                                                          animationNodeRandomFactorParsed
                                                          );
                        /// Framerecord Chopper
                        if (animationNode.GetChild(FrameStartIndicesProperty, false) != null)
                        {
                            /// First frame of the range. If list is empty no animation triming for that model. If you want not to trim set the value to 0
                            animation.FrameStartIndices = info.ListFromXml<IntWrapper>(animationNode, FrameStartIndicesProperty);
                            /// Last frame of the range. If list is empty no animation triming for that model. If you want not to trim set the value to animation length
                            animation.FrameStopIndices = info.ListFromXml<IntWrapper>(animationNode, FrameStopIndicesProperty); 
                        }
                        this.animations[index++] = animation;
                     }
                    // Same weight setup as the full constructor. Keep the two in step, because
                    // GetNext reads randomFactors the same way after either path.
                    this.randomFactors = new float[this.animations.Length];
                    var sum = 0.0f;
                    for (var i = 0; i < this.animations.Length; i++)
                    {
                        // Clip names are set only now, after Name was read from the group
                        // attributes.
                        this.animations[i].Name = this.Name;
                        this.randomFactors[i] = this.animations[i].RandomFactor;
                        sum += this.randomFactors[i];
                    }
                    /// Set all random factors to an equal value. 
                    if (sum == 0) //No random factors defined
                    {
                        /// we need the cast because int results in invalid value. if only one animation, that'll be played 100% of the time.
                        var equalValue = 100f / randomFactors.Length;
                        for (var i = 0; i < this.randomFactors.Length; i++)
                        {
                            this.randomFactors[i] = equalValue;
                        }
                        sum = 100;
                    }
                    else if (sum < 100 && PlayType == AnimationPlayType.Random)
                    {
                        Log.Warning("Max probability below 100% from animation group " + this.Name, false);
                    }
                    break;
                case LoadSaveMode.InstanceMode:
                    break;
            }
        }
        #endregion
    }
}
