/*
 * Wraps the Huawei Id and Pay components. ConnectId starts a chain: a connected Id connects Pay, a
 * connected Pay loads the configured product ids, and the loaded products go to OnGettingProducts.
 * Purchases, cancellations and pending transactions are passed on through the other static
 * actions. Each action is invoked with a null check, so nothing happens when nobody has
 * subscribed. On Start the component destroys the Id and Pay objects and then itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Huawei;
using Huawei.Results;
using UnityEngine;

public class HuaweiManager : SingletonMonobehaviour<HuaweiManager>
{
    public static Action<List<HuaweiProduct>> OnGettingProducts;
    public static Action<PayResultInfo>       OnPurchased;
    public static Action                      OnCancelPurchase;
    public static Action<List<PurchaseData>>  OnTransactionsToBuy;

    [SerializeField] private HuaweiId _huawaiId;
    [SerializeField] private HuaweiPay _huawaiPay;
    [SerializeField] private string _privateKey;
    [SerializeField] private List<string> _skus;

    private void Start()
    {
        Destroy(_huawaiId.gameObject);
        Destroy(_huawaiPay.gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Waits one second, initializes Pay with the serialized private key, then starts the Id
    /// connection chain.
    /// </summary>
    private IEnumerator Test()
    {
        yield return new WaitForSeconds(1);
        _huawaiPay.Initialize(_privateKey);
        ConnectId();
    }

    //INTERNAL

    protected void Log(string log, Color? color = null)
    {
        // With a color, the message is wrapped in a rich-text color tag holding the color as RGBA
        // hex; green gives "<color=#00FF00FF>". Without a color, the message is logged unchanged.
        log = color != null ? $"<color=#{ColorUtility.ToHtmlStringRGBA(color.Value)}>{log}</color>" : log;
        Debug.Log(log);
    }

    public void ConnectId()
    {
        Log("Connecting Id...");
        _huawaiId.Connect();
    }

    public void SignIn()
    {
        Log("Signing In..");
        _huawaiId.SignIn();
    }

    public void SignOut()
    {
        Log("Signing Out..");
        _huawaiId.SignOut();
    }

    public void ConnectPay()
    {
        Log("Connecting Pay...");
        _huawaiPay.Connect();
    }

    public void LoadProducts()
    {
        Log("Loading Products..");

        // Copies the serialized list into a new array, which is what is handed to Pay.
        var cc = _skus.Count;
        var skus = new string[cc];
        for (var i = 0; i < cc; i++)
        {
            skus[i] = _skus[i];
        }

        _huawaiPay.LoadProducts(skus);
    }

    public bool RewardCredited(string requestID) {
        return _huawaiPay.rewardRewarded(requestID);
    }

    public void Purchase(string id, uint offerId, int offerType)
    {
        Log($"Purchasing {id}");
        // Offer id and offer type are passed to Pay as decimal strings.
        _huawaiPay.Purchase(id, offerId.ToString(), offerType.ToString());
    }

    public void LoadTransactions()
    {
        Log("LoadTransactions");
        _huawaiPay.LoadTransactions();
    }

    //CALLBACKS

    private void OnIdConnected()
    {
        Log("OnIdConnected", Color.green);
        ConnectPay();
    }

    /// <summary>
    /// A failed Id connection restarts the game through InfoManager, whereas a failed Pay
    /// connection is only logged.
    /// </summary>
    private void OnIdConnectionFailed(ConnectionResult result)
    {
        Log($"OnIdConnectionFailed: {result}");
        InfoManager.OnRestartGame();
    }

    private void OnIdConnectionSuspended(int result)
    {
        Log($"OnIdConnectionSuspended: {result}", Color.yellow);
    }

    private void OnSignIn(SignInResult result)
    {
        Log($"OnSignIn: {result}", Color.green);
        // Status code 0 marks a successful sign-in, and only then is Pay connected.
        if (result.Status.Code == 0)
        {
            ConnectPay();
        }
    }

    private void OnSignOut(SignOutResult result)
    {
        Log($"OnSignOut: {result}", Color.green);
    }

    private void OnSignOutError(ErrorCode result)
    {
        Log($"OnSignOutError: {result}", Color.red);
    }

    private void OnSignInError(ErrorCode result)
    {
        Log($"OnSignInError: {result}", Color.red);
    }

    private void OnPayConnected()
    {
        Log("OnPayConnected", Color.green);
        LoadProducts();
    }

    private void OnPayConnectionFailed(ConnectionResult result)
    {
        Log($"OnPayConnectionFailed: {result}");
    }

    private void OnPayConnectionSuspended(int result)
    {
        Log($"OnPayConnectionSuspended: {result}", Color.yellow);
    }

    private void OnProductsLoaded(HuaweiProduct[] products)
    {
        Log($"OnProductsLoaded: {products.Length} products", Color.green);
        var list = products.ToList();

        foreach (var p in products)
        {
            Log(p.ToString());
        }

        OnGettingProducts?.Invoke(list);
    }

    private void OnProductsLoadedError(ErrorCode error)
    {
        Log($"OnProductsLoadedError: {error}", Color.red);
    }

    private void OnPurchaseSuccess(PayResultInfo result)
    {
        // Logged as an error, so GameInitializer's log hook reports it like any other error while
        // that hook is registered.
        Debug.LogError($"OnPurchaseSuccess: {result}");
        OnPurchased?.Invoke(result);
    }

    private void OnPurchaseError(ErrorCode error)
    {
        Debug.LogError($"OnPurchaseError: {error}");
        // A purchase error reaches subscribers only as a cancellation, without the error code.
        OnCancelPurchase?.Invoke();
    }

    private void OnLoadedTransactions(List<PurchaseData> transactions)
    {
        // A null list yields an empty pending list, so subscribers always get a list. Every
        // transaction is logged, but only those with Status 0 are passed on.
        var pending = new List<PurchaseData>();
        if (transactions == null)
        {
            OnTransactionsToBuy?.Invoke(pending);
            return;
        }
        foreach (var transaction in transactions)
        {
            var mess = "#PurchaseData# \n";
            mess += $"IAP: {transaction.Iap} \n";
            mess += $"REQUEST ID: {transaction.RequestID} \n";
            mess += $"STATUS: {transaction.Status} \n";
            mess += $"SIGN: {transaction.sign} \n";
            mess += $"OFFER ID: {transaction.offerID} \n";
            mess += $"OFFER TYPE: {transaction.offerType} \n";

            Debug.Log(mess);
            if (transaction.Status == 0)
            {
                pending.Add(transaction);
            }
        }

        OnTransactionsToBuy?.Invoke(pending);
    }

    protected override void CleanUp() {}
}
