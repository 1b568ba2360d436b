using System;

namespace branoria
{
    /// <summary>
    /// The Play Store's billing, which the Android project registers with DependencyService.
    /// Requests answer through the callbacks that PurchasePage sets; a price comes as the store's
    /// text, such as "$1.99".
    /// </summary>
    public interface IInAppBilling
    {
        Action<string> ReceivedGamePrice { get; set; }
        Action PriceRequestFailed { get; set; }
        Action AlreadyPurchased { get; set; }
        Action PurchaseSucceeded { get; set; }
        Action<string> PurchaseFailed { get; set; }

        void RequestGamePrice(string productId);
        void RequestPurchaseOfGame(string productId);
    }

    /// <summary>
    /// The App Store's purchasing, which the iOS project registers with DependencyService.
    /// </summary>
    public interface IInAppPurchase
    {
        Action<decimal?> ReceivedGamePrice { get; set; }
        Action PriceRequestFailed { get; set; }
        Action PurchaseSucceeded { get; set; }
        Action<string> PurchaseFailed { get; set; }

        bool CanMakePurchase();
        void RequestGamePrice(string productId);
        void RequestPurchaseOfGame(string productId);
    }
}
