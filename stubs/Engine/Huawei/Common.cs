// Stand-in for the Huawei mobile services plugin's Huawei.Common types, read from the Java result objects.
using UnityEngine;

namespace Huawei.Common
{
    public class Status
    {
        public Status(AndroidJavaObject data) { Code = data.Call<int>("getStatusCode"); }

        public int Code { get; private set; }

        public override string ToString() => "Code: " + Code;
    }

    public class User
    {
        public User(AndroidJavaObject data) { DisplayName = data.Call<string>("getDisplayName"); }

        public string DisplayName { get; private set; }

        public override string ToString() => DisplayName;
    }
}
