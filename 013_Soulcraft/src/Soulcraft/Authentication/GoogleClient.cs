/*
 * Wraps the activity's Google sign-in session as a NativeClient. Connect opens the session when
 * needed and blocks until the OnConnectionResult callback clears isConnecting. It then copies the
 * token, expiry, name and user id from the session into the base client's fields. ErrorCode reads
 * back whichever result code the session recorded, and GetStatusCode turns such a native code into
 * a byte offset by 30. Disconnect resets the base state before closing the native session.
 */
using System;
using System.Threading;

using Soulcraft.Authentication;

using Android.Gms.Auth.Api.SignIn;

using Delta.Platforms.MonoDroid;
using Delta.Platforms.MonoDroid.PlayServices;
using Delta.Utilities.Helpers;

namespace Soulcraft.Authentication {
	internal class GoogleClient : NativeClient {
		/// <summary>
		/// The connection result code takes priority over the activity response code. A value of -1
		/// in either means it is not set, so -1 is returned when neither is set or when there is no
		/// activity or session.
		/// </summary>
		public override int ErrorCode {
			get {
				MonoDroidActivity activity = MonoDroidActivity.Current;
				if(activity != null && activity.GoogleSession != null) {
					if(activity.GoogleSession.ConnectionResultCode > -1) {
						return activity.GoogleSession.ConnectionResultCode;
					} else if(activity.GoogleSession.ActivityResponseCode > -1) {
						return activity.GoogleSession.ActivityResponseCode;
					}
				}
				return -1;
			}
		}
		internal GoogleClient() : base() { }
		/// <summary>
		/// Blocks the calling thread, polling every 100 ms, until OnConnectionResult clears
		/// isConnecting. A session that is already open and unexpired, or a missing activity, skips the wait.
		/// </summary>
		internal override void Connect() {
			// The flag is raised before the session is opened, so a callback that fires quickly
			// cannot clear it before it is set; setting it after OpenGoogleSession could leave the
			// loop below waiting forever.
			isConnecting = true;
			MonoDroidActivity activity = MonoDroidActivity.Current;
			if(activity != null) {
				if(activity.GoogleSession.IsOpened && !activity.GoogleSession.IsTokenExpired) {
					isConnecting = false;
				} else {
					Log.Info("OPEN GOOGLE CONNECTION");
					// The callback is registered before OpenGoogleSession so that the result
					// cannot arrive unobserved; OnConnectionResult unregisters it again.
					activity.GoogleSession.ConnectionResult = OnConnectionResult;
					activity.OpenGoogleSession();
				}
			} else {
				isConnecting = false;
			}
			while(isConnecting) {
				Thread.Sleep(100);
			}

			// After the wait, the session state alone decides the outcome. An open session fills
			// the token, expiry and names; otherwise the token becomes empty and the expiry is set
			// to the current UTC time.
			if(activity != null) {
				if(activity.GoogleSession.IsOpened) {
					accessToken = activity.GoogleSession.Token;
					tokenExpirationTime = activity.GoogleSession.ExpirationDate;
					string firstName = activity.GoogleSession.FirstName;
					string displayName = activity.GoogleSession.DisplayName;
					string userId = activity.GoogleSession.UserId;
					// The first name is preferred over the display name. If neither passes
					// IsUserNameValid, RealName keeps whatever value it had before.
					if(IsUserNameValid(firstName)) {
						RealName = firstName;
					} else if(IsUserNameValid(displayName)) {
						RealName = displayName;
					}
					// A null user id is stored as an empty string, so UserId is never set to null
					// here.
					if(userId == null) { userId = ""; }
					UserId = userId;
				} else {
					accessToken = "";
					tokenExpirationTime = DateTime.UtcNow;
				}
			}
		}
		internal override void Disconnect() {
			// Base state is cleared first and the native session is closed second. With no current
			// activity, only the base state is reset.
			base.Disconnect();
			MonoDroidActivity activity = MonoDroidActivity.Current;
			if(activity != null) {
				activity.CloseGoogleSession();
			}
		}
		/// <summary>
		/// The account argument is not read, because Connect reads every result from the session
		/// itself once the wait ends. Clearing the callback keeps a later session event from
		/// running it again.
		/// </summary>
		private void OnConnectionResult(GoogleSignInAccount account) {
			MonoDroidActivity activity = MonoDroidActivity.Current;
			if(activity != null) {
				activity.GoogleSession.ConnectionResult = null;
			}

			isConnecting = false;
		}
		/// <summary>
		/// Maps a native Google error code to a GoogleStatusCode and returns it offset by 30. Any
		/// code not listed, such as 16 or -1, maps to Unknown; for example, 7 maps to NetworkError
		/// and the method returns 30 plus that enum member's numeric value.
		/// </summary>
		public byte GetStatusCode(int nativeErrorCode) {
			GoogleStatusCode statusCode = GoogleStatusCode.Unknown;
			switch(nativeErrorCode) {
				case 0: statusCode = GoogleStatusCode.Success; break;
				case 1: statusCode = GoogleStatusCode.ServiceMissing; break;
				case 2: statusCode = GoogleStatusCode.ServiceVersionUpdateRequired; break;
				case 3: statusCode = GoogleStatusCode.ServiceDisabled; break;
				case 4: statusCode = GoogleStatusCode.SignInRequired; break;
				case 5: statusCode = GoogleStatusCode.InvalidAccount; break;
				case 6: statusCode = GoogleStatusCode.ResolutionRequired; break;
				case 7: statusCode = GoogleStatusCode.NetworkError; break;
				case 8: statusCode = GoogleStatusCode.InternalError; break;
				case 9: statusCode = GoogleStatusCode.ServiceInvalid; break;
				case 10: statusCode = GoogleStatusCode.DeveloperError; break;
				case 11: statusCode = GoogleStatusCode.LicenseCheckFailed; break;
				case 13: statusCode = GoogleStatusCode.Canceled; break;
				case 12: statusCode = GoogleStatusCode.DateInvalid; break;
				case 15: statusCode = GoogleStatusCode.Interrupted; break;
				case 14: statusCode = GoogleStatusCode.Timeout; break;
				case 1500: statusCode = GoogleStatusCode.DriveExternalStorageRequired; break;

				case 10001: statusCode = GoogleStatusCode.ResultReconnectRequired; break;
				case 10002: statusCode = GoogleStatusCode.ResultSignInFailed; break;
				case 10006: statusCode = GoogleStatusCode.ResultNetworkFailure; break;
				case 10004: statusCode = GoogleStatusCode.ResultAppMisconfigured; break;
				case 10005: statusCode = GoogleStatusCode.ResultLeftRoom; break;
				case 10007: statusCode = GoogleStatusCode.ResultSendRequestFailed; break;
				case 10003: statusCode = GoogleStatusCode.ResultLicenseFailed; break;

				case 2002: statusCode = GoogleStatusCode.UnexpectedError; break;
				case 2001: statusCode = GoogleStatusCode.UserNotGrantedAccess; break;
			}
			return (byte)(30 + (byte)statusCode);
		}
	}
}
