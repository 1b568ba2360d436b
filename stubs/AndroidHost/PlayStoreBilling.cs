// Stand-in for the Play Store's billing (a store, not rebuilt here). It answers a price, and a
// purchase fails, because nothing was paid. Only a test's own call to AcceptPayments makes a
// purchase succeed.
using System;
using branoria;
using Xamarin.Forms;

namespace AndroidHost
{
    public class PlayStoreBilling : IInAppBilling
    {
        bool paid;

        public Action<string> ReceivedGamePrice { get; set; }
        public Action PriceRequestFailed { get; set; }
        public Action AlreadyPurchased { get; set; }
        public Action PurchaseSucceeded { get; set; }
        public Action<string> PurchaseFailed { get; set; }

        /// <summary>
        /// For tests alone: the purchases that follow are paid.
        /// </summary>
        public void AcceptPayments()
        {
            paid = true;
        }

        public void RequestGamePrice(string productId)
        {
            Device.BeginInvokeOnMainThread(() => ReceivedGamePrice("$1.99"));
        }

        public void RequestPurchaseOfGame(string productId)
        {
            if (paid)
            {
                Device.BeginInvokeOnMainThread(() => PurchaseSucceeded());
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => PurchaseFailed("No payment was made for " + productId + "."));
            }
        }
    }
}
