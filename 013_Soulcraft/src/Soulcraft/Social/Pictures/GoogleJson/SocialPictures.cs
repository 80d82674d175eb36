/*
 * Data contracts for JSON picture responses. One set covers a Google entry whose thumbnail URL
 * sits under keys containing '$'. The other covers the Facebook picture response, whose data holds
 * a silhouette flag and the image URL.
 */
using System;

using System.Runtime.Serialization;

namespace Soulcraft.Social.Pictures.GoogleJson
{
    #region Json holder

    [DataContract(Name = "JsonGoogleEntry")]
    [Serializable()]
    public class JsonGoogleEntry
    {
        /// <summary>
        /// Name maps the JSON keys, which contain '$' and cannot be C# identifiers.
        /// </summary>
        [DataMember(IsRequired = false, Name = "gphoto$thumbnail")]
        public JsonGooglePhoto photothumbnail;
    }

    [DataContract(Name = "JsonGooglePhoto")]
    [Serializable()]
    public class JsonGooglePhoto
    {
        [DataMember(IsRequired = false, Name = "$t")]
        public string url;
    }

    [Serializable()]
    public class JsonGooglePicture
    {
        [OptionalField]
        public JsonGoogleEntry entry;
    }

    #endregion
}

namespace Soulcraft.Social.Pictures.FacebookJson
{
    #region Json holder

    [Serializable()]
    public class JsonFbPicture
    {
        [OptionalField]
        public JsonFbPictureData data;
    }

    [Serializable()]
    public class JsonFbPictureData
    {
        [OptionalField]
        public bool is_silhouette;

        [OptionalField]
        public string url;
    }

    #endregion
}
