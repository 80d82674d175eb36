/*
 * Static helpers that turn game events into analytics hits. Most build a
 * category/action/label/value event through SendEvent, while UserId, View and Transaction work on
 * the tracker directly. Every path gets the tracker from GetTracker and does nothing when it is
 * null. SendEvent also drops events that lack a category or action.
 */
using Android.Gms.Analytics;
using Android.Gms.Analytics.Ecommerce;
using Android.Gms.Analytics.HitBuilders;

using Soulcraft.Billing;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;

namespace Soulcraft.Analytics
{
    public class GATracker
    {
        public static void UserId(long userId)
        {
            Tracker tracker = GetTracker();
            if (tracker != null)
            {
                // Sets the user id field on the tracker, so it applies to hits sent afterwards.
                tracker.Set("&uid", userId.ToString());
            }
        }

        public static void AppFlow(AppFlow appFlow)
        {
            // Enum values the switch does not handle leave the action empty, and SendEvent then
            // drops the event.
            string action = "";

            switch (appFlow)
            {
                case Analytics.AppFlow.Register:
                    action = "register";
                    break;
                case Analytics.AppFlow.SignIn:
                    action = "sign_in";
                    break;
                case Analytics.AppFlow.SignOut:
                    action = "sign_out";
                    break;
            }

            // The label carries the enum name. -1 means no value is attached.
            SendEvent("app_flow", action, appFlow.ToString(), -1);
        }

        public static void ButtonAction(ActionButtonState action)
        {
            SendEvent("button_action", "button_press", action.ToString(), -1);
        }

        public static void PlayerProgression(string progression, string label, long value)
        {
            SendEvent("player_progression", progression, label, value);
        }

        public static void SpendGold(string action, string label, long value)
        {
            SendEvent("spend_gold", action, label, value);
        }

        public static void SpendSoul(string action, string label, long value)
        {
            SendEvent("spend_gold", action, label, value);
        }

        public static void SpendDefensePoints(string action, string label, long value)
        {
            SendEvent("spend_gold", action, label, value);
        }

        public static void Play(LevelType levelType, bool won, string progress, int difficulty)
        {
            // The category is "play_" plus the lower-cased level type name. Difficulty becomes the
            // value, so a difficulty of 0 or below is not sent.
            SendEvent("play_" + levelType.ToString().ToLower(), won ? "won" : "lost", progress, difficulty);
        }

        public static void View(string viewName)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                return;
            }

            Tracker tracker = GetTracker();
            if (tracker != null)
            {
                tracker.SetScreenName(viewName);
                tracker.Send(new ScreenViewBuilder().Build());
            }
        }

        public static void NetworkError(Delta.Utilities.Helpers.Networking.ClientType client, int commandId, int statusCode, bool success)
        {
            // success maps to 1 or 0. Only positive values are attached, so failures carry no
            // value.
            SendEvent("network_error_" + client.ToString(), commandId.ToString(), statusCode.ToString(), success ? 1 : 0);
        }

        public static void Transaction(string orderId, SoulcraftGoldPackage package)
        {
            if (package == null)
            {
                return;
            }

            Tracker tracker = GetTracker();
            if (tracker != null)
            {
                // Revenue is reported as 70% of the price and the rest as tax: a 10.00 package
                // gives revenue 7.0 and tax 3.0. The product itself keeps the full price.
                double price = package.DollarPrice * 0.7;
                double tax = package.DollarPrice * 0.3;

                Product product = new Product();
                product.SetId(package.PackageId).SetName("Gold " + package.Amount.ToString() + " Package").SetPrice(package.DollarPrice).SetQuantity(1);

                ProductAction productAction = new ProductAction(ProductAction.ActionPurchase);
                productAction.SetTransactionId(orderId).SetTransactionAffiliation("Google Play Store").SetTransactionRevenue(price).SetTransactionTax(tax).SetTransactionShipping(0);

                // The purchase data travels on a screen view hit.
                ScreenViewBuilder builder = new ScreenViewBuilder();
                builder.AddProduct(product);
                builder.SetProductAction(productAction);

                tracker.Send(builder.Build());
            }
        }

        public static void SendEvent(string category, string action, string label, long value)
        {
            if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(action))
            {
                return;
            }

            Tracker tracker = GetTracker();
            if (tracker != null)
            {
                EventBuilder builder = new EventBuilder().SetCategory(category).SetAction(action).SetLabel(label);
                // Values of 0 or below, such as the -1 passed by several callers, are left off the
                // event.
                if (value > 0)
                {
                    builder.SetValue(value);
                }

                tracker.Send(builder.Build());
            }
        }

        private static Tracker GetTracker()
        {
            return null;
        }
    }
}
