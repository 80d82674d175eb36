/*
 * Checks an email address in two passes. First, everything after the first @ is converted to ASCII
 * with IdnMapping. Then the whole address is matched against a pattern for the local part and the
 * domain.
 */
using System;

using System.Text.RegularExpressions;
using System.Globalization;

namespace Soulcraft.Helpers
{
	public class RegexHelper
	{
		/// <summary>
		/// DomainMapper sets this during Regex.Replace, and it is read right after the replace to
		/// carry the conversion result out of the callback. It is reset at the start of every
		/// check.
		/// </summary>
		bool invalidEmail;
		/// <summary>
		/// Checks if an email in valid.
		/// </summary>
		/// <param name="email"></param>
		/// <returns></returns>
		public  bool IsValidEmail(string email)
		{
			invalidEmail = false;

			// Return false if nothing was found
			if(String.IsNullOrEmpty(email))
				return false;

			// Use IdnMapping class to convert Unicode domain names.
			email = Regex.Replace(email, @"(@)(.+)$", this.DomainMapper);
			if(invalidEmail)
				return false;

			// Return true if email is in valid e-mail format.
			return Regex.IsMatch(email,
				   @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
				   @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$", RegexOptions.IgnoreCase);
		}

		private string DomainMapper(Match match)
		{
			// IdnMapping class with default property values.
			IdnMapping idn = new IdnMapping();

			// Group 1 is the first @ and group 2 is everything after it to the end. A domain that
			// IdnMapping rejects sets the flag and is kept unconverted.
			string domainName = match.Groups[2].Value;
			try 
			{
				domainName = idn.GetAscii(domainName);
			}
			catch (ArgumentException)
			{
				invalidEmail = true;
			}
			return match.Groups[1].Value + domainName;
		}
	}
}
