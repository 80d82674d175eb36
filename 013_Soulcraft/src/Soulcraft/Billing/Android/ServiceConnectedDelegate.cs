/*
 * Parameterless delegate type named for the Android billing service connection.
 */
namespace Soulcraft.Billing.Android
{
    public delegate void ServiceConnectedDelegate();
}
