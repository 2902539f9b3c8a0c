// Stand-in for the Huawei mobile services plugin's payment component: there are no Huawei services here, so nothing is paid.
using UnityEngine;

public class HuaweiPay : MonoBehaviour
{
    public void Initialize(string privateKey) { }
    public void Connect() => Debug.LogWarning("HuaweiPay: no Huawei mobile services on this device");
    public void LoadProducts(string[] skus) => Debug.LogWarning("HuaweiPay: no products, no Huawei mobile services on this device");
    public void Purchase(string id, string offerId, string offerType) => Debug.LogWarning("HuaweiPay: purchase of " + id + " refused, unpaid");
    public void LoadTransactions() => Debug.Log("HuaweiPay: no transactions");
    /// <summary>Nothing is paid, so no reward is credited.</summary>
    public bool rewardRewarded(string requestID) => false;
}

/// <summary>Stand-in for the plugin's product description; the stand-in store lists none.</summary>
public class HuaweiProduct { }

/// <summary>Stand-in for the plugin's connection result, which the game only prints.</summary>
public class ConnectionResult { }
