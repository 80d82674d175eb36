/*
 * Declares an empty class with no members.
 */
using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Billing.ValdeFen
{
	public class BillingConstants
	{
	}
}
