/*
 * Offers iOS billing calls that each return false at once without doing any work; ErrorMessage is
 * a shared static string.
 */
namespace Soulcraft.Billing.IOS
{
	public class BillingServiceIOS
	{
		#region Members
		public static string ErrorMessage;
		#endregion Members

		#region Constructors
		public BillingServiceIOS()
		{
		}
		#endregion Constructors

		public bool CheckBillingSupported() {return false;}
		public bool PurchaseProduct(string productId) {return false;}
		public bool RequestProductInformation(string[] productIds) {return false;}
	}
}
