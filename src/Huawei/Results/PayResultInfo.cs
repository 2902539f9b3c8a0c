/*
 * Copies a Java payment result into read-only C# properties, calling one Java getter per field in
 * the constructor. Every field except the integer return code is kept as the string Java returns,
 * including amount and time, with no parsing.
 */
using Huawei.Common;
using UnityEngine;

namespace Huawei.Results
{
    public class PayResultInfo
    {
        public PayResultInfo(AndroidJavaObject data)
        {
            ReturnCode = data.Call<int>("getReturnCode");
            ErrorMessage = data.Call<string>("getErrMsg");
            OrderId = data.Call<string>("getOrderID");
            Amount = data.Call<string>("getAmount");
            Currency = data.Call<string>("getCurrency");
            Country = data.Call<string>("getCountry");
            Time = data.Call<string>("getTime");
            WithholdId = data.Call<string>("getWithholdID");
            RequestId = data.Call<string>("getRequestId");
            UserName = data.Call<string>("getUserName");
            Sign = data.Call<string>("getSign");
        }

        public int ReturnCode { get; private set; }

        public string ErrorMessage { get; private set; }

        public string OrderId { get; private set; }

        public string Amount { get; private set; }

        public string Currency { get; private set; }

        public string Country { get; private set; }

        public string Time { get; private set; }

        public string WithholdId { get; private set; }
        public string RequestId { get; private set; }
        public string UserName { get; private set; }
        public string Sign { get; private set; }

        public override string ToString()
        {
            // Amount and currency print together after the "Price" label, for example "Price: 9.99
            // EUR". Country, time, withhold ID, request ID and user name are omitted.
            return string.Format(
                "ReturnCode: {0}, ErrorMessage: {1}, OrderId: {2}, Price: {3} {4}, Sign: {5}"
                , ReturnCode
                , ErrorMessage
                , OrderId
                , Amount
                , Currency
                , Sign
            );
        }
    }
}
