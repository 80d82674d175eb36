/*
 * Maps a user id to a PolicyServerResponse for device access.
 */
namespace LicenseVerificationLibrary.DeviceLimiter
{
    public interface IDeviceLimiter
    {
        PolicyServerResponse IsDeviceAllowed(string userId);
    }
}
