/*
 * A purchase manager over RawPurchase that overrides nothing; creating one still starts the base
 * polling thread, and each command goes to the base handlers.
 */
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes;
using System.Security.Cryptography;
using Delta.Utilities.Xml;
using Soulcraft.Billing.Android;
using static Soulcraft.Engine.Sound;

namespace Soulcraft.Billing.Testing
{
    public class PurchaseManagerWindowsTesting : PurchaseManager<RawPurchase>
    {
        #region Construction
        public PurchaseManagerWindowsTesting()
        {
        }
        #endregion Construction
    }
}
