/*
 * Lists access verdicts with explicit values; no member is 0, so a default value matches none of
 * them.
 */
using Android.Runtime;

namespace LicenseVerificationLibrary
{
    public enum PolicyServerResponse
    {
        Licensed = 0x0100,

        NotLicensed = 0x0231,

        Retry = 0x0123
    }
}
