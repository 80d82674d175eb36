using Delta;
using Delta.Platforms.MonoDroid;

namespace Soulcraft.Authentication
{
    public class FacebookLogin
    {
        public bool IsSignedIn
        {
            // Reports false when the current activity is not a MonoDroidActivity, so callers never
            // see an exception before the activity exists.
            get { return MonoDroidActivity.Current as MonoDroidActivity != null && (MonoDroidActivity.Current as MonoDroidActivity).IsSignedIn; }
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
