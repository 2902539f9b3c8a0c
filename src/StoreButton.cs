/*
 * Opens this app's store page through a market URL built from the application identifier.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class StoreButton : MonoBehaviour
{
    public void OnClick()
    {
        string url = null;
        url = string.Format("market://details?id={0}", Application.identifier);

        Application.OpenURL(url);
    }
}
