/*
 * Plain holder for a token id, its bytes and an expiration date, with no logic or validation.
 */
using System;

namespace Obledex.Utilities.Authentication
{
	public class LoginToken
	{
		public int Id;
		public byte[] Token;
		public DateTime ExpirationDate;

		public LoginToken ()
		{
			
		}
	}
}
