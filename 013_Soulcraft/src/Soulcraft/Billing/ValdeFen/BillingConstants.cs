using Delta.Utilities.Helpers;
using Soulcraft.Engine.AntiHack;

namespace Soulcraft.Billing.ValdeFen
{
	/// <summary>
	/// This class declares no members.
	/// </summary>
	public class BillingConstants
	{
	}
}
