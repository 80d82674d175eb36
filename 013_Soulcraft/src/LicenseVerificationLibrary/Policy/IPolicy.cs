/*
 * Takes each server response with its raw data and answers whether access is allowed.
 */
namespace LicenseVerificationLibrary.Policy
{
    public interface IPolicy
    {
        bool AllowAccess();

        void ProcessServerResponse(PolicyServerResponse response, ResponseData rawData);
    }
}
