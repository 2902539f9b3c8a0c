// Stand-in for the Android native plugin's Google Play billing: it answers unpaid (a purchase ends as cancelled by the user)
// unless a test has called SetPaidForTests(true). Results arrive at the next frame, as the store's callbacks do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class AndroidInAppPurchaseManager : MonoBehaviour
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
    public const int BILLING_RESPONSE_USER_CANCELLED = -1005;

    private static AndroidInAppPurchaseManager _client;
    private static bool _paidForTests;
    private readonly Queue<Action> _pending = new Queue<Action>();

    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };

    public static AndroidInAppPurchaseManager Client
    {
        get
        {
            if (_client == null)
            {
                var go = new GameObject("AndroidInAppPurchaseManager");
                DontDestroyOnLoad(go);
                _client = go.AddComponent<AndroidInAppPurchaseManager>();
            }
            return _client;
        }
    }

    /// <summary>For tests only (internal, seen by the test assembly alone; neither the game nor `call` reaches it): makes purchases succeed as if paid.</summary>
    internal static void SetPaidForTests(bool paid) => _paidForTests = paid;

    public AndroidInventory Inventory { get; } = new AndroidInventory();

    /// <summary>
    /// Reports success without contacting any store, where the plugin first connects to Google Play
    /// billing.
    /// </summary>
    public void Connect() => Later(() => ActionBillingSetupFinished(new BillingResult(BILLING_RESPONSE_RESULT_OK)));

    /// <summary>The inventory lists the store's products.</summary>
    public void RetrieveProducDetails() => Later(() => ActionRetrieveProducsFinished(new BillingResult(BILLING_RESPONSE_RESULT_OK)));

    public void Purchase(string sku)
    {
        Inventory.Ask(sku);
        Debug.Log("Billing: purchase of " + sku + (_paidForTests ? " paid" : " not paid, cancelled"));
        if (!_paidForTests)
        {
            Later(() => ActionProductPurchased(new BillingResult(BILLING_RESPONSE_USER_CANCELLED)));
            return;
        }
        string token = Guid.NewGuid().ToString("N");
        var purchase = new GooglePurchaseTemplate { SKU = sku, OrderId = "GPA." + token.Substring(0, 20) };
        purchase.OriginalJson = "{\"orderId\":\"" + purchase.OrderId + "\",\"productId\":\"" + sku + "\",\"purchaseTime\":"
            + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ",\"purchaseState\":0,\"purchaseToken\":\"" + token + "\"}";
        // This is a plain SHA-256 hash of the JSON, not Google Play's RSA signature, so an RSA
        // check with the app's public key fails on it.
        purchase.Signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(purchase.OriginalJson)));
        Inventory.Purchases.Add(purchase);
        Later(() => ActionProductPurchased(new BillingResult(BILLING_RESPONSE_RESULT_OK, purchase)));
    }

    public void Consume(string sku)
    {
        var purchase = Inventory.Purchases.Find(p => p.SKU == sku);
        Inventory.Purchases.Remove(purchase);
        Later(() => ActionProductConsumed(purchase == null ? new BillingResult(BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED) : new BillingResult(BILLING_RESPONSE_RESULT_OK, purchase)));
    }

    private void Later(Action callback) => _pending.Enqueue(callback);

    private void Update()
    {
        for (int n = _pending.Count; n > 0; n--) _pending.Dequeue()();
    }
}

public class AndroidInventory
{
    // The products the store console lists, iap_1 to iap_5.
    public List<GoogleProductTemplate> Products { get; } = new[] { 0.99f, 4.99f, 9.99f, 19.99f, 49.99f }.Select((p, i) => new GoogleProductTemplate
        { SKU = "iap_" + (i + 1), Price = p, PriceCurrencyCode = "EUR", LocalizedPrice = p.ToString("0.00", CultureInfo.InvariantCulture) + " €" }).ToList();
    internal List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();

    public bool IsProductPurchased(string sku) => Purchases.Exists(p => p.SKU == sku);

    public GoogleProductTemplate GetProductDetails(string sku) => Products.Find(p => p.SKU == sku);

    // Any other product the game asks for is listed too, at one price.
    internal void Ask(string sku)
    {
        // Google Play gives no details for a SKU it does not list; this stub makes one up at 0.99
        // EUR instead.
        if (GetProductDetails(sku) == null)
            Products.Add(new GoogleProductTemplate { SKU = sku, Price = 0.99f, PriceCurrencyCode = "EUR", LocalizedPrice = "0.99 €" });
    }
}

public class BillingResult
{
    public BillingResult(int response, GooglePurchaseTemplate purchase = null) { Response = response; Purchase = purchase; }

    public int Response { get; }
    public bool IsSuccess => Response == AndroidInAppPurchaseManager.BILLING_RESPONSE_RESULT_OK;
    public GooglePurchaseTemplate Purchase { get; }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string LocalizedPrice;
    public float Price;
    public string PriceCurrencyCode;
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string OrderId;
    public string OriginalJson;
    public string Signature;
}
