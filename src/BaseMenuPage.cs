using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Collections;

// Stores all the data about a page that we want to go back to.
public class PreviousPageValues
{
    public string previousPageAssetBundle; // The name of the asset bundle that we want to go back to
    public string previousPageName; // The name of the specific page we want to go back to

    // Constructor
    public PreviousPageValues(string assetBundleName, string pageName)
    {
        previousPageAssetBundle = assetBundleName;
        previousPageName = pageName;
    }
}

// Base class for all the different pages in the game.
public class BaseMenuPage<T> : SingletonMonobehaviour<T>, IPage where T : BaseMenuPage<T>
{
    private string m_pageAssetBundle; // The name of the asset bundle that this page is in
    private string m_pageName; // The specific name of the page

    private PreviousPageValues m_previousPage; // Contains information about which page to go back to in a backwards transition

    public AnimationClip startAnimation;
    public AnimationClip endAnimation;

    private List<string> assetbundlesToUnload = new List<string>();

    //--------- IPAGE INTERFACE ------------//

    public PreviousPageValues previousPage
    {
        get
        {
            return m_previousPage;
        }
        set
        {
            m_previousPage = value;
        }
    }

    public string pageAssetBundle
    {
        get
        {
            return m_pageAssetBundle;

        }
        set
        {
            m_pageAssetBundle = value;
        }
    }

    public string pageName
    {
        get
        {
            return this.m_pageName;
        }

        set
        {
            m_pageName = value;
        }
    }

    // Returns true if we want to allow the user to go backwards from this page in history
    public virtual bool allowBackToPreviousPage
    {
        get
        {
            // Subclasses may override this to block going back even when history exists.
            return previousPage != null;
        }

    }

    // Returns true if this page's asset bundle should be unloaded after a transition away from this page
    public virtual bool unloadAssetBundleWhenLeaving
    {
        get
        {
            return true;
        }
    }

    public GameObject getAttachedObject()
    {
        if (this.gameObject != null)
        {
            return gameObject;
        }

        return null;
    }

    // Relay functions for page coroutine handling (because the page loader is not a mono behaviour, and therefore it can't call start co routine directly
    public object StartPageCoroutine(System.Collections.IEnumerator enumerator)
    {
        return StartCoroutine(enumerator);
    }

    public IEnumerator DeactivatePage()
    {
        yield return new WaitForSeconds(0.1f);

        // Without an end clip, the start clip is sampled backwards from its end.
        if (endAnimation == null)
        {
            if (startAnimation != null)
            {
                float animationDuration = startAnimation.length;

                // The this != null check stops sampling once the page object has been destroyed
                // mid-animation.
                while (animationDuration > 0 && this != null)
                {
                    startAnimation.SampleAnimation(this.gameObject, animationDuration);
                    animationDuration -= Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                if (this != null)
                {
                    startAnimation.SampleAnimation(this.gameObject, 0);
                }
            }
        }
        else
        {
            float animationDuration = 0;
            // Time advances by frame delta, so the loop stops short of the clip end, e.g. a 0.5s
            // clip at 0.016s frames ends near 0.496s.
            while (animationDuration < endAnimation.length)
            {
                endAnimation.SampleAnimation(this.gameObject, animationDuration);
                animationDuration += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // This final sample pins the exact last pose.
            endAnimation.SampleAnimation(this.gameObject, endAnimation.length);
        }
    }

    public IEnumerator ActivatePage()
    {
        // Arriving from PortalPage is not counted as an open.
        if (PageLoader.previousPageName != "PortalPage")
        {
            // The counter key is the page name plus "opened", so "Shop" is stored as "Shopopened".
            ObscuredPrefs.SetInt(pageName + "opened", ObscuredPrefs.GetInt(pageName + "opened") + 1);
        }

        if (startAnimation != null)
        {
            float animationDuration = startAnimation.length;

            while (animationDuration > 0.00f && this != null)
            {
                // Plays forward as length minus remaining time, e.g. 1s clip with 0.25s left
                // samples 0.75s.
                startAnimation.SampleAnimation(this.gameObject, startAnimation.length - animationDuration);
                animationDuration -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            if (this != null)
            {
                // This closing sample lands exactly on the final pose.
                startAnimation.SampleAnimation(this.gameObject, startAnimation.length);
            }
        }

        //enable the graphicsRaycaster.
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = true;

        yield break;
    }

    // Transition backwards in history
    public void LoadPreviousPage()
    {
        // Don't do anything if no history
        if (m_previousPage == null || !allowBackToPreviousPage || PageLoader.ActiveTransition || NetworkResponseManager.isGuiLocked())
        {
            // Back requests are ignored during an active transition or while the GUI is locked.
            return;
        }

        // Run any custom actions associated with the backwards transition
        OnLoadPreviousPage();

        // Load the previous page
        PageLoader.LoadPage(m_previousPage.previousPageAssetBundle, m_previousPage.previousPageName);
    }

    /// <summary>
    /// Hook runs before the previous page starts loading.
    /// </summary>
    protected virtual void OnLoadPreviousPage()
    {
    }

    public void AddAssetbundleToUnloadList(string abName)
    {
        // Duplicates are skipped so each bundle is unloaded once.
        if (!assetbundlesToUnload.Contains(abName))
        {
            assetbundlesToUnload.Add(abName);
        }
    }

    void OnDisable()
    {
        // Page coroutines are stopped before any bundles are unloaded.
        StopAllCoroutines();
        for (int i = 0; i < assetbundlesToUnload.Count; i++)
        {
            AssetBundleDownloader.Unload(assetbundlesToUnload[i], true);
        }
        // The list starts empty again, so bundles must be re-added after re-enabling.
        assetbundlesToUnload.Clear();
    }

}
