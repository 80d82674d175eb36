/*
 * A serializable redemption message whose fields, including the error and confirmation-required
 * flags, are all held as strings.
 */
using System;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Billing.ValdeFen
{
	[Serializable]
	public class JsonRedemptionMessage
	{
		public string IsError;
		public string Error;
		public string ItemName;
		public string GameName;
		public string SiteName;
		public string PartnerName;
		public string Nonce;
		public string UserId;
		public string ConfirmationRequired;
	}
}
