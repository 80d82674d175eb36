/*
 * Combines a cached mesh with optional skeletal animation driven by named animation groups.
 * LoadAnimations must run first: it reads one meta-info file into AnimationGroups, builds the
 * Animation from the referenced animation mesh, and derives per-body-part bone index lists that it
 * shares with that Animation. PlayAnimation and BlendAnimation take the next AnimationData of a
 * named group, check group priorities per body part, record the group in ActiveAnimationGroup and
 * hand the data to Animation. Tick advances the pose each frame, and the Draw methods pass
 * Animation's current bone matrices to the mesh, or null for a static model.
 */
namespace Delta.Rendering.Models
{
    using System;
    using System.Collections.Generic;
    using Android.Runtime;
    using Delta.Rendering.Models.Animations;

    using BralaVan;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Datatypes.Graphics;
    using Delta.Rendering.Cameras;
    using Delta.Utilities.Helpers;

    /// <summary>Container class for meshes.</summary>
    [Preserve(AllMembers = true)]
    public class Model
    {
        /// <summary>The blend color to set when drawing the model.</summary>
        public PreciseColor BlendColor;

        /// <summary>The emissive color to set when drawing the model.</summary>
        public PreciseColor EmissiveColor;

        /// <summary>The animation.</summary>
        private AnimationGroup[] activeAnimationGroup;

        /// <summary>The animations.</summary>
        public AnimationGroupSet AnimationGroups;

        /// <summary>The body part bone indices.</summary>
        public int[][] BodyPartBoneIndices;

        /// <summary>Called when an animation group gets activated.</summary>
        public AnimationChangedDelegate AnimationChanged;

        /// <summary>Initializes a new instance of the <see cref="Model" /> class.</summary>
        /// <param name="meshName">Name of the mesh.</param>
        public Model(string meshName)
        {
            this.AnimationChanged = null;
            this.MeshName = meshName;
            this.DividedAnimation = false;

            // The mesh comes from the shared cache by name, and Dispose releases it there again.
            this.Mesh = Mesh.Cache.Get(meshName);

            this.BlendColor = PreciseColor.Unused;
            this.EmissiveColor = new PreciseColor(1f, 1f, 1f, 0f);

            // The shadow pass gets the mesh material, with its draw layer set to NormalWithDepth,
            // only for meshes with bones and a non-additive blend mode when advanced shader
            // features are on.
            if (Settings.UseAdvancedShaderFeatures && this.Mesh.Geometry.Data.Bones.Length > 0
                && this.Mesh.Material.BlendMode != BlendMode.Additive)
            {
                //only enable the prepass for mesh objects with bones
                var prePassMaterial = this.Mesh.Material;
                prePassMaterial.DrawLayer = Enums.RenderLayer.NormalWithDepth;
                
                this.Mesh.AddAdditionalDrawMaterialForPass(prePassMaterial, Enums.RenderPasses.ShadowPass);
            }
        }

        /// <summary>Gets the animation.</summary>
        public Animation Animation { get; private set; }

        /// <summary>Gets a value indicating whether this instance is animated.</summary>
        public bool IsAnimated
        {
            get { return this.Animation != null; }
        }

        /// <summary>Gets the mesh.</summary>
        public Mesh Mesh { get; private set; }

        /// <summary>Gets the active animation group of each body part.</summary>
        public AnimationGroup[] ActiveAnimationGroup
        {
            get { return this.activeAnimationGroup; }
            protected set { this.activeAnimationGroup = value; }
        }

        /// <summary>Gets the name of the mesh.</summary>
        public string MeshName { get; private set; }

        /// <summary>Gets a value indicating whether the animation is divided into body parts.</summary>
        public bool DividedAnimation { get; private set; }

        /// <summary>Gets the name of the current animation.</summary>
        public string CurrentAnimationName
        {
            get
            {
                if (this.ActiveAnimationGroup != null)
                {
                    // Reports the group in slot 0 only; groups in the other body-part slots are
                    // not reflected.
                    return this.ActiveAnimationGroup[0].Name;
                }
                // Empty until LoadAnimations has created the slots.
                return "";
            }
        }

        /// <summary>Loads the animations.</summary>
        /// <param name="animationMetaInfoNames">The animation meta info names.</param>
        public void LoadAnimations(string[] animationMetaInfoNames)
        {
            // Each call starts a fresh group set; without meta-info names there is one body part
            // and no Animation, so the model stays static.
            this.AnimationGroups = new AnimationGroupSet();
            var numberOfBodyParts = 1;
            string[][] bodyPartBones = null;

            if (animationMetaInfoNames != null && animationMetaInfoNames.Length > 0)
            {
                // Only the first meta-info name is read; further names are ignored.
                var metaInfoFile = animationMetaInfoNames[0];
                var animationMetaInfo = new MeshAnimationMetaInfo();
                animationMetaInfo.Load(metaInfoFile);
                // The meta info decides the number of body parts and the bone names of each part
                // after the first.
                numberOfBodyParts = animationMetaInfo.NumberOfBodyParts;
                bodyPartBones = animationMetaInfo.BodyPartSeparationBones;

                var animMesh = MeshAnimation.Cache.Get(animationMetaInfo.AnimationMeshName);

                foreach (var animationGroup in animationMetaInfo.AnimationNamesAndRanges)
                {
                    // Duplicate groups are skipped with a warning, so the first definition wins.
                    if (this.AnimationGroups.Contains(animationGroup))
                    {
                        Log.Warning("Tried to add an animation group twice ! (" + animationGroup.Name + ")");
                        continue;
                    }
                    this.AnimationGroups.Add(animationGroup);
                }

                // Created after the groups and before the bone lookups, so GetBoneId below already
                // sees IsAnimated as true.
                this.Animation = new Animation(animMesh.AnimationData);
            }

            if (numberOfBodyParts > 1)
            {
                this.DividedAnimation = true;
            }

            // One active-group slot per body part, each starting with an empty group.
            this.ActiveAnimationGroup = new AnimationGroup[numberOfBodyParts];
            for (var i = 0; i < numberOfBodyParts; i++)
            {
                this.ActiveAnimationGroup[i] = new AnimationGroup();
            }

            var bodyBoneCount = this.Mesh.Geometry.Data.Bones.Length;

            this.BodyPartBoneIndices = new int[numberOfBodyParts][];
            // Part 0 covers every mesh bone in order 0..n-1.
            this.BodyPartBoneIndices[0] = new int[bodyBoneCount];
            for (var i = 0; i < bodyBoneCount; i++)
            {
                this.BodyPartBoneIndices[0][i] = i;
            }

            if (this.DividedAnimation)
            {
                for (var i = 1; i < numberOfBodyParts; i++)
                {
                    var boneIds = new List<int>();

                    // Part i takes its bone names from entry i - 1, since part 0 has no list: with
                    // three parts, entries 0 and 1 define parts 1 and 2.
                    foreach (var boneName in bodyPartBones[i - 1])
                    {
                        boneIds.Add(this.GetBoneId(boneName, true));
                    }

                    this.BodyPartBoneIndices[i] = new int[boneIds.Count];
                    for (var ii = 0; ii < boneIds.Count; ii++)
                    {
                        // A name maps to its position in the geometry bone list, then through
                        // BoneIdToIndexMapping to the index used in the pose arrays.
                        this.BodyPartBoneIndices[i][ii] =
                            this.Mesh.BoneIdToIndexMapping[boneIds[ii]];
                    }

                    // Every group gets root bone index 0 for part i.
                    this.AnimationGroups.SetRootBoneIndexForAllGroups(i, 0);
                }
            }

            if (this.Animation != null)
            {
                // Replaces Animation's own lists, which covered only part 0; Animation always has
                // three slots, so a model with fewer parts leaves the extra slots without bone
                // lists.
                this.Animation.BodyPartBoneIndices = this.BodyPartBoneIndices;
            }
        }

        /// <summary>Ticks the animation.</summary>
        /// <returns>the animation</returns>
        public AnimationData Tick()
        {
            if (this.Animation != null)
            {
                // Returns the animation that finished during this update, or null.
                return this.Animation.Update();
            }
            return null;
        }

        /// <summary>Draws this instance.</summary>
        public void Draw()
        {
            // Static models pass null bone matrices.
            this.Mesh.Draw(this.IsAnimated ? this.Animation.CurrentBoneMatrices : null);
        }

        /// <summary>Draws the specified world matrix.</summary>
        public void Draw(ref Matrix customDrawTransformation)
        {
            // Same matrices, drawn with a custom transformation and this model's blend and
            // emissive colors.
            this.Mesh.Draw(ref customDrawTransformation, this.IsAnimated ? this.Animation.CurrentBoneMatrices : null,
                this.BlendColor, this.EmissiveColor);
        }

        /// <summary>Draws this instance on Identity.</summary>
        public void DrawCentered()
        {
            // Same call as Draw(), without colors or a custom transformation.
            this.Mesh.Draw(this.IsAnimated ? this.Animation.CurrentBoneMatrices : null);
        }

        /// <summary>Disposes this instance.</summary>
        public void Dispose()
        {
            // Releases the cached mesh by name and drops both references, so IsAnimated is false
            // afterwards.
            Mesh.Cache.Dispose(this.Mesh.Name);
            this.Mesh = null;
            this.Animation = null;
        }

        #region Animated model abilities

        /// <summary>Plays the animation.</summary>
        public void PlayAnimation(string animationName)
        {
            // Goes through BlendAnimation without force, so a positive BlendFactor still
            // cross-fades and priorities still apply.
            this.BlendAnimation(animationName, false);
        }

        /// <summary>Blends to the specified animation.</summary>
        /// <param name="animationName"></param>
        /// <returns>returns true if the animation has been played</returns>
        public bool BlendAnimation(string animationName, bool force)
        {
            var result = false;
            // Needs both an Animation and loaded groups; otherwise only a warning is logged and
            // false returned.
            if (this.Animation != null && this.AnimationGroups.Count > 0)
            {
                var animGroup = this.AnimationGroups.Get(animationName);
                if (animGroup == null)
                {
                    Log.Warning("Model (Mesh: " + this.MeshName + ") has no animation group called '" +
                                animationName + "'.");
                    return result;
                }

                var animation = animGroup.GetNext();

                if (animation != null)
                {
                    // Animation compares this Name when choosing blend targets and passes it to
                    // frame-trigger events, so it is set to the requested group name.
                    animation.Name = animationName;

                    //if blendfactor = 0; there may be no activeAnimations at all ! (e.g. animationskip)
                    if (animation.BlendFactor <= 0 || this.ActiveAnimationGroup == null)
                    {
                        // force skips the priority check, and AnimationChanged is raised before
                        // any state changes.
                        if (this.CanActivateAnimationGroup(animGroup) || force)
                        {
                            if (this.AnimationChanged != null)
                            {
                                this.AnimationChanged();
                            }
                            animGroup.isActive = true;
                            // The group previously in the animation's slot is reset before the new
                            // group takes that slot.
                            this.ActiveAnimationGroup[animation.AnimationBodyPartAsInt].Reset();

                            this.ActiveAnimationGroup[animation.AnimationBodyPartAsInt] = animGroup;
                            this.ActivateAnimationGroup(animGroup.AnimationGroupBodyPart);
                            this.Animation.PlayAnimation(animation);
                            result = true;
                        }
                    }
                    else
                    {
                        if (this.CanActivateAnimationGroup(animGroup) || force)
                        {
                            if (this.AnimationChanged != null)
                            {
                                this.AnimationChanged();
                            }
                            animGroup.isActive = true;
                            //save last animation info
                            var lastAnimationData = this.ActiveAnimationGroup[animation.AnimationBodyPartAsInt]
                                .GetActiveAnimation();
                            // On the blend path the previous group is reset only when it was
                            // playing another animation, so blending to the same name keeps its
                            // state.
                            if (lastAnimationData != null && animationName != lastAnimationData.Name)
                            {
                                this.ActiveAnimationGroup[animation.AnimationBodyPartAsInt].Reset();
                            }
                            this.ActiveAnimationGroup[animation.AnimationBodyPartAsInt] = animGroup;
                            this.ActivateAnimationGroup(animGroup.AnimationGroupBodyPart);
                            // Blends from whatever still runs in Animation's slots.
                            this.Animation.BlendAnimation(animation);
                            result = true;
                        }
                    }
                }
                else
                {
                    Log.Warning("Model (Mesh: " + this.MeshName + ") has no animation group called '" +
                                animationName + "'.");
                }
            }
            else
            {
                Log.Warning("Model (Mesh: " + this.MeshName + ") has no animations at all. Can not play: " +
                            animationName);
            }
            return result;
        }

        /// <summary>Plays the animation if it is not already active.</summary>
        /// <param name="animationName"></param>
        /// <returns>true if the animation is played</returns>
        public bool PlayAnimationIfNotActive(string animationName)
        {
            // Unknown names do nothing and return false.
            var group = this.AnimationGroups.Get(animationName);
            if (group != null)
            {
                // Plays when the slot for the group's body part holds a group of another name or
                // an inactive group.
                if (this.ActiveAnimationGroup == null
                    || this.ActiveAnimationGroup[(int) group.AnimationGroupBodyPart].Name != animationName
                    || !this.ActiveAnimationGroup[(int) group.AnimationGroupBodyPart].isActive)
                {
                    this.PlayAnimation(animationName);
                }
            }
            // True whenever that slot holds a group of this name after the call, also when it was
            // already playing or when the priority check refused a restart but the name already
            // matched.
            return group != null
                   && this.ActiveAnimationGroup != null && this.ActiveAnimationGroup[(int) group.AnimationGroupBodyPart].Name == animationName;
        }

        /// <summary>Sets the speed factor.</summary>
        /// <param name="factor">factor</param>
        public void SetAnimationSpeed(Single factor)
        {
            if (this.Animation != null)
            {
                // Each active group's own body part chooses the Animation slot, so the speed
                // follows the groups, not the slot order.
                for (var i = 0; i < this.ActiveAnimationGroup.Length; i++)
                {
                    this.SetAnimationSpeed(factor, this.ActiveAnimationGroup[i].AnimationGroupBodyPart);
                }
            }
        }


        /// <summary>Sets the speed factor.</summary>
        /// <param name="factor">factor</param>
        /// <param name="bodyPart">bodyPart</param>
        public void SetAnimationSpeed(Single factor, AnimationBodyParts bodyPart)
        {
            if (this.Animation != null)
            {
                // The body part value is used directly as Animation's slot index.
                this.Animation.SetAnimationSpeed(factor, (int) bodyPart);
            }
        }

        /// <summary>Gets the animation group.</summary>
        /// <param name="animationName">Name of the animation.</param>
        /// <returns>the animation group</returns>
        public AnimationGroup GetAnimationGroup(string animationName)
        {
            return this.AnimationGroups.Get(animationName);
        }

        /// <summary>Determines whether this instance can activate specified animation group.</summary>
        /// <param name="group">The group.</param>
        /// <returns>true if instance can activate specified animation group</returns>
        private bool CanActivateAnimationGroup(AnimationGroup group)
        {
            if (this.AnimationGroups != null)
            {
                // The divided case reads slots 0, 1 and 2, so it needs three body parts; a slot
                // can be taken over when its group is overridable or has a lower Priority than the
                // new group's BasePriority.
                if (this.ActiveAnimationGroup.Length > 1)
                {
                    var upperGroup = this.ActiveAnimationGroup[1].IsOverridable ||
                                     this.ActiveAnimationGroup[1].Priority < group.BasePriority;
                    var lowerGroup = this.ActiveAnimationGroup[2].IsOverridable ||
                                     this.ActiveAnimationGroup[2].Priority < group.BasePriority;
                    var bothGroup = this.ActiveAnimationGroup[0].IsOverridable ||
                                    this.ActiveAnimationGroup[0].Priority < group.BasePriority;

                    // A whole-body group needs all three slots free, a part group its own part
                    // slot and slot 0: if slot 0 holds a non-overridable group of priority 5, a
                    // new group of BasePriority 3 is refused for every part.
                    switch (group.AnimationGroupBodyPart)
                    {
                        case AnimationBodyParts.All:
                            return (upperGroup && lowerGroup && bothGroup);
                        case AnimationBodyParts.LowerBody:
                            return lowerGroup && bothGroup;
                        case AnimationBodyParts.UpperBody:
                            return upperGroup && bothGroup;
                        default:
                            return false;
                    }
                }
                else
                {
                    // With one body part only the slot of the group's part is checked.
                    return this.ActiveAnimationGroup[(int) group.AnimationGroupBodyPart].IsOverridable ||
                           this.ActiveAnimationGroup[(int) group.AnimationGroupBodyPart].Priority < group.BasePriority;
                }
            }
            // Without loaded groups any activation is allowed.
            return true;
        }

        /// <summary>Activates the animation groups for the specified body part.</summary>
        /// <param name="bodyPart">The body part.</param>
        private void ActivateAnimationGroup(AnimationBodyParts bodyPart)
        {
            if (this.AnimationGroups != null)
            {
                if (this.ActiveAnimationGroup.Length > 1)
                {
                    switch (bodyPart)
                    {
                        // Whole-body activation resets both part groups and part activation resets
                        // the whole-body group, so whole-body and part groups do not stay active
                        // together.
                        case AnimationBodyParts.All:
                            this.ActiveAnimationGroup[2].Reset();
                            this.ActiveAnimationGroup[1].Reset();
                            this.ActiveAnimationGroup[0].isActive = true;
                            break;
                        case AnimationBodyParts.LowerBody:
                            this.ActiveAnimationGroup[2].isActive = true;
                            this.ActiveAnimationGroup[0].Reset();
                            break;
                        case AnimationBodyParts.UpperBody:
                            this.ActiveAnimationGroup[1].isActive = true;
                            this.ActiveAnimationGroup[0].Reset();
                            break;
                    }
                }
                else
                {
                    // With one body part the group's part value indexes the only slot.
                    this.ActiveAnimationGroup[(int) bodyPart].isActive = true;
                }
            }
        }

        #endregion

        #region Draw at Bone Index

        /// <summary>Gets the id of the bone with the specified name.</summary>
        /// <param name="boneName"></param>
        /// <param name="logWarning"></param>
        /// <returns>returns -1 if not found</returns>
        public int GetBoneId(string boneName, bool logWarning)
        {
            // Linear search over the geometry's bones by name; the result is the position in that
            // list, or -1 when nothing matches or the model is not animated.
            if (this.IsAnimated)
            {
                for (var i = 0; i < this.Mesh.Geometry.Data.Bones.Length; i++)
                {
                    if (this.Mesh.Geometry.Data.Bones[i].Name == boneName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>Gets the bone matrix.</summary>
        /// <param name="boneId">The bone id.</param>
        /// <returns>bone matrix</returns>
        public Matrix GetBoneMatrix(int boneId, ref Matrix worldMatrix)
        {
            if (this.IsAnimated)
            {
                // Translates the bone id to the pose index, which must fall inside the current
                // matrices.
                var idx = this.Mesh.BoneIdToIndexMapping[boneId];
                if (idx < this.Animation.CurrentBoneMatrices.Length && idx >= 0)
                {
                    var boneMatrix = this.Animation.CurrentBoneMatrices[idx];
                    // Inverting the inverse bind pose gives the bind pose; multiplied by the
                    // current bone matrix and then the world matrix, it yields the bone's world
                    // transformation.
                    var myWorldPos = this.Mesh.Geometry.Data.Bones[idx].InverseBindPose.Inverse;
                    Matrix.Multiply(ref myWorldPos, ref boneMatrix, ref myWorldPos);
                    Matrix.Multiply(ref myWorldPos, ref worldMatrix, ref myWorldPos);
                    return myWorldPos;
                }
            }
            // Matrix.Zero stands for a static model or an out-of-range index.
            return Matrix.Zero;
        }

        #endregion
    }
}
