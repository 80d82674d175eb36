/*
 * Lists picture source kinds between Invalid (0) and Last (3).
 */
namespace Delta.Utilities.Friends
{
    public enum PictureType
    {
        Invalid,
        DirectUrl,
        GoogleId,
        Last
    }
}
