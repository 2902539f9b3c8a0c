/*
 * Wraps a Java purchase-data object from the Android plugin. The constructor reads every field
 * once through its Java getter, so later reads stay on the C# side. Only the constructor sets the
 * properties.
 */
using UnityEngine;

namespace Huawei
{
    public class PurchaseData
    {
        public PurchaseData(AndroidJavaObject data)
        {
            Iap = data.Call<string>("getIap");
            RequestID = data.Call<string>("getRequestID");
            Debug.Log("reguestID Unity " + RequestID);
            Status = data.Call<long>("getStatus");
            offerID = data.Call<string>("getOfferID");
            offerType= data.Call<string>("getOfferType");
            sign= data.Call<string>("getSign");

        }

        public string Iap { get; private set; }
       

        public string RequestID { get; private set; }

        public long Status { get; private set; }
        public string sign { get; private set; }
        public string offerID { get; private set; }
        public string offerType { get; private set; }

        /// <summary>
        /// Only the iap, request ID and status are printed. The offer and sign fields are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "iap: {0}, RequestID: {1}, Status: {2}"
                , Iap
                , RequestID
                , Status
            );
        }
    }
}
