/*
 * Filters a configured list of tutorial popups by trigger and page, and shows them one at a time
 * in a paged window. TutorialPopupManager returns matching TutorialPopup entries sorted by
 * priority. TutorialPopupVisualization keeps such a list and a current index in static fields,
 * loads its prefab from an asset bundle and fills the window for the entry at that index. Paging
 * and closing both write an ObscuredPrefs flag under "TutorialPopup" plus the tutorial ID, and
 * GetPopupsForPage leaves out any popup whose flag is set.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so entries can be edited in the inspector; tutorialID forms the ObscuredPrefs key
/// that records the popup as dismissed.
/// </summary>
[System.Serializable]
public class TutorialPopup
{
    public POPUPTRIGGER trigger;
    public Texture2D image;
    public string header = string.Empty;
    public string body = string.Empty;
    public int tutorialID;
    public string attachedToPage = string.Empty;
    /// <summary>
    /// Lower values sort first in the lists the manager returns.
    /// </summary>
    public int priority;
    public CRAFTING_INGREDIENT_TYPE craftingType;
    public string customPageName;

    /// <summary>
    /// A new entry starts with trigger NONE and an invalid crafting type until it is configured.
    /// </summary>
    public TutorialPopup()
    {
        header = string.Empty;
        body = string.Empty;
        image = null;
        attachedToPage = string.Empty;
        trigger = POPUPTRIGGER.NONE;
        craftingType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_INVALIDE;
        customPageName = string.Empty;
    }
}

public class TutorialPopupManager : MonoBehaviour
{
    //need to be public so unity can serialize->assetbundle
    public List<TutorialPopup> tutorialPopups;
    /// <summary>
    /// Static list read by both query methods; it must be filled before either runs, since the
    /// loops read its Count without a null check.
    /// </summary>
    static List<TutorialPopup> m_tutorialPopups;
    static void OnSoftCurrencyChange(int value)
    {
        if (RPC_LS_ClientDatabaseInit.instance == null || GamestateManager.activestate != GAMESTATE.MAINMENU)
            return;
    }

    static void OnLoginCheck()
    {
        if (ObscuredPrefs.HasKey("accountID"))
        {
        }
    }

    public static void Init()
    {
        // Calling Init more than once adds the same handler again.
        GamestateManager.GetGamestateEvent(GAMESTATE.LOGINCHECK).EventGamestateChange += OnLoginCheck;
    }

    public static List<TutorialPopup> GetPopupsForPage(string pageName, POPUPTRIGGER trigger)
    {
        List<TutorialPopup> temp = new List<TutorialPopup>();
        for (var i = 0; i < m_tutorialPopups.Count; i++)
        {
            if (m_tutorialPopups[i].trigger == trigger &&
            m_tutorialPopups[i].attachedToPage == pageName &&
            ObscuredPrefs.GetBool("TutorialPopup" + m_tutorialPopups[i].tutorialID.ToString()) == false)
            {
                temp.Add(m_tutorialPopups[i]);
            }
        }
        // OrderBy is a stable sort, so priorities 3, 1, 1 come out as 1, 1, 3 with the two 1s in
        // their original order.
        temp = temp.OrderBy(element => element.priority).ToList();

        return temp;
    }

    /// <summary>
    /// Unlike GetPopupsForPage, this matches on trigger alone and ignores both attachedToPage and
    /// the ObscuredPrefs flag.
    /// </summary>
    public static List<TutorialPopup> GetGlobalPopups(POPUPTRIGGER trigger)
    {
        List<TutorialPopup> temp = new List<TutorialPopup>();
        for (var i = 0; i < m_tutorialPopups.Count; i++)
        {

            if (m_tutorialPopups[i].trigger == trigger)
            {
                temp.Add(m_tutorialPopups[i]);
            }
        }
        temp = temp.OrderBy(element => element.priority).ToList();

        return temp;
    }
}
public class TutorialPopupVisualization : MonoBehaviour
{
    /// <summary>
    /// OnUpdatePopup writes to this shared object, not to the object it is called on.
    /// </summary>
    private static TutorialPopupVisualization instance;
    /// <summary>
    /// Static, so only one list and index exist at a time.
    /// </summary>
    private static List<TutorialPopup> popupValues;
    private static int activeTutorial = 0;
    public RawImage image;
    public Text header;
    public Text body;
    public Button backButton;
    public Button forwardButton;
    public Text count;
    /// <summary>
    /// An empty list returns early and keeps any earlier list and index.
    /// </summary>
    public static void InstantiatePopup(List<TutorialPopup> popupValues)
    {
        if (popupValues.Count == 0)
            return;
        TutorialPopupVisualization.popupValues = popupValues;
        activeTutorial = 0;
    }

    static IEnumerator OnInstantiatePopup(TutorialPopup popupValues)
    {
        GameObject tmp =null;
        // Waits for the download through GameInitializer, so tmp is assigned by the callback
        // before it is used below.
        yield return SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("tutorialpopups.core", "TutorialPopupVisualization", (GameObject result) => { tmp = result; }));
        tmp = Instantiate(tmp);
        instance = tmp.GetComponent<TutorialPopupVisualization>();
        // Parents the window under the active menu page; the scale, z and offset resets then
        // stretch it to fill that parent.
        tmp.transform.SetParent(PageLoader.activeMenu.getAttachedObject().transform);
        tmp.transform.localScale = Vector3.one;
        tmp.transform.localPosition = new Vector3(tmp.transform.localPosition.x, tmp.transform.localPosition.y, 0);
        tmp.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        tmp.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        instance.OnUpdatePopup(popupValues);
        AudioManager.PlayAudio(SFXFILES.POPUPOPEN);

    }

    /// <summary>
    /// The parameter shadows the static list, which is reached through the class name; the static
    /// list and index must already be set.
    /// </summary>
    public void OnUpdatePopup(TutorialPopup popupValues)
    {
        instance.image.texture = popupValues.image;
        instance.image.SetNativeSize();
        instance.header.text = Localization.Get(popupValues.header);
        instance.body.text = Localization.Get(popupValues.body);
        // With 3 entries, index 0 disables back and index 2 disables forward.
        instance.backButton.interactable = (activeTutorial > 0);
        instance.forwardButton.interactable = (activeTutorial < TutorialPopupVisualization.popupValues.Count - 1);
        // The counter is one-based: index 1 of 3 gives "2/3".
        instance.count.text = (activeTutorial + 1).ToString() + "/" + TutorialPopupVisualization.popupValues.Count.ToString();

    }


    public void OnClosePopup()
    {
        AudioManager.PlayAudio(SFXFILES.POPUPCLOSE);

        instance = null; 
        // Flags only the entry on screen; entries paged past were already flagged by
        // OnChangeTutorial.
        ObscuredPrefs.SetBool("TutorialPopup" + popupValues[activeTutorial].tutorialID.ToString(), true);
        Destroy(gameObject);

    }

    public void OnChangeTutorial(int changeCount)
    {
        // With 3 entries at index 2, a change of +1 gives 3, which is past the last index, so
        // nothing happens.
        if (activeTutorial + changeCount < 0 || activeTutorial + changeCount > popupValues.Count - 1)
            return;

        // Flags the entry being left before moving, so every entry paged through is recorded.
        ObscuredPrefs.SetBool("TutorialPopup" + popupValues[activeTutorial].tutorialID.ToString(), true);
        activeTutorial = activeTutorial + changeCount;
        OnUpdatePopup(popupValues[activeTutorial]);
    }
 
}
