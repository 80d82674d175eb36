using System;

namespace Soulcraft.Social.Pictures
{
    /// <summary>
    /// Specifies the different picture types.
    /// </summary>
    public enum PictureType
    {
        /// <summary>
        /// Invalid.
        /// </summary>
        Invalid = 0, 
        /// <summary>
        /// The url can directly used to download the image.
        /// </summary>
        DirectUrl = 1, 
        /// <summary>
        /// The url is provided by google.
        /// </summary>
        GoogleId = 2, 
        /// <summary>
        /// The url is provided by facebook.
        /// </summary>
        FacebookId = 3,
        /// <summary>
        /// Max Enum to iterate the types.
        /// </summary>
        Last = 4
    }
}
