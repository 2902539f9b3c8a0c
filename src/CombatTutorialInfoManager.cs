using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// One popup at a time is tracked: showing a new popup replaces the static instance and the accept
/// callback, so two open popups share whichever callback was set last.
/// </summary>
public class CombatTutorialInfoManager : MonoBehaviour {

    public Text infoText;   // the text, located in the info_Box
    public Text infoHeader; // the header in the info_Box
    public RawImage infoImage;    // the image in the info_Box

    [SerializeField]
    private Button _acceptButton;
    [SerializeField]
    private Button _continueButton;

    public delegate void CombatTutorialAcceptDelegate();
    /// <summary>
    /// Static, so it survives the popup being destroyed and is overwritten by every ShowPopUp or
    /// ShowMultiplePopup call; passing no callback clears it.
    /// </summary>
    private static CombatTutorialAcceptDelegate OnAcceptEvent;

    
    private Data _data;

    /// <summary>
    /// Paging state for a multi-page popup; max is the last valid index, not the count, so three
    /// headers give max 2.
    /// </summary>
    public struct Data
    {
        public int current;
        public int max;
        public string[] header;
        public string[] info;
        public Texture2D[] texture;

        public Data(int current, int max, string[] header, string[] info, Texture2D[] texture)
        {
            this.current = current;
            this.max = max;
            this.header = header;
            this.info = info;
            this.texture = texture;
        }
    }

    private static CombatTutorialInfoManager _infoManager;

    /// <summary>
    /// method to show a popup window with custom information
    /// </summary>
    public static void ShowPopUp(string header, string info, Texture2D texture, CombatTutorialAcceptDelegate onAccept = null)
    {
        // Replaces any earlier callback, including with null when onAccept is omitted.
        OnAcceptEvent = onAccept;

        // Get the Canvas object in the scene
        GameObject canvasReference = GameObject.Find("Canvas");


        // The prefab is loaded from a Resources folder by name; renaming or moving it makes Load
        // return null and Instantiate throw.
        GameObject cInstance = Instantiate(Resources.Load<GameObject>("CombatTutorialPopup"));
        _infoManager = cInstance.GetComponent<CombatTutorialInfoManager>();

        // Reparenting under the canvas changes the scale and z the prefab carries, so both are
        // reset right after.
        _infoManager.transform.SetParent(canvasReference.transform);
        _infoManager.transform.localScale = Vector3.one;
        _infoManager.transform.localPosition = new Vector3(_infoManager.transform.localPosition.x, _infoManager.transform.localPosition.y, 0f);

        // Zero offsets on both corners stretch the popup to fill its parent, assuming its anchors
        // span the parent.
        _infoManager.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        _infoManager.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);


        // Starting the coroutine before SetActive relies on the prefab already being active; Unity
        // refuses to start coroutines on an inactive object.
        _infoManager.StartCoroutine(_infoManager.AnimatePopupBox(2f));
        _infoManager.gameObject.SetActive(true);


        // get the data and ui elements and update them with the new values
        _infoManager.infoHeader.text = Localization.Get(header);
        _infoManager.infoText.text = Localization.Get(info);
        _infoManager.infoImage.texture = texture;
        
        // Resizes the image to the texture's pixel size; with a null texture the image keeps a
        // default size.
        _infoManager.infoImage.SetNativeSize();
    }

    /// <summary>
    /// method to show a popup with different headers, infos and textures on each popup
    /// </summary>
    public static void ShowMultiplePopup(string[] header, string[] info, Texture2D[] texture, CombatTutorialAcceptDelegate onAccept = null)
    {
        // Same callback rule as ShowPopUp: the previous callback is dropped.
        OnAcceptEvent = onAccept;
        // Get the Canvas object in the scene
        GameObject canvasReference = GameObject.Find("Canvas");


        GameObject cInstance = Instantiate(Resources.Load<GameObject>("CombatTutorialMultiplePopup"));
        _infoManager = cInstance.GetComponent<CombatTutorialInfoManager>();

        _infoManager.transform.SetParent(canvasReference.transform);
        _infoManager.transform.localScale = Vector3.one;
        _infoManager.transform.localPosition = new Vector3(_infoManager.transform.localPosition.x, _infoManager.transform.localPosition.y, 0f);


        // Stretches the popup area
        _infoManager.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        _infoManager.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);

        _infoManager.StartCoroutine(_infoManager.AnimatePopupBox(2f));
        _infoManager.gameObject.SetActive(true);

        // All three arrays are indexed in step, so they must have the same length; an empty header
        // array makes max -1 and the index 0 reads below throw.
        _infoManager._data = new Data(0, header.Length-1, header, info, texture);

        _infoManager.infoHeader.text = Localization.Get(header[0]);
        _infoManager.infoText.text = Localization.Get(info[0]);
        _infoManager.infoImage.texture = texture[0];

        _infoManager.infoImage.SetNativeSize();
    }


    /// <summary>
    /// method for Button to change the popup to the next info
    /// </summary>
    public void OnContinueClicked()
    {
        // Index advances before the check, so the continue button hides when the last page is
        // shown, and the accept button takes over.
        _data.current++;

        // With a single page max is 0 and current becomes 1 on the first click, so the equality
        // never holds and the next read runs past the arrays.
        if (_data.current == _data.max)
        {
            _continueButton.gameObject.SetActive(false);
            _acceptButton.gameObject.SetActive(true);
        }

        _infoManager.infoHeader.text = Localization.Get(_data.header[_data.current]);
        _infoManager.infoText.text = Localization.Get(_data.info[_data.current]);
        _infoManager.infoImage.texture = _data.texture[_data.current];


        _infoManager.infoImage.SetNativeSize();
    }

    /// <summary>
    /// method for the accept button
    /// </summary>
    public void OnButtonClicked()
    {
        // The callback is shared static state; it may belong to a newer popup if another was
        // opened meanwhile.
        if (OnAcceptEvent != null)
        {
            OnAcceptEvent();
        }
    }

    /// <summary>
    /// Animates the Popup (if exsists) on the animation speed by calling SampleAnimation on a specific point in the Animation per frame
    /// </summary>
    /// <param name="speed">Speed of the animation, to close the popup faster than the animation plays out, standard is 1f</param>
    private IEnumerator AnimatePopupBox(float speed = 1.0f)
    {
        // measure the local playing time
        float animationStartTime = Time.realtimeSinceStartup;
        // Real time rather than scaled time, so the popup still animates while the game is paused
        // via timeScale.
        float localAnimationTime = 0.0f;

        // local loop variable for the enumerator
        while (localAnimationTime <= GetComponent<Animation>().clip.length)
        {
            // convert the time to the speed multiplier
            localAnimationTime = (Time.realtimeSinceStartup - animationStartTime) * speed;

            // play the animation at the specific second
            GetComponent<Animation>().clip.SampleAnimation(gameObject, localAnimationTime);
         
            // Loop stops once the sampled time passes the clip length, so the last frame sampled
            // may lie slightly beyond the end; at speed 2 a 1 second clip runs for about half a
            // second.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Calls AnimateClosePoputBox which plays the animation back
    /// </summary>
    public void ClosePopupBox()
    {
        // Runs twice as fast as the clip's own length.
        StartCoroutine(AnimateClosePopupBox(2f));
    }

    /// <summary>
    /// Animates the closing Popup (if exsists) on the animation speed by calling SampleAnimation on a specific point in the Animation per frame
    /// </summary>
    /// <param name="speed">Speed of the animation, to close the popup faster than the animation plays out, standard is 1f</param>
    private IEnumerator AnimateClosePopupBox(float speed = 1.0f)
    {
        // measure the local playing time
        float animationStartTime = Time.realtimeSinceStartup;
        float localAnimationTime = 0.0f;

        // local loop variable for the enumerator
        while (localAnimationTime <= GetComponent<Animation>().clip.length)
        {
            // convert the time to the speed multiplier
            localAnimationTime = (Time.realtimeSinceStartup - animationStartTime) * speed;

            // play the animation backwards, it has to stay at the end point
            GetComponent<Animation>().clip.SampleAnimation(gameObject, GetComponent<Animation>().clip.length - localAnimationTime);
            yield return new WaitForEndOfFrame();
        }
        // The popup object is destroyed only after the reverse sampling ends, which also ends this
        // coroutine.
        Destroy(gameObject);
    }
    
}
