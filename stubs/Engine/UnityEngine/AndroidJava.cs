// Stand-in for the engine (UnityEngine): the bridge to Java objects on Android; there is no Java runtime here, so a call answers the type's default.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default;
        public void Dispose() { }
    }
}
