/*
 * Receives a license check outcome: Allow or DontAllow, each with the response, signed data and
 * signature, or ApplicationError with an error code.
 */
using Android.Runtime;

namespace LicenseVerificationLibrary
{
    public interface ILicenseCheckerCallback
    {
        void Allow(PolicyServerResponse reason, string signedData, string signature);

        void ApplicationError(CallbackErrorCode errorCode);

        void DontAllow(PolicyServerResponse reason, string signedData, string signature);
    }
}
