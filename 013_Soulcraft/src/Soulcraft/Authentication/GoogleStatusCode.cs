namespace Soulcraft.Authentication
{
	/// <summary>
	/// Byte-sized and numbered 0 to 26 in sequence. Unknown is zero, so an unset code reads as
	/// Unknown rather than Success. Success is 16, so test for it by name and never treat zero as
	/// success.
	/// </summary>
	public enum GoogleStatusCode : byte
	{
		/// <summary>
		/// Wildcard return code (not a real result).
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// A request was canceled by user interaction.
		/// </summary>
		Canceled = 1,

		/// <summary>
		/// The results could not be returned due to an invalid date.
		/// </summary>
		DateInvalid = 2,

		/// <summary>
		/// An error, such as a mis-configuration of the PlayServices sign in button.
		/// </summary>
		DeveloperError = 3,

		/// <summary>
		/// An error when trying to write to external storage, such as if permission is denied.
		/// </summary>
		DriveExternalStorageRequired = 4,

		/// <summary>
		/// An internal error.
		/// </summary>
		InternalError = 5,

		/// <summary>
		/// A blocking call was interrupted while waiting.
		/// </summary>
		Interrupted = 6,

		/// <summary>
		/// An invalid account was specified where one was necessary.
		/// </summary>
		InvalidAccount = 7,

		/// <summary>
		/// The application was not licensed to the user. This is a legacy return code from
		/// Google Play services for API's that have been deprecated.
		/// </summary>
		LicenseCheckFailed = 8,

		/// <summary>
		/// A network error occurred.
		/// </summary>
		NetworkError = 9,

		/// <summary>
		/// A Google Play services previously associated with the app can provide an error dialog to resolve this error.
		/// </summary>
		ResolutionRequired = 10,

		/// <summary>
		/// PlayServices has been disabled.
		/// </summary>
		ServiceDisabled = 11,

		/// <summary>
		/// PlayServices did not respond as expected and is invalid.
		/// </summary>
		ServiceInvalid = 12,

		/// <summary>
		/// PlayServices is missing.
		/// </summary>
		ServiceMissing = 13,

		/// <summary>
		/// PlayServices must be upgraded in order for the app to use it.
		/// </summary>
		ServiceVersionUpdateRequired = 14,

		/// <summary>
		/// The client attempting to connect is not authenticated with the account center.
		/// </summary>
		SignInRequired = 15,

		/// <summary>
		/// The operation was successful.
		/// </summary>
		Success = 16,

		/// <summary>
		/// A blocking operation exceeded its time allowance.
		/// </summary>
		Timeout = 17,

		/// <summary>
		/// The requested multiplayer operation could not be completed because an API client
		/// was set up incorrectly. This was traditionally <see cref="DeveloperError"/>
		/// </summary>
		ResultAppMisconfigured = 18,

		/// <summary>
		/// These values continue the sequence without gaps, ResultLeftRoom at 19 through
		/// ResultSignInFailed at 24, so inserting a member renumbers everything after it.
		/// </summary>
		ResultLeftRoom = 19,

		ResultLicenseFailed = 20,

		ResultNetworkFailure = 21,

		ResultReconnectRequired = 22,

		ResultSendRequestFailed = 23,

		ResultSignInFailed = 24,

		/// <summary>
		/// The user is declined for some reason - blocked.
		/// </summary>
		UserNotGrantedAccess = 25,

		/// <summary>
		/// UnexpectedError is the highest value at 26, well inside the byte range.
		/// </summary>
		UnexpectedError = 26
	}
}
