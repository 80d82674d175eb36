using System.Threading;

using Delta.Platforms.MonoDroid;

namespace Soulcraft.Authentication
{
    /// <summary>
    /// The client used to connect Facebook user accounts for authentication.
    /// </summary>
    internal class FacebookClient : NativeClient
    {
        public override int ErrorCode
        {
            get
            {
                MonoDroidActivity activity = MonoDroidActivity.Current;
                // Minus one means no error; the session code is only reported when it is zero or
                // more.
                if (activity != null && activity.FacebookSession != null && activity.FacebookSession.ErrorCode > -1)
                    return activity.FacebookSession.ErrorCode;
                return -1;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Soulcraft.Authentication.FacebookClient"/> class.
        /// </summary>
        internal FacebookClient() : base()
        {
        }

        /// <summary>
        /// Attempts to establish a connection with the Facebook authentication provider.
        /// </summary>
        internal override void Connect()
        {
            // The flag is cleared by OnConnectionResult, or right away if the session is already
            // open or no activity exists.
            isConnecting = true;
            MonoDroidActivity activity = MonoDroidActivity.Current;

            if (activity != null)
            {
                // An already open session skips the login and goes straight to reading session
                // info.
                if (activity.FacebookSession.IsOpened)
                {
                    isConnecting = false;
                }
                else
                {
                    // The callback is registered before the session is opened so a result that
                    // arrives quickly is not lost.
                    activity.FacebookSession.ConnectionResult = OnConnectionResult;
                    activity.OpenFacebookSession();
                }
            }
            else
            {
                isConnecting = false;
            }

            // This blocks the calling thread until the callback fires, so Connect must not run on
            // the thread that delivers the result.
            while (isConnecting)
            {
                Thread.Sleep(100);
            }

            // After the connection result, retrieve session info
            if (activity != null)
            {
                if (activity.FacebookSession.IsOpened)
                {
                    accessToken = activity.FacebookSession.Token;
                    tokenExpirationTime = activity.FacebookSession.ExpirationDate;
                    string firstName = activity.FacebookSession.FirstName;
                    string name = activity.FacebookSession.DisplayName;
                    string userId = activity.FacebookSession.UserId;

                    // The first name is preferred; the display name is only used if the first name
                    // fails validation, and otherwise RealName is left unchanged.
                    if (IsUserNameValid(firstName))
                        RealName = firstName;
                    else if (IsUserNameValid(name))
                        RealName = name;

                    // A missing user id is stored as an empty string, never null.
                    if (userId == null)
                        userId = "";

                    UserId = userId;
                }
            }
        }

        /// <summary>
        /// Disconnects from Facebook and closes the Facebook session.
        /// </summary>
        internal override void Disconnect()
        {
            base.Disconnect();

            MonoDroidActivity activity = MonoDroidActivity.Current;

            // Close session immediately
            if (activity != null)
            {
                activity.CloseFacebookSession();
            }
        }

        /// <summary>
        /// Called when a connection result has been retrieved from Facebook.
        /// </summary>
        /// <param name="session">The Facebook session.</param>
        private void OnConnectionResult(Xamarin.Facebook.Session session)
        {
            MonoDroidActivity activity = MonoDroidActivity.Current;

            if (activity != null)
            {
                // The callback removes itself so a later session change does not call back into
                // this client.
                activity.FacebookSession.ConnectionResult = null;
            }

            // Clearing this flag ends the wait loop in Connect.
            isConnecting = false;
        }

        /// <summary>
        /// Retrieve status code immediately based on Facebook's native error code returned.
        /// </summary>
        /// <returns>The status code.</returns>
        /// <param name="nativeErrorCode">Facebook native error code.</param>
        public byte GetStatusCode(int nativeErrorCode)
        {
            FacebookStatusCode fkStatus = FacebookStatusCode.Unknown;

            // Native codes 1000 to 1003 are mapped; any other code is reported as Unknown.
            switch (nativeErrorCode)
            {
                case 1000:
                {
                    fkStatus = FacebookStatusCode.Canceled;
                    break;
                }
                case 1001:
                {
                    fkStatus = FacebookStatusCode.PermissionCanceled;
                    break;
                }
                case 1002:
                {
                    fkStatus = FacebookStatusCode.UserDetails;
                    break;
                }
                case 1003:
                {
                    fkStatus = FacebookStatusCode.UnexpectedError;
                    break;
                }
            }

            // Facebook statuses are placed at an offset of 70 so they sit in their own range of
            // status codes.
            return (byte)(70 + (byte)fkStatus);
        }
    }
}
