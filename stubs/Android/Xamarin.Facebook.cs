// Stands in for the Android host: the Facebook session the game opens; no Facebook sign-in is reachable here, so it stays not signed in.
using System;

namespace Xamarin.Facebook
{
	public class Session : Java.Lang.Object
	{
		public Action<Session> ConnectionResult;

		public int ErrorCode { get { return -1; } }

		public bool IsOpened { get { return false; } }

		public string Token { get { return null; } }

		public DateTime ExpirationDate { get { return DateTime.MinValue; } }

		public string FirstName { get { return null; } }

		public string DisplayName { get { return null; } }

		public string UserId { get { return null; } }

		/// <summary>
		/// Answers at once that no one signed in.
		/// </summary>
		public void Open()
		{
			if (ConnectionResult != null)
				ConnectionResult(this);
		}

		public void Close()
		{
		}
	}
}
