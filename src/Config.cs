/*
 * Static client settings; SetClientType always sets the Android asset bundle type, and
 * clientTarget and version are plain static values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Config
{
    public static ASSETBUNDLE_TYPE clientType;
    public static int clientTarget;
    public static void SetClientType()
    {
        clientType = ASSETBUNDLE_TYPE.ASSETBUNDLE_TYPE_ANDROID;
    }

    public static int version = 23;
}
