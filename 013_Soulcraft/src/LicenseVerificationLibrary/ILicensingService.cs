/*
 * Android IInterface that requests a license check with a nonce, a package name and a result
 * listener.
 */
using Android.OS;

namespace LicenseVerificationLibrary
{
    public interface ILicensingService : IInterface
    {
        void CheckLicense(long nonce, string packageName, ILicenseResultListener listener);
    }
}
