/*
 * Sign-in result: the base class reads the status, and this class wraps the signed-in account in a
 * User when the Java side provides one.
 */
using Huawei.Common;
using UnityEngine;

namespace Huawei.Results
{
    public class SignInResult : Result
    {
        public SignInResult(AndroidJavaObject data): base(data)
        {
            

            AndroidJavaObject userData = data.Call<AndroidJavaObject>("getSignInHuaweiId");

            // User stays null when Java returns no account, and ToString then prints an empty Id.
            if (userData != null)
            {
                User = new User(userData);
            }
        }

        public User User { get; private set; }

        public override string ToString()
        {
            return string.Format(
                "{0} \r\nId: {1}"
                , base.ToString()
                , User
            );
        }
    }
}
