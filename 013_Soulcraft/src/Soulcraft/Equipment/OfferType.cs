/*
 * Offer states: None (0, the default value), Active or Expired.
 */
namespace Soulcraft.Equipment
{
    public enum OfferType
    {
        None = 0,
        Active = 1,
        Expired = 2
    }
}
