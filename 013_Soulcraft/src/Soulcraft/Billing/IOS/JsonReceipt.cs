/*
 * A serializable receipt record whose public fields hold quantity, product, transaction ids and
 * purchase dates, with dates kept as strings.
 */
using System;

namespace Soulcraft.Billing.IOS
{
	[Serializable]
	public class JsonReceipt
	{
		public int quantity;
		public string product_id;
		public string transaction_id;
		public string purchase_date;
		public string purchase_date_ms;
		public string original_transaction_id;
		public string original_purchase_date;
		public string original_purchase_date_ms;
		public string bid;
	}
}
