/*
 * Sign-out result that carries only the status read by Result.
 */
using UnityEngine;

namespace Huawei.Results
{
    public class SignOutResult : Result
    {
        public SignOutResult(AndroidJavaObject data): base(data)
        {
        }
    }
}
