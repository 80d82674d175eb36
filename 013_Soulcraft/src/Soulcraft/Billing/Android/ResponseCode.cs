/*
 * Android billing response codes as plain integers; no member has value 2, so a cast from 2 prints
 * as the number.
 */
namespace Soulcraft.Billing.Android
{
    public enum ResponseCode
    {
        Ok                          = 0,
        UserCanceled                = 1,
        BillingUnavailable          = 3,
        ItemUnavailable             = 4,
        DeveloperError              = 5,
        Error                       = 6,
        ItemAlreadyOwned            = 7,
        ItemNotOwned                = 8
    }
}
