/*
 * Samples stored keyframes for up to three body-part slots and mixes them into one skeleton pose.
 * The constructor prepares pose buffers from the first stored frame and starts a looping animation
 * over all frames in slot 0. PlayAnimation and BlendAnimation replace a slot's ActiveAnimationData
 * and keep still-running animations as blend targets. Update must then run once per tick: it
 * advances each slot through UpdateAnimation, cross-fades blend targets into CurrentBoneData,
 * aligns slot 1 to slot 2 at a root bone and rebuilds CurrentBoneMatrices. Frame indices count in
 * half steps, so stored frame k sits at frame index 2k, and BodyPartBoneIndices, which can be
 * replaced from outside, decides which bones each slot writes.
 */
namespace Delta.Rendering.Models.Animations
{
    using Delta.ContentSystem.Graphics;
    using Delta.Utilities.Xml.Wrapper;

    using Utilities.Helpers;
    using Utilities.Datatypes;

    using BralaVan;

    /// <summary>All data used for animation mix or blend. Contains performance improved processes.</summary>
    public class Animation
    {
        #region delegates

        /// <summary>The frame trigger event handler.</summary>
        public delegate void FrameTriggerEventHandler(string animationName , bool isStarting);

        #endregion

        /// <summary>The number of body parts.</summary>
        public int NumberOfBodyParts;

        /// <summary>The body part bone indices.</summary>
        public int[][] BodyPartBoneIndices;

        /// <summary>The active animations of each body part.</summary>
        ActiveAnimationData[] activeAnimations; //[3]

        /// <summary>The frame trigger event.</summary>
        public FrameTriggerEventHandler FrameTriggerEvent;

        /// <summary>The current blended animation bone datas.</summary>
        AnimationBoneData[][] currentBlendedAnimationBoneDatas;

        /// <summary>The frame data.</summary>
        AnimationBoneData[][] frameData;

        #region Properties

        /// <summary>Gets the current bone data.</summary>
        public AnimationBoneData[] CurrentBoneData { get; private set; }

        /// <summary>Gets the current bone matrices.</summary>
        public Matrix[] CurrentBoneMatrices { get; private set; }

        /// <summary>Gets a value indicating whether this instance is blending.</summary>
        public bool IsBlending
        {
            get
            {
                // True as soon as any slot has an unfinished animation that still fades from at
                // least one earlier animation; slots whose animation is null or finished are
                // ignored.
                for (int i = 0; i < this.NumberOfBodyParts; i++)
                {
                    if (this.activeAnimations[i].animation != null && !this.activeAnimations[i].animation.Finished &&
                        this.activeAnimations[i].NumberOfBlendTargets > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region init
        /// <summary>Initializes a new instance of the <see cref="Animation" /> class.</summary>
        /// <param name="setContentAnimationData">The set content animation data.</param>
        public Animation(Delta.ContentSystem.Graphics.AnimationData setContentAnimationData)
        {
            this.frameData = setContentAnimationData.FrameData;
            // The array is jagged, so GetLength(0) is the number of stored frames; an empty set
            // only logs, the rest of the class then works with zero bones, and Update returns
            // null.
            if (this.frameData.GetLength(0) == 0)
            {
                Log.Info("There are no keyframes for animation.");
            }

            // The slot count is fixed at three whatever the mesh defines, and BlendAnimation and
            // Update address slots 0, 1 and 2 directly.
            this.NumberOfBodyParts = 3;
            this.activeAnimations = new ActiveAnimationData[this.NumberOfBodyParts];
            for (int i = 0; i < this.NumberOfBodyParts; i++)
            {
                this.activeAnimations[i] = new ActiveAnimationData();
            }

            // The bone count comes from the first stored frame; every later pose buffer and matrix
            // loop uses this length.
            this.CurrentBoneMatrices = new Matrix[this.frameData.Length > 0 ? this.frameData[0].Length : 0];
            // Clone gives a separate array, so replacing its entries while animating leaves
            // frameData[0] unchanged.
            this.CurrentBoneData = this.frameData.Length > 0
                ? (AnimationBoneData[]) this.frameData[0].Clone() : new AnimationBoneData[0];

            this.BodyPartBoneIndices = new int[this.NumberOfBodyParts][];
            // Only slot 0 gets a list here, the identity mapping 0..n-1; slots 1 and 2 stay null
            // until a caller assigns the whole BodyPartBoneIndices array.
            this.BodyPartBoneIndices[0] = new int[this.CurrentBoneData.Length];
            for (int i = 0; i < this.CurrentBoneData.Length; i++)
            {
                this.BodyPartBoneIndices[0][i] = i;
            }

            // Fills the matrices once, so a draw before the first Update shows the first stored
            // frame.
            for (int i = 0; i < this.CurrentBoneMatrices.Length; i++)
            {
                this.CurrentBoneData[i].AsMatrix(ref this.CurrentBoneMatrices[i]);
            }
                
            //use the idle animation over every stored frame, two frame indices each
            this.activeAnimations[0].animation = new AnimationData(
                startFrame: 0, endFrame: this.frameData.Length * 2, looped: true);
            this.activeAnimations[0].blendingAnimation = null;
            this.activeAnimations[0].blendingTime = 0;
            // TotalTime is FramesCount divided by DefaultFrameRate, e.g. FramesCount 40 at
            // DefaultFrameRate 20 gives 2.
            this.activeAnimations[0].TotalTime = this.activeAnimations[0].animation.FramesCount /
                                                 this.activeAnimations[0].animation.DefaultFrameRate;
            this.activeAnimations[0].RemainingTime = this.activeAnimations[0].TotalTime;
            this.activeAnimations[0].ElapsedTime = 0;
        }
        #endregion

        #region play/blend
        /// <summary>Plays the animation.</summary>
        /// <param name="animtionInfo">The animation info.</param>
        public void PlayAnimation(AnimationData animtionInfo)
        {
            // Passing null as the current animation only skips the body-part mismatch warning;
            // running animations are still collected as blend targets exactly as in
            // BlendAnimation.
            this.BlendAnimation(null, animtionInfo);
        }

        /// <summary>
        /// Resets all animations in all animation layers !
        /// </summary>
        public void ResetAllAnimations()
        {
            // Only the main animation references are cleared; blend targets and timers stay, but
            // Update and IsBlending skip a slot whose animation is null.
            activeAnimations[0].animation = null;
            activeAnimations[1].animation = null;
            activeAnimations[2].animation = null;
        }

        /// <summary>Blends the animation.</summary>
        /// <param name="blendingAnimationData">The blending animation info.</param>
        public void BlendAnimation(AnimationData blendingAnimationData)
        {
            // Uses the animation currently in the target's own slot as the first argument, which
            // only feeds the mismatch warning.
            this.BlendAnimation(this.activeAnimations[blendingAnimationData.AnimationBodyPartAsInt].animation,
                blendingAnimationData);
        }

        /// <summary>Blends the animation.</summary>
        /// <param name="animationData">[nullable] The animation.</param>
        /// <param name="blendingAnimationData">The blending animation info.</param>
        public void BlendAnimation(AnimationData animationData, AnimationData blendingAnimationData)
        {
            // animationData is used for nothing but this warning; the blend goes ahead even when
            // the parts differ.
            if (animationData != null && blendingAnimationData != null
                && animationData.AnimationBodyPart != blendingAnimationData.AnimationBodyPart)
            {
                Log.Warning("You are trying to blend animations that are not in the same body part !");
            }
            // A fresh slot record replaces the old one at the end, so the old slot's blend targets
            // and timers are dropped; its array holds at most three targets, one per possible
            // source below.
            var activeAni = new ActiveAnimationData();
            activeAni.NumberOfBlendTargets = 0;
            activeAni.blendingAnimation = new AnimationData[3];

            // Slot 0's animation becomes a blend target when it is running and has a different
            // Name, so replaying the same name restarts without a cross-fade from slot 0.
            if (this.activeAnimations[0].animation != null && this.activeAnimations[0].animation.Name != blendingAnimationData.Name
                && !this.activeAnimations[0].animation.Finished)
            {
                activeAni.blendingAnimation[activeAni.NumberOfBlendTargets++] = this.activeAnimations[0].animation;
            }

            // A whole-body animation fades from both part slots, 2 before 1; a part animation
            // fades only from the previous animation of its own part slot.
            if(blendingAnimationData.AnimationBodyPart == AnimationBodyParts.All)
            {
                if (this.activeAnimations[2].animation != null && !this.activeAnimations[2].animation.Finished)
                {
                    activeAni.blendingAnimation[activeAni.NumberOfBlendTargets++] = this.activeAnimations[2].animation;
                }

                if (this.activeAnimations[1].animation != null && !this.activeAnimations[1].animation.Finished)
                {
                    activeAni.blendingAnimation[activeAni.NumberOfBlendTargets++] = this.activeAnimations[1].animation;
                }
            }
            else if(blendingAnimationData.AnimationBodyPart == AnimationBodyParts.LowerBody)
            {
                if (this.activeAnimations[2].animation != null && !this.activeAnimations[2].animation.Finished)
                {
                    activeAni.blendingAnimation[activeAni.NumberOfBlendTargets++] = this.activeAnimations[2].animation;
                }
            }
            else if(blendingAnimationData.AnimationBodyPart == AnimationBodyParts.UpperBody)
            {
                if (this.activeAnimations[1].animation != null && !this.activeAnimations[1].animation.Finished)
                {
                    activeAni.blendingAnimation[activeAni.NumberOfBlendTargets++] = this.activeAnimations[1].animation;
                }
            }

            // Starting a whole-body animation drops the part animations so they no longer write
            // over its bones.
            if (blendingAnimationData.AnimationBodyPart == AnimationBodyParts.All)
            {
                this.activeAnimations[1].animation = null;
                this.activeAnimations[2].animation = null;
            }

            activeAni.animation = blendingAnimationData;
            if (activeAni.animation != null)
            {
                // Playback restarts at frame index 0, with the next sample one stored frame ahead
                // (index 2), and FrameRate goes back to DefaultFrameRate, so a speed factor set
                // earlier is lost.
                activeAni.animation.FrameIndex = 0;
                activeAni.animation.NextFrameIndex = 2;
                activeAni.animation.FrameTimer = 0;
                activeAni.animation.FrameRate = activeAni.animation.DefaultFrameRate;
                activeAni.animation.Finished = false;
                activeAni.TotalTime = activeAni.animation.FramesCount /
                                      activeAni.animation.DefaultFrameRate;
            }
            // Elapsed and blend counters start at zero for every new slot record.
            activeAni.RemainingTime = activeAni.TotalTime;
            activeAni.ElapsedTime = 0;
            activeAni.blendingTime = 0;

            //read and write animation for the right body part
            this.activeAnimations[blendingAnimationData.AnimationBodyPartAsInt] = activeAni;
        }

        #endregion

        #region update

        /// <summary>Updates this instance.</summary>
        /// <returns>updated animation data</returns>
        public AnimationData Update()
        {
            // Holds the finished animation to report; if several slots finish in the same tick,
            // the highest slot index wins because later slots overwrite it.
            AnimationData returnValue = null;

            if (this.currentBlendedAnimationBoneDatas == null)
            {
                // The per-slot caches hold each slot's last pose in the order of that slot's bone
                // list, not by global bone index.
                this.currentBlendedAnimationBoneDatas = new AnimationBoneData[this.NumberOfBodyParts][];
            }

            for (int i = 0; i < this.currentBlendedAnimationBoneDatas.Length; i++)
            {
                // A slot gets its cache only once its bone list exists, so caches appear after
                // BodyPartBoneIndices is assigned; once allocated they are not resized if the
                // lists change.
                if (this.currentBlendedAnimationBoneDatas[i] == null && this.BodyPartBoneIndices.Length > i && this.BodyPartBoneIndices[i] != null)
                {
                    this.currentBlendedAnimationBoneDatas[i] = new AnimationBoneData[this.BodyPartBoneIndices[i].Length];
                }
            }

            // Without frame data nothing is sampled and null is returned.
            if (this.frameData.GetLength(0) == 0)
            {
                return null;
            }

            for (int b = 0; b < this.NumberOfBodyParts; b++)
            {
                // Finished or empty slots are skipped; a slot is cleared below on the tick its
                // animation finishes.
                if (this.activeAnimations[b].animation != null && !this.activeAnimations[b].animation.Finished)
                {
                    // The main animation advances first, so its BoneData already holds this tick's
                    // sample when the blends read it.
                    UpdateAnimation(ref this.activeAnimations[b].animation, b);

                    //Blending
                    if (this.activeAnimations[b].NumberOfBlendTargets > 0)
                    {
                        for (var i = 0; i < this.activeAnimations[b].NumberOfBlendTargets; i++)
                        {
                            var blendingAnimationData = this.activeAnimations[b].blendingAnimation[i];

                            if (blendingAnimationData != null)
                            {
                                // Blend targets keep playing while they fade out, each advanced
                                // like a main animation.
                                this.UpdateAnimation(ref this.activeAnimations[b].blendingAnimation[i], b);

                                // blendingTime is shared by all targets of the slot and grows by
                                // Time.Delta once per target, so with two targets it runs twice as
                                // fast as real time.
                                this.activeAnimations[b].blendingTime += Time.Delta;

                                if (this.activeAnimations[b].blendingTime < blendingAnimationData.BlendFactor)
                                {
                                    // amount is the weight Lerp gets between the old target pose
                                    // and the new pose: for BlendFactor 0.5 and blendingTime 0.1
                                    // it is 0.2, so BlendFactor acts as a duration in Time.Delta
                                    // units.
                                    float amount =
                                        this.activeAnimations[b].blendingTime / blendingAnimationData.BlendFactor;
                                    for (int ii = 0;
                                        ii < this.BodyPartBoneIndices[this.activeAnimations[b].animation.AnimationBodyPartAsInt].Length;
                                        ii++)
                                    {
                                        // Bones come from the list of the main animation's body
                                        // part, so only that part's bones are mixed.
                                        int pos = this.BodyPartBoneIndices[this.activeAnimations[b].animation.AnimationBodyPartAsInt][ii];

                                        //the blending must be done here directly not in the CurrentBoneData cache
                                        AnimationBoneData.Lerp(
                                            ref blendingAnimationData.BoneData[pos],
                                            ref this.activeAnimations[b].animation.BoneData[pos], amount, 
                                            ref this.CurrentBoneData[pos]);

                                        // Stored by list position ii; the root alignment below
                                        // reads this cache.
                                        this.currentBlendedAnimationBoneDatas[b][ii] = this.CurrentBoneData[pos];
                                    }
                                }
                                else
                                {
                                    // Once blendingTime reaches the target's BlendFactor the
                                    // target is marked finished; on a tick where every target ends
                                    // this way, no bone of the slot is written.
                                    blendingAnimationData.Finished = true;
                                }
                            }
                        }
                        // Targets are not removed from the array, only the count is reduced, and
                        // at zero the slot switches to the plain copy below on the next tick.
                        var numberOfBlendsFinished = 0;

                        for (var ii = 0; ii < this.activeAnimations[b].NumberOfBlendTargets; ii++)
                        {
                            if (this.activeAnimations[b].blendingAnimation[ii].Finished)
                            {
                                numberOfBlendsFinished++;
                            }
                        }

                        this.activeAnimations[b].NumberOfBlendTargets -= numberOfBlendsFinished;
                    }
                    else
                    {
                        // Normal Animating
                        for (int i = 0;
                            i < this.BodyPartBoneIndices[this.activeAnimations[b].animation.AnimationBodyPartAsInt].Length;
                            i++)
                        {
                            // Plain playback copies the sampled pose of the part's bones into the
                            // shared pose and the slot cache.
                            int pos = this.BodyPartBoneIndices[this.activeAnimations[b].animation.AnimationBodyPartAsInt][i];

                            if (this.activeAnimations[b].animation != null
                                && this.activeAnimations[b].animation.BoneData != null)
                            {
                                this.CurrentBoneData[pos] = this.activeAnimations[b].animation.BoneData[pos];
                                this.currentBlendedAnimationBoneDatas[b][i] = this.CurrentBoneData[pos];
                            }
                        }
                    }

                    // A finished main animation is reported to the caller and its slot emptied.
                    if (this.activeAnimations[b].animation.Finished)
                    {
                        returnValue = this.activeAnimations[b].animation;
                        this.activeAnimations[b].animation = null;
                    }
                }
            }

            // Runs only when slot 2 still holds an animation with sampled bones: slot 1's pose is
            // shifted so its root lines up with slot 2's at RootBoneIndex, taken from slot 2's
            // animation.
            if (this.activeAnimations[2].animation != null && this.activeAnimations[2].animation.BoneData != null)
            {
                AnimationData data = this.activeAnimations[2].animation;
                int rootIndex = data.RootBoneIndex;
                
                if (this.activeAnimations[1].animation != null && this.activeAnimations[1].animation.BoneData != null 
                    && activeAnimations[2].animation != null && activeAnimations[2].animation.BoneData != null)
                {
                    // Slot 1 takes over slot 2's Finished flag, so the slot-1 animation stops with
                    // slot 2; a slot marked finished here is skipped by later updates.
                    this.activeAnimations[1].animation.Finished = activeAnimations[2].animation.Finished;
                }

                if (this.activeAnimations[1].animation != null && this.activeAnimations[1].animation.BoneData != null && !activeAnimations[1].animation.Finished)
                {
                    AnimationBoneData[] upperBodyBoneDatas = currentBlendedAnimationBoneDatas[1];
                    AnimationBoneData[] lowerBodyBoneDatas = currentBlendedAnimationBoneDatas[2];

                    // Before a slot's cache exists, its animation's BoneData is used instead,
                    // which is indexed by global bone index rather than list position.
                    if (upperBodyBoneDatas == null)
                    {
                        upperBodyBoneDatas = activeAnimations[1].animation.BoneData;
                    }
                    if (lowerBodyBoneDatas == null)
                    {
                        lowerBodyBoneDatas = activeAnimations[2].animation.BoneData;
                    }

                    // Offsets are root differences between the two slots: for root scales 1.1 and
                    // 1.0, scaleOffset is 0.1 and every other slot-1 bone loses 0.1 of scale;
                    // translation ignores X, and of the rotation only W is applied below.
                    Vector translationOffset = upperBodyBoneDatas[rootIndex].Translation - lowerBodyBoneDatas[rootIndex].Translation;
                    translationOffset.X = 0; // We need to lock one axis when usig this mode 
                    Quaternion rotationOffset = upperBodyBoneDatas[rootIndex].Rotation - lowerBodyBoneDatas[rootIndex].Rotation;
                    float scaleOffset = upperBodyBoneDatas[rootIndex].Scale - lowerBodyBoneDatas[rootIndex].Scale;

                    // must adjust all scales !
                    for (int i = 0; i < BodyPartBoneIndices[1].Length; i++)
                    {
                        int boneIndex = BodyPartBoneIndices[1][i];
                        // Compares the list position i, not the bone index, with rootIndex; the
                        // bone at that position keeps its values.
                        if(i != rootIndex)
                        {
                            CurrentBoneData[boneIndex].Scale -= scaleOffset;
                            CurrentBoneData[boneIndex].Rotation.W -= rotationOffset.W;
                            CurrentBoneData[boneIndex].Translation -= translationOffset;
                        }
                    }
                }
            }

            // Every bone's matrix is rebuilt from CurrentBoneData, including bones no slot wrote
            // this tick, which keep their earlier values.
            for (int i = 0; i < this.CurrentBoneMatrices.Length; i++)
            {
                this.CurrentBoneData[i].AsMatrix(ref this.CurrentBoneMatrices[i]);
            }

            return returnValue;
        }

        /// <summary>The update animation.</summary>
        /// <param name="animationData">The animation data.</param>
        /// <param name="bodyIndex">The body index.</param>
        void UpdateAnimation(ref AnimationData animationData, int bodyIndex)
        {
            // FrameTimer advances in seconds scaled by the speed factor: with FrameRate at twice
            // DefaultFrameRate it gains twice Time.Delta.
            animationData.FrameTimer += Time.Delta * (animationData.FrameRate / animationData.DefaultFrameRate);
            
            //update this too, just a counter every tick
            this.activeAnimations[bodyIndex].ElapsedTime += Time.Delta * animationData.DefaultFrameRate;    
            // ElapsedTime grows by Time.Delta times DefaultFrameRate whatever the speed factor,
            // and RemainingTime is derived from it.
            this.activeAnimations[bodyIndex].RemainingTime = this.activeAnimations[bodyIndex].TotalTime - this.activeAnimations[bodyIndex].ElapsedTime;

            // Seconds per frame index; a stored frame spans two indices, so it lasts twice this.
            float frametime = 1 / animationData.DefaultFrameRate;

            //frames interpolation
            if (animationData.FrameTimer >= frametime * 2)
            {
                //for finding an array index ! (for the case if frametimer is bigger than frametime * 2)
                int jumpIndex = (int) (animationData.FrameTimer / frametime);

                // Example at DefaultFrameRate 30: FrameTimer 0.07 gives jumpIndex 2 (0.07 / 0.0333
                // is 2.1), leaves about 0.0033 in the timer and moves one stored frame ahead; long
                // ticks skip several frames at once.
                animationData.FrameTimer -= frametime * jumpIndex;
                animationData.FrameIndex += jumpIndex;
                animationData.NextFrameIndex = animationData.FrameIndex + 2;

                // A looping animation wraps only the next index here, so near the end it
                // interpolates from the last frame towards the first: FramesCount 20 and
                // FrameIndex 18 give NextFrameIndex 0.
                if (animationData.Looped && animationData.NextFrameIndex >= animationData.FramesCount)
                {
                    animationData.NextFrameIndex %= animationData.FramesCount;
                }
            }

            //just one more case
            if (animationData.FrameIndex >= animationData.FramesCount)
            {
                // An overshooting FrameIndex either wraps and restarts the elapsed counter for the
                // new loop, or, for a non-looped animation, pins the counters to TotalTime, sets
                // Finished and returns without sampling, so the last sampled pose remains.
                if (animationData.Looped)
                {
                    animationData.FrameIndex %= animationData.FramesCount;
                    animationData.NextFrameIndex = animationData.FrameIndex + 2;

                    //restart the elapsed time counter for the new loop
                    this.activeAnimations[bodyIndex].ElapsedTime = Time.Delta * animationData.DefaultFrameRate;
                    this.activeAnimations[bodyIndex].RemainingTime = this.activeAnimations[bodyIndex].TotalTime - this.activeAnimations[bodyIndex].ElapsedTime;                    
                }
                else
                {
                    this.activeAnimations[bodyIndex].ElapsedTime = this.activeAnimations[bodyIndex].TotalTime;
                    this.activeAnimations[bodyIndex].RemainingTime = this.activeAnimations[bodyIndex].TotalTime - this.activeAnimations[bodyIndex].ElapsedTime;
                    animationData.Finished = true;
                    return;
                }
            }
            
            //and the final interpolation between two calculated frames
            int frameIndex1 = animationData.FrameIndex + animationData.StartFrame;
            // Frame indices are offset by StartFrame, halved to a stored frame and clamped to the
            // last one: StartFrame 10, FrameIndex 4 and NextFrameIndex 6 read stored frames 7 and
            // 8.
            if (frameIndex1 / 2 >= this.frameData.Length)
            {
                frameIndex1 = (this.frameData.Length - 1) * 2;
            }
            int frameIndex2 = animationData.NextFrameIndex + animationData.StartFrame;
            // The second frame may not pass EndFrame, so sampling never reads beyond the
            // animation's range.
            if (frameIndex2 > animationData.EndFrame)
            {
                frameIndex2 = animationData.EndFrame;
            }
            if (frameIndex2 / 2 >= this.frameData.Length)
            {
                frameIndex2 = (this.frameData.Length - 1) * 2;
            }
            // Position between the two samples: FrameTimer 0.05 with frametime 0.0333 gives amount
            // 0.75.
            var amount = animationData.FrameTimer / (frametime * 2);

            if (animationData.BoneData == null)
            {
                // BoneData is created on the first sample with the stored frame's bone count and
                // then reused; only the bones of the animation's body part are written into it.
                animationData.BoneData = new AnimationBoneData[frameData[frameIndex1 / 2].Length];
            }

            for (int i = 0; i < this.BodyPartBoneIndices[animationData.AnimationBodyPartAsInt].Length; i++)
            {
                AnimationBoneData.Lerp(
                    ref this.frameData[(frameIndex1 / 2)][this.BodyPartBoneIndices[animationData.AnimationBodyPartAsInt][i]],
                    ref this.frameData[(frameIndex2 / 2)][this.BodyPartBoneIndices[animationData.AnimationBodyPartAsInt][i]],
                    amount, ref animationData.BoneData[this.BodyPartBoneIndices[animationData.AnimationBodyPartAsInt][i]]);
            }

            #region frame triggers

            // ReSharper disable once InvertIf
            if (this.FrameTriggerEvent != null && animationData.FrameStartIndices.Count > 0)
            {
                // Trigger state is recomputed on every update from frameIndex1, in the same
                // half-step units including StartFrame, so the event fires every tick rather than
                // once: true while some start index is reached and no stop index is, false once
                // any stop index is reached. Animations without start indices never fire, even
                // with stop indices.
                bool startThisAnimationNow = false;
                bool stopThisAnimationNow = false;

                foreach (IntWrapper startIndex in animationData.FrameStartIndices)
                {
                    if (startIndex.Value <= frameIndex1)
                    {
                        startThisAnimationNow = true;
                    }
                }
                foreach (IntWrapper stopIndex in animationData.FrameStopIndices)
                {
                    if (stopIndex.Value <= frameIndex1)
                    {
                        stopThisAnimationNow = true;
                    }
                }

                if (startThisAnimationNow && !stopThisAnimationNow)
                {
                    //start animation
                    this.FrameTriggerEvent(animationData.Name, true);
                }
                else
                {
                    if (stopThisAnimationNow)
                    {
                        //stop animation
                        this.FrameTriggerEvent(animationData.Name, false);
                    }
                }
            }

            #endregion
        }

        #endregion

        /// <summary>Sets the speed factor.</summary>
        /// <param name="factor">The factor.</param>
        /// <param name="bodyIndex">The body index.</param>
        public void SetAnimationSpeed(float factor, int bodyIndex)
        {
            // Sets FrameRate to DefaultFrameRate times factor for the slot's main animation and
            // each of its blend targets, using the main animation's DefaultFrameRate for all;
            // factor 0.5 halves how fast FrameTimer runs. The setting lasts until BlendAnimation
            // resets FrameRate, and bodyIndex must be 0, 1 or 2.
            if (this.activeAnimations[bodyIndex].animation != null)
            {
                this.activeAnimations[bodyIndex].animation.FrameRate =
                    this.activeAnimations[bodyIndex].animation.DefaultFrameRate * factor;
                if (this.activeAnimations[bodyIndex].NumberOfBlendTargets > 0)
                {
                    for (var i = 0; i < this.activeAnimations[bodyIndex].NumberOfBlendTargets; i++)
                    {
                        if (this.activeAnimations[bodyIndex].blendingAnimation[i] != null)
                        {
                            this.activeAnimations[bodyIndex].blendingAnimation[i].FrameRate =
                                this.activeAnimations[bodyIndex].animation.DefaultFrameRate * factor;
                        }
                    }
                }
            }
        }
    }
}
