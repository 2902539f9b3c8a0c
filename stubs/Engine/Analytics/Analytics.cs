// Stand-in for the engine's analytics service (UnityEngine.Analytics): events are printed to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
        }

        /// <summary>
        /// Ignores the receipt and signature, which Unity Analytics sends along with the
        /// transaction.
        /// </summary>
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Console.WriteLine("Analytics: transaction " + productId + " " + amount + " " + currency);
        }
    }
}
