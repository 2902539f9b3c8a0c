/*
 * Drives in-app purchases through the Android billing client. Init registers purchase and consume
 * handlers and connects; a successful connection requests product details, and their arrival marks
 * the shop initialized, consumes leftover owned products and publishes the product list. Purchase
 * sets processingPurchase and starts the buy; a successful purchase stores its receipt and is
 * consumed, and the consume callback raises EventConsumeProduct and clears the flag. A user
 * cancellation raises EventCancelPurchase.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Billing response code the client reports when the user backs out of a purchase.
    /// </summary>
    private const int BILLING_RESPONSE_USER_CANCELED = -1005;

    public delegate void InitProductInformations(List<GoogleProductTemplate> products);
    public delegate void ConsumeProduct(GooglePurchaseTemplate product);
    public delegate void CancelPurchase();

    /// <summary>
    /// Each event starts with an empty handler, so it can be raised without a null check.
    /// </summary>
    public static event InitProductInformations EventInitProductInformations = (List<GoogleProductTemplate> products) => { };
    public static event ConsumeProduct EventConsumeProduct = (GooglePurchaseTemplate product) => { };
    public static event CancelPurchase EventCancelPurchase = () => { };

    private static bool _shopInitialized = false;
    public static bool shopInitialized
    {
        get
        {
            return _shopInitialized;
        }
    }
    public static bool processingPurchase = false;


    public static void Init()
    {
        InitAndroidShop();
    }

    private static void InitAndroidShop()
    {
        // Register event handlers for various states.
        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
        AndroidInAppPurchaseManager.Client.Connect();
    }

    private static void OnProductPurchased(BillingResult result)
    {
        if (result.IsSuccess)
        {
            OnProcessingPurchasedProduct(result.Purchase);
        }
        else
        {
            // A failed purchase ends processing here; after a success the flag stays set until the
            // consume callback.
            processingPurchase = false;
        }

        if (!result.IsSuccess && result.Response == BILLING_RESPONSE_USER_CANCELED)
        {
            processingPurchase = false;
            EventCancelPurchase();
        }
    }

    private static void OnProductConsumed(BillingResult result)
    {
        if (result.IsSuccess)
        {
            EventConsumeProduct(result.Purchase);
        }

        processingPurchase = false;
        if (!result.IsSuccess && result.Response == BILLING_RESPONSE_USER_CANCELED)
        {
            EventCancelPurchase();
        }
    }

    private static void OnBillingConnected(BillingResult result)
    {
        // The setup handler unsubscribes itself, so it runs once per connect.
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.IsSuccess)
        {
            AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
            // This handler is added after the request call and removes itself when it runs.
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
        }
    }

    private static void OnRetrieveProductsFinished(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinished;

        if (result.IsSuccess)
        {
            _shopInitialized = true;
            UpdateStoreData();
            EventInitProductInformations(AndroidInAppPurchaseManager.Client.Inventory.Products);
        }
    }

    private static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        // An empty string is stored when the purchase has no JSON, so the key always holds a
        // string.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("iapReceipt",
            string.IsNullOrEmpty(purchase.OriginalJson) ? string.Empty : purchase.OriginalJson);

        AndroidInAppPurchaseManager.Client.Consume(purchase.SKU);
    }

    private static void UpdateStoreData()
    {
        // Owned products still unconsumed are consumed here; each consume ends in
        // OnProductConsumed, which raises EventConsumeProduct.
        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("com.torlerix.trucifyapp.iap01"))
        {
            AndroidInAppPurchaseManager.Client.Consume("com.torlerix.trucifyapp.iap01");
        }

        if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased("com.torlerix.trucifyapp.iap05"))
        {
            AndroidInAppPurchaseManager.Client.Consume("com.torlerix.trucifyapp.iap05");
        }
    }

    public static void Purchase(string sku, uint offerId = 0, int offerType = 0)
    {
        processingPurchase = true;
        AndroidInAppPurchaseManager.Client.Purchase(sku);
    }
}
