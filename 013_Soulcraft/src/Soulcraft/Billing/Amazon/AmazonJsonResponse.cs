/*
 * Holds the fields of a JSON purchase receipt. Every field is marked OptionalField, and all
 * values, including quantity and the purchase date, are kept as strings.
 */
using System;
using System.Runtime.Serialization;

namespace Soulcraft.Billing.Amazon {
	[Serializable]
	public class AmazonJsonResponse {
		[OptionalField]
		public string betaProduct;
		[OptionalField]
		public string productId;
		[OptionalField]
		public string productType;
		[OptionalField]
		public string purchaseDate;
		[OptionalField]
		public string quantity;
		[OptionalField]
		public string receiptId;
		[OptionalField]
		public string testTransaction;

		public AmazonJsonResponse() {
		}
	}
}
