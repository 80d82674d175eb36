/*
 * A disposable purchase manager contract: buy by product id, request available purchases, queue
 * purchase commands and check an active package. PurchaseServices picks Default (0) or Fortumo
 * (1).
 */
using System;
using Delta.Utilities.Helpers.Threading;

namespace Soulcraft.Billing
{
    public interface IPurchaseManager : IDisposable
    {
        void Purchase(string productId);

        void GetAvailablePurchases();

        void AddCommand(Command<PurchaseCommands> command);

        bool IsPackageActive(string productId);

    }

    public enum PurchaseServices : int
    {
        Default = 0,
        Fortumo = 1
    }
}
