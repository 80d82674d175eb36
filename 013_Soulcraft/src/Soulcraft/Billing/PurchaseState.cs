namespace Soulcraft.Billing
{
	/// <summary>
	/// Represents the state of a purchase.
	/// </summary>
	public enum PurchaseState
	{
		/// <summary>
		/// User purchased this item
		/// </summary>
		Purchased,
		
		/// <summary>
		/// Purchase of this item was cancelled
		/// </summary>
		Canceled,
		
		/// <summary>
		/// The purchase of this item was refunded
		/// </summary>
		Refunded,
	}
}
