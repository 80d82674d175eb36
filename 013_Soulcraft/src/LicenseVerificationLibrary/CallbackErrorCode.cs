/*
 * Licensing error codes; InvalidPackageName is set to 1 explicitly, so the rest run from 2 to 6.
 */
using Android.Runtime;

namespace LicenseVerificationLibrary
{
    public enum CallbackErrorCode
    {
        InvalidPackageName = 1,

        ErrorNonMatchingUid,

        NotMarketManaged,

        CheckInProgress,

        InvalidPublicKey,

        MissingPermission
    }
}
