/*
 * Base for the sign-in and sign-out results. The constructor wraps the Java result's status object
 * in a Status, and ToString prints only that status.
 */
using Huawei.Common;
using UnityEngine;

namespace Huawei
{
    public class Result
    {
        public Result(AndroidJavaObject data)
        {
            Status = new Status(data.Call<AndroidJavaObject>("getStatus"));
        }

        public Status Status
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format(
                "Status: {0}"
                , Status
            );
        }

    }
}
