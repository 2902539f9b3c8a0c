/*
 * Recovers from a failed asset bundle download by destroying the app's persistent singletons and
 * canvases, unloading every bundle without touching loaded assets, calling FusionMaster cleanup
 * and then loading scene 0 from scratch.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AssetBundleDownloadError : MonoBehaviour
{

    public void OnRestart()
    {
		// Each object is checked before Destroy because any of these singletons or named objects
		// may not exist when the error screen appears.
		if (Utility.Instance)
        Destroy(Utility.Instance.gameObject);
		if (AudioManager.Instance)
        Destroy(AudioManager.Instance.gameObject);
		GameObject generator = GameObject.Find("RPCGenerator");
		if (generator)
			Destroy(generator);
		if (DebugWindowManager.Instance)
        Destroy(DebugWindowManager.Instance.gameObject);
		if (PopUpCanvas.Instance)
        Destroy(PopUpCanvas.Instance.gameObject);
		GameObject borderCanvas = GameObject.Find("BorderCanvas");
		if (borderCanvas)
			Destroy(borderCanvas);
		if (MainMenuHolder.Instance)
			Destroy(MainMenuHolder.Instance.gameObject);
        AssetBundleDownloader.UnloadAllAssetBundles(false);
        FusionMaster.Cleanup();
        SceneManager.LoadScene(0);
    }
}
