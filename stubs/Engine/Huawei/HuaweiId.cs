// Stand-in for the Huawei mobile services plugin's account component: there are no Huawei services here, so sign-in is refused.
using UnityEngine;

public class HuaweiId : MonoBehaviour
{
    public void Connect() => Debug.LogWarning("HuaweiId: no Huawei mobile services on this device");
    public void SignIn() => Debug.LogWarning("HuaweiId: sign-in refused, no Huawei mobile services on this device");
    public void SignOut() => Debug.Log("HuaweiId: not signed in");
}
