/*
 * Base class for platform purchase managers that runs billing work on one background thread.
 * Public calls only enqueue typed commands. The thread started in the constructor drains the queue
 * about three times a second, and HandleMessage sends each command by its type to a protected
 * virtual hook or, for failed and canceled purchases, to the BuyGoldPopup. Subclasses override the
 * hooks, which take their own raw purchase type, and Dispose ends the loop.
 */
using System;
using System.Threading;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.Billing
{
    public abstract class PurchaseManager<RawPurchaseType>
    {
        #region Members
        /// <summary>
        /// Filled from any caller's thread and drained on the background thread, where
        /// HandleMessage runs for each command.
        /// </summary>
        protected CommandQueue<Billing.PurchaseCommands> commandQueue;
        private bool killThread;
        #endregion Members

        #region Construction
        public PurchaseManager()
        {
            commandQueue = new CommandQueue<Billing.PurchaseCommands>(HandleMessage);
            killThread = false;

            Thread bgThread = new Thread(
                () => {
                    while(!killThread)
                    {
                        commandQueue.ProcessCommands();

                        // Between passes the thread sleeps 333 ms, so a queued command can wait up
                        // to about a third of a second before it is handled.
                        Thread.Sleep(333);
                    }
                });

            // As a background thread it does not keep the process alive at exit.
            bgThread.IsBackground = true;
            bgThread.Start();
        }
        #endregion Construction

        #region Public Methods

        public void Purchase(string productId)
        {
            commandQueue.Enqueue(new CommandOne<PurchaseCommands, string>(PurchaseCommands.Purchase, productId));
        }

        public void GetAvailablePurchases()
        {
            commandQueue.Enqueue(new Command<PurchaseCommands>(PurchaseCommands.GetAvailablePurchases));
        }

        public void AddCommand(Command<Billing.PurchaseCommands> command)
        {
            commandQueue.Enqueue(command);
        }

        private void HandleMessage(Command<Billing.PurchaseCommands> cmd)
        {
            switch(cmd.Type)
            {
                case PurchaseCommands.Purchase:
                    // A Purchase command must be a CommandOne carrying a string; any other shape
                    // makes the as-cast null and the next line throws.
                    CommandOne<PurchaseCommands, string> purchaseCmd = cmd as CommandOne<PurchaseCommands, string>;
                    OnPurchase(purchaseCmd.Param1);
                    break;

                case PurchaseCommands.PurchaseFailed:
                    // Failure and cancel are not handled by a hook: they are passed on to the
                    // BuyGoldPopup as its own commands.
                    BuyGoldPopup popup = Program.RootScene.GetUIInstance<BuyGoldPopup>();
                    popup.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseFailed));
                    break;

                case PurchaseCommands.PurchaseCanceled:
                    BuyGoldPopup popup2 = Program.RootScene.GetUIInstance<BuyGoldPopup>();
                    popup2.AddCommand(new Command<GoldPopupMessage>(GoldPopupMessage.PurchaseCanceled));
                    break;

                case PurchaseCommands.PurchaseSuccess:
                    // PurchaseSuccess must carry the subclass's RawPurchaseType payload, or the
                    // cast gives null.
                    CommandOne<PurchaseCommands, RawPurchaseType> param = cmd as CommandOne<PurchaseCommands, RawPurchaseType>;
                    OnPurchaseSuccess(param.Param1);
                    break;

                case PurchaseCommands.CheckPurchases:
                    // CheckPurchases must carry a bool, which reaches the hook as
                    // fromGoldPacksPage.
                    CommandOne<PurchaseCommands, bool> p = cmd as CommandOne<PurchaseCommands, bool>;
                    OnCheckPurchases(p.Param1);
                    break;

                case PurchaseCommands.ConsumePurchase:
                    OnConsumePurchase();
                    break;

                case PurchaseCommands.ProcessPurchaseOnServer:
                    OnProcessPurchaseOnServer();
                    break;

                case PurchaseCommands.GetAvailablePurchases:
                    OnGetAvailablePurchases();
                    break;

                default:
                    Log.Info("Unknown PurchaseCommand: " + cmd.Type.ToString());
                    break;
            }
        }

        /// <summary>
        /// Default hooks only log; a subclass overrides the ones its platform needs.
        /// </summary>
        protected virtual void OnPurchase(string productId)
        {
            Log.Info("OnPurchase should be handled by implementation!");
        }

        protected virtual void OnPurchaseSuccess(RawPurchaseType data)
        {
            Log.Info("OnPurchaseSuccess should be handled by implementation!");
        }

        protected virtual void OnCheckPurchases(bool fromGoldPacksPage)
        {
            Log.Info("OnCheckPurchases should be handled by implementation!");
        }

        protected virtual void OnConsumePurchase()
        {
            Log.Info("OnConsumePurchase should be handled by implementation!");
        }

        protected virtual void OnGetAvailablePurchases()
        {
            Log.Info("OnGetAvailablePurchases should be handled by implementation!");
        }

        protected virtual void OnProcessPurchaseOnServer()
        {
            Log.Info("OnProcessPurchaseOnServer should be handled by implementation!");
        }

        public virtual bool IsPackageActive(string productId)
        {
            return false;
        }
        #endregion Public Methods

        public virtual void Dispose()
        {
            // Only sets the flag: the loop ends after its current pass and sleep, and commands
            // still queued then are not handled.
            killThread = true;
        }
    }
}
