/*
 * Blurs and tints the main camera while waiting for the server's response to a given RPC type, and
 * removes both effects when that type's receive event fires. Only one type is remembered, so a
 * second call before the response overwrites it.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraManager
{
	private static FL_RPCTYPE rpcType;

	public static void OnWaitForServer (FL_RPCTYPE rpc)
	{
		Camera.main.GetComponent<Blur>().enabled = true;
		Camera.main.GetComponent<ColorCorrectionCurves>().enabled = true;
		NetworkResponseManager.GetReceivedEvent(rpc).GenericReceivedEvent += OnDisableWait;
		rpcType = rpc;
	}

	private static void OnDisableWait (int value)
	{
		Camera.main.GetComponent<Blur>().enabled = false;
		Camera.main.GetComponent<ColorCorrectionCurves>().enabled = false;
		// Unsubscribes using the stored type, so the handler fires only once per wait.
		NetworkResponseManager.GetReceivedEvent(rpcType).GenericReceivedEvent -= OnDisableWait;
	}
}
