using Delta;
using Delta.Platforms.MonoDroid;

namespace Soulcraft.Authentication
{
    public class FacebookLogin
    {
        public bool IsSignedIn
        {
            // Reports false when there is no current MonoDroidActivity, so callers never
            // see an exception before the activity exists.
            get { return MonoDroidActivity.Current != null && MonoDroidActivity.Current.IsSignedIn; }
        }

        public FacebookLogin()
        {
        }

        public string GetToken()
        {
            return "";
        }
    }
}
