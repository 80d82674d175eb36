using Delta.ContentSystem.Xml;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using CacheHelper = Delta.Utilities.Helpers.CacheHelper;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// Top-level metadata for one mesh's animations. It is written as a MeshAnimationInfo element
    /// holding one AnimationGroup element per group.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MeshAnimationMetaInfo : IXmlSavable
    {
        #region Xml Fields
        /// <summary>
        /// Passed to XmlInfo when AnimationGroupSet saves a file.
        /// </summary>
        public const int XmlVersion = 1;

        private const string MeshAnimationRootProperty = "MeshAnimation";
        private const string MeshAnimationMetaInfoProperty = "MeshAnimationInfo";
        private const string NameProperty = "AnimationMeshName";
        private const string NumberOfBodyPartsProperty = "NumberOfBodyParts";
        private const string BodyPartSeparationBonesProperty = "BodyPartSeparationBones";
        private const string AnimationNameProperty = "Name";
        private const string AnimationRangeProperty = "Range";
        #endregion
        #region Properties
        public string AnimationMeshName;
        /// <summary>
        /// Gets the number of body parts for this animation mesh info (default: 1)
        /// 
        /// </summary>
        public int NumberOfBodyParts;

        /// <summary>
        /// Gets the body part separation bones. (Bone index default -1), 
        /// first index: bodypart number for this animation mesh starting at 0. e.g. if this animation mesh has only one body part then the index based on this property is = 0
        /// second index: array of all bone indices that where defined to be separated to build this body part index starting at 0 (index 0, 1, 2, 3 == bodypart one's separation bones)
        /// </summary>
        public string[][] BodyPartSeparationBones;
         
        public HashSet<AnimationGroup> AnimationNamesAndRanges;
        #endregion

        #region Cache 
        /// <summary>
        /// The instance creation delegate (needed for cache).
        /// </summary>
        static XmlContent CreateXmlContent(string contentName)
        { 
            /// Return instance
            return new XmlContent(contentName);
        }
        /// <summary>
        /// Should perform the following actions:
        /// - Dispose instance.
        /// This static method disposes an instance (needed for cache).
        /// </summary>
        static void DisposeXmlContent(XmlContent content)
        {
            /// Dispose instance
            content.Dispose();
        }
        /// <summary>
        /// The instance cache
        /// </summary>
        public static CacheHelper.SimpleCache<string, XmlContent> Cache = new CacheHelper.SimpleCache<string, XmlContent>(CreateXmlContent, DisposeXmlContent);

        #endregion
        
        #region Constructors
        public MeshAnimationMetaInfo(): this("")
        {
        }
        public MeshAnimationMetaInfo(string setAnimName): this(setAnimName, null)
        {
        }
        public MeshAnimationMetaInfo(string setAnimName, HashSet<AnimationGroup> setRanges)
        {
            // Defaults are one body part, no separation bones and an empty group set.
            this.NumberOfBodyParts = 1;
            this.BodyPartSeparationBones = null;
            this.AnimationMeshName = setAnimName;
            // AnimationGroup does not override Equals, so the set compares references. Two groups
            // with the same name are both kept and both saved.
            this.AnimationNamesAndRanges = new HashSet<AnimationGroup>();
        }
        #endregion

        #region Xml Seralizeable
        public void SetIdentifier(int identifier)
        {//We can ignore this.
        }
        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }
        public virtual XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            var xmlAnimMetaInfoNode = info.SaveToXml(parentNode, MeshAnimationMetaInfoProperty, this);
            switch (info.Mode)
            {
                case LoadSaveMode.StaticMode:
                    //These are unchangeable in the game. This stuff just gives metadata.
                    xmlAnimMetaInfoNode.AddAttribute(NameProperty, this.AnimationMeshName);
                    xmlAnimMetaInfoNode.AddAttribute(NumberOfBodyPartsProperty, this.NumberOfBodyParts.ToString(NumberFormatInfo.InvariantInfo));
                    var bodypartSeperationConnector = "";
                    // Null bones are written as an empty attribute, so the attribute is always
                    // present when loading.
                    if (this.BodyPartSeparationBones != null)
                    {
                        bodypartSeperationConnector = StringHelper.ToCSV(this.BodyPartSeparationBones);
                    }
                    xmlAnimMetaInfoNode.AddAttribute(BodyPartSeparationBonesProperty, bodypartSeperationConnector);
                    // Groups are written in the HashSet's enumeration order, which is not
                    // guaranteed to match the order they were added.
                    foreach (var animationName in AnimationNamesAndRanges)
                    {
                        animationName.SaveToXml(xmlAnimMetaInfoNode, info);
                    }
                    break; 
                case LoadSaveMode.InstanceMode:
                    break;
            }
            return xmlAnimMetaInfoNode;
        }
        
        public virtual void LoadFromXml(XmlNode node, XmlInfo info)
        {
            switch (info.Mode)
            {
                case LoadSaveMode.StaticMode:
                    this.AnimationMeshName = node.GetAttribute(NameProperty, false); 
                    // An empty or non-numeric NumberOfBodyParts makes int.Parse throw.
                    this.NumberOfBodyParts = int.Parse(node.GetAttribute(NumberOfBodyPartsProperty, false), NumberFormatInfo.InvariantInfo);
                    this.BodyPartSeparationBones = StringHelper.ArrayFromCSV(node.GetAttribute(BodyPartSeparationBonesProperty, false), true);
                    
                    // Every child is read as an AnimationGroup element.
                    foreach (var animationNameAndRangeNode in node.Children)
                    { 
                        var name = animationNameAndRangeNode.GetAttribute(AnimationNameProperty);
                        var tmpRange = animationNameAndRangeNode.GetAttribute(AnimationRangeProperty).Split(',');
                        var animationGroup = new AnimationGroup();
                        animationGroup.LoadFromXml(animationNameAndRangeNode, info);
                        // Loaded groups are added to the existing set without clearing it, so
                        // loading twice into one instance leaves groups from both loads.
                        this.AnimationNamesAndRanges.Add(animationGroup);
                    }
                    break;
                case LoadSaveMode.InstanceMode:
                    break;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Loads the XmlContent from the given contentName and sets all the imported Animations  
        /// </summary>
        /// <param name="contentName"></param>
        public void Load(string contentName)
        { 
            // Content comes from the shared static cache, which creates it with CreateXmlContent
            // on request.
            var xmlContentRootNode = Cache.Get(contentName);
            var rootNode = xmlContentRootNode.XmlData;
            // LoadFromXml reads only in StaticMode, so this XmlInfo must carry that mode, or the
            // call loads nothing.
            var xmlInfo = new XmlInfo(rootNode);
            // The first child of the root is the MeshAnimationInfo element that SaveToXml writes
            // under the MeshAnimation root.
            this.LoadFromXml(rootNode.Children[0], xmlInfo);
        }
        #endregion
    }
}
