/*
 * Keeps animation groups keyed by their Name, lets callers look them up or push a root bone index
 * to the groups of one body part, and writes the whole set to an XML file. Save copies each group
 * into a MeshAnimationMetaInfo and saves it in static mode, so the file holds group definitions
 * but no playback state.
 */
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using System.Collections.Generic; 

namespace Delta.Rendering.Models.Animations
{
    public class AnimationGroupSet
    {
        private Dictionary<string, AnimationGroup> animationGroupMap;
        public int Count { get { return this.animationGroupMap.Count; } }
        public AnimationGroupSet()
        {
            this.animationGroupMap = new Dictionary<string, AnimationGroup>();
        }
        public void Add(AnimationGroup animationGroup)
        {
            // Dictionary.Add throws on a duplicate key, so two groups with the same Name cannot
            // both be added.
            this.animationGroupMap.Add(animationGroup.Name, animationGroup);
        }

        public bool Contains(AnimationGroup animationGroup)
        {
            // Matches by name only, so a different group object that has the same Name counts as
            // contained.
            return this.animationGroupMap.ContainsKey(animationGroup.Name);
        }
        /// <summary>
        /// Gets AnimationGroup. Returns NULL if Animation does not exist.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public AnimationGroup Get(string name)
        {
            AnimationGroup animationGroup = null;
            if (this.animationGroupMap.TryGetValue(name, out animationGroup))
            {
                return animationGroup;
            }
            return null;
        }

        public void SetRootBoneIndexForAllGroups(int bodyPart, int rootBoneIndex)
        {
            foreach (var animationGroup in this.animationGroupMap.Values)
            {
                // Only groups whose body part value equals bodyPart exactly are updated; all
                // others keep their current root bone index.
                if ((int)animationGroup.AnimationGroupBodyPart == bodyPart)
                {
                    animationGroup.SetRootBoneIndex(rootBoneIndex);
                }
            }
        }
        /// <summary>
        /// Saves this animation set to the specified file (.mani) 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="animationMeshName"></param>
        public void Save(string fileName, string animationMeshName)
        {
            var animMetaInfo = new MeshAnimationMetaInfo();
            animMetaInfo.AnimationMeshName = animationMeshName;
            foreach (var animationGroup in this.animationGroupMap)
            {
                animMetaInfo.AnimationNamesAndRanges.Add(animationGroup.Value);
            }
            var rootNode = new XmlNode("MeshAnimation");
            // StaticMode is required here because both SaveToXml methods write their attributes
            // and children only in that mode; InstanceMode would leave the nodes empty.
            var xmlInfo = new XmlInfo(rootNode, MeshAnimationMetaInfo.XmlVersion, LoadSaveMode.StaticMode);
            animMetaInfo.SaveToXml(rootNode, xmlInfo);
            rootNode.Save(fileName);
        }

        
    }
}
