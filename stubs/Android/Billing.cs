// Stand-in for Xamarin.InAppBilling (the Xamarin component over Google Play billing): connects,
// lists the products asked for, and answers unpaid: no purchases, and a purchase attempt fails.
// No key or setting changes that; only a test's own call (RecordPurchaseForTest) records a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;

namespace Xamarin { internal class Placeholder { } }

namespace Xamarin.InAppBilling
{
    /// <summary>Play billing response codes (BILLING_RESPONSE_RESULT_*).</summary>
    public static class BillingResult
    {
        public const int OK = 0;
        public const int ServiceUnavailable = 2;
        public const int BillingUnavailable = 3;
        public const int Error = 6;
        public const int ItemAlreadyOwned = 7;
    }

    public static class ItemType
    {
        public const string InAppPurchase = "inapp";
    }

    public enum InAppBillingErrorType
    {
        UnknownError,
        BillingNotSupported,
        SubscriptionsNotSupported,
        ServiceConnectionError,
        VerificationError,
    }

    public class Product
    {
        public string ProductId { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public override string ToString() { return ProductId + " (" + Type + ")"; }
    }

    public class Purchase
    {
        public string ProductId { get; set; }
        public override string ToString() { return ProductId; }
    }

    public delegate void OnConnectedDelegate();
    public delegate void OnInAppBillingErrorDelegate(InAppBillingErrorType error, string message);
    public delegate void OnGetProductsErrorDelegate(int responseCode, Bundle ownedItems);
    public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);
    public delegate void QueryInventoryErrorDelegate(int responseCode, Bundle skuDetails);
    public delegate void BuyProductErrorDelegate(int responseCode, string sku);
    public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);

    public class InAppBillingServiceConnection : Java.Lang.Object
    {
        static readonly object sync = new object();
        static readonly List<KeyValuePair<string, Purchase>> purchases = new List<KeyValuePair<string, Purchase>>();
        readonly Android.App.Activity activity;

        public InAppBillingServiceConnection(Android.App.Activity activity, string publicKey)
        {
            this.activity = activity ?? throw new ArgumentNullException(nameof(activity));
        }

        public bool Connected { get; private set; }
        public BillingHandler BillingHandler { get; private set; }

        public event OnConnectedDelegate OnConnected;
        public event OnInAppBillingErrorDelegate OnInAppBillingError;

        /// <summary>Binds to the billing service: OnConnected follows on the UI thread.</summary>
        public void Connect()
        {
            Android.OS.Looper.MainLooper.Post(() =>
            {
                if (Connected) return;
                Connected = true;
                BillingHandler = new BillingHandler(activity);
                OnConnected?.Invoke();
            });
        }

        public void Disconnect() { Connected = false; }

        // ---------------- drivers for tests ----------------

        /// <summary>Records that the user owns a product (a test's own call; nothing else records one).</summary>
        public static void RecordPurchaseForTest(string sku, string itemType = ItemType.InAppPurchase)
        {
            if (string.IsNullOrEmpty(sku)) throw new ArgumentException("sku");
            lock (sync)
            {
                purchases.Add(new KeyValuePair<string, Purchase>(itemType, new Purchase
                {
                    ProductId = sku,
                }));
            }
        }

        /// <summary>Forgets the purchases a test recorded.</summary>
        public static void ResetForTest() { lock (sync) purchases.Clear(); }

        internal static IList<Purchase> Owned(string itemType)
        {
            lock (sync) return purchases.Where(p => p.Key == itemType).Select(p => p.Value).ToList();
        }
    }

    public class BillingHandler : Java.Lang.Object
    {
        readonly Android.App.Activity activity;
        internal BillingHandler(Android.App.Activity activity) { this.activity = activity; }

        public event OnGetProductsErrorDelegate OnGetProductsError;
        public event OnProductPurchaseErrorDelegate OnProductPurchasedError;
        public event QueryInventoryErrorDelegate QueryInventoryError;
        public event BuyProductErrorDelegate BuyProductError;
        public event OnProductPurchasedDelegate OnProductPurchased;

        /// <summary>The products asked for, with the type asked for. With no network the store cannot
        /// answer: QueryInventoryError (SERVICE_UNAVAILABLE), and the task gives null.</summary>
        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
        {
            if (!Android.Phone.NetworkOn)
            {
                QueryInventoryError?.Invoke(BillingResult.ServiceUnavailable, new Bundle());
                return Task.FromResult<IList<Product>>(null);
            }
            IList<Product> products = skuList.Select(sku => new Product
            {
                ProductId = sku,
                Type = itemType,
                Title = sku,
            }).ToList();
            return Task.FromResult(products);
        }

        /// <summary>The purchases the user owns: none, unless a test recorded one.</summary>
        public IList<Purchase> GetPurchases(string itemType)
        {
            return InAppBillingServiceConnection.Owned(itemType);
        }

        /// <summary>The stand-in never sells: BuyProductError with BILLING_UNAVAILABLE (or ITEM_ALREADY_OWNED
        /// for a product a test recorded as owned).</summary>
        public void BuyProduct(Product product)
        {
            string sku = product.ProductId;
            bool owned = InAppBillingServiceConnection.Owned(product.Type ?? ItemType.InAppPurchase).Any(p => p.ProductId == sku);
            BuyProductError?.Invoke(owned ? BillingResult.ItemAlreadyOwned : BillingResult.BillingUnavailable, sku);
        }

        /// <summary>No purchase flow was started, so there is no result to handle.</summary>
        public void HandleActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data) { }
    }
}
