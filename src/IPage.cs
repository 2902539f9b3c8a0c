using System.Collections;
using UnityEngine;

/// <summary>
/// Pages are currently defined to be within the game but are not built to be game-states(example, login state) buts asset bundles(like a radar)
/// </summary>
public interface IPage
{
    /// <summary>
    /// The name of the assetbundle which is necessary to (de)atcivate this page
    /// Example, radar needs "MAIN_MENU_RADAR" asset bundle to (de)activate
    /// </summary>
    string pageAssetBundle { get; set; }

    /// <summary>
    /// The name of the page (also the name of the root object in the gameobject prefab for the page)
    /// </summary>
    string pageName { get; set; }

    /// <summary>
    /// The previous page, so that you can navigate back
    /// </summary>
    PreviousPageValues previousPage { get; set; }

    /// <summary>
    /// Is a back button allowed which points to the previous page?
    /// </summary>
    bool allowBackToPreviousPage { get; }

    /// <summary>
    /// Should this page release it's assetbundle after don't using it anymore (highly recommended for performance issues)
    /// </summary>
    bool unloadAssetBundleWhenLeaving { get; }

    /// <summary>
    /// Getter, returns the gameobject to which the inheriting page is attached
    /// </summary>
    GameObject getAttachedObject();

    /// <summary>
    /// Is called when the page is activated
    /// </summary>
    IEnumerator ActivatePage();

    /// <summary>
    /// Is called when the page is deactivated
    /// </summary>
    IEnumerator DeactivatePage();

    /// <summary>
    /// Starts a coroutine on behalf of the page
    /// </summary>
    /// <param name="enumerator">Coroutine to start</param>
    object StartPageCoroutine(IEnumerator enumerator);
}
