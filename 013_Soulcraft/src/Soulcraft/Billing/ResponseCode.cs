/*
 * Result codes for billing requests, from ResultOk through cancellation and unavailability to
 * errors.
 */
namespace Soulcraft.Billing
{
	/// <summary>
	/// Response code.
	/// </summary>
	public enum ResponseCode
	{
		ResultOk,
		ResultUserCanceled,
		ResultServiceUnavailable,
		ResultBillingUnavailable,
		ResultItemUnavailable,
		ResultDeveloperError,
		ResultError
	}
}
