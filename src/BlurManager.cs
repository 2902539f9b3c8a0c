/*
 * Manages a single full-screen blur overlay built from a prefab under the object named
 * "PopupCanvas", and tracks whether blur is active. The static ActivateBlur, DeactivateBlur and
 * Active methods all go through the singleton instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurManager : SingletonMonobehaviour<BlurManager>
{
	public Texture2D tmpTex;
    public RawImage image = null;

    [SerializeField]
    private GameObject _blurGO;

    private bool blurActive = false;

    protected override void Init()
    {
    }

    /// <summary>
    /// Any earlier overlay is destroyed first, so repeated calls leave at most one overlay. Without
    /// an assigned prefab it returns before touching blurActive.
    /// </summary>
    private void LoadBlur()
    {
        if (_blurGO == null)
            return;

        if (image != null)
            Destroy(image.gameObject);

        blurActive = true;

        image = Instantiate(_blurGO).GetComponent<RawImage>();
        image.transform.SetParent(GameObject.Find("PopupCanvas").transform);
        // Zero offsets stretch the overlay over its parent's rect, and the z and scale resets undo
        // what reparenting with the world position kept can leave behind.
        image.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        image.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        image.transform.localPosition = new Vector3(image.transform.localPosition.x, image.transform.localPosition.y, 0);
        image.transform.localScale = Vector3.one;
    }

    public static bool Active()
    {
        // The null check lets callers ask before any instance exists; ActivateBlur and
        // DeactivateBlur expect one to be present.
        return SingletonMonobehaviour<BlurManager>.Instance != null && SingletonMonobehaviour<BlurManager>.Instance.blurActive;
    }

    public static void ActivateBlur()
    {
        SingletonMonobehaviour<BlurManager>.Instance.LoadBlur();
    }

    public static void DeactivateBlur()
    {
        SingletonMonobehaviour<BlurManager>.Instance.blurActive = false;
        if (SingletonMonobehaviour<BlurManager>.Instance.image != null)
            Destroy(SingletonMonobehaviour<BlurManager>.Instance.image.gameObject);
    }
}
