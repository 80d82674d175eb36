using System;
using Android.App;
using Android.Content;

namespace Delta.Platforms.MonoDroid.PlayServices
{
	/// <summary>
	/// Google sign-in session of the activity. Open signs in silently and reports the result
	/// through ConnectionResult; the session is open while the activity holds a signed in account.
	/// </summary>
	[Android.Runtime.Preserve(AllMembers = true)]
	public class GoogleSession
	{
		#region Constants
		public const int CLIENT_GAMES = 1;
		private const int Success = 0;
		private const int SignInRequired = 4;
		#endregion

		#region Fields
		private readonly MonoDroidActivity activity;
		public SessionConnectionResultDelegate ConnectionResult;
		#endregion

		#region Properties
		/// <summary>
		/// Result of the last Open, -1 before the first one.
		/// </summary>
		public int ConnectionResultCode { get; private set; }

		/// <summary>
		/// Result code of the last activity result handed on, -1 before the first one.
		/// </summary>
		public int ActivityResponseCode { get; private set; }

		/// <summary>
		/// Sign-in tokens of Google are valid for an hour after signing in.
		/// </summary>
		public DateTime ExpirationDate { get; private set; }

		public bool IsOpened
		{
			get
			{
				return activity.IsSignedIn;
			}
		}

		public bool IsTokenExpired
		{
			get
			{
				return DateTime.UtcNow >= ExpirationDate;
			}
		}

		public string DisplayName
		{
			get
			{
				return IsOpened ? activity.ApiClient.DisplayName : null;
			}
		}

		public string FirstName
		{
			get
			{
				return IsOpened ? activity.ApiClient.GivenName : null;
			}
		}

		public string UserId
		{
			get
			{
				return IsOpened ? activity.ApiClient.Id : null;
			}
		}

		/// <summary>
		/// The signed in account's id token, which the game server checks.
		/// </summary>
		public string Token
		{
			get
			{
				return IsOpened ? activity.ApiClient.IdToken : null;
			}
		}
		#endregion

		#region Constructors
		public GoogleSession(MonoDroidActivity setActivity)
		{
			activity = setActivity;
			ConnectionResultCode = -1;
			ActivityResponseCode = -1;
		}
		#endregion

		#region Methods
		public void Open()
		{
			activity.TrySilentSignIn();
			ConnectionResultCode = IsOpened ? Success : SignInRequired;
			if (IsOpened)
				ExpirationDate = DateTime.UtcNow.AddHours(1);
			if (ConnectionResult != null)
				ConnectionResult(activity.ApiClient);
		}

		public void Close()
		{
			activity.SignOut(null);
		}

		/// <summary>
		/// An open session signs in again when the activity starts, which renews its token.
		/// </summary>
		public void OnStart()
		{
			if (IsOpened)
				Open();
		}

		public void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			ActivityResponseCode = (int)resultCode;
		}
		#endregion
	}
}
