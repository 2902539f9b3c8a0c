/*
 * Guides crafting a resource. Execute shows the first advisor bubble without the click overlay,
 * fills the header and description, darkens the resource icon and spawns particles. CraftResource
 * hides the advisor, sets the count to 1 and runs Craft. Craft plays the crafting animation and
 * particle and reveals the icon; after a pause it advances _contentIndex, shows the next advisor
 * without the click overlay and unlocks the back button. NextState destroys the particle and
 * raises the target state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_21 : TutorialBasePopUp {

    [Space(10)]
    [Header("CRAFTING RESOURCE")]
    [SerializeField]
    private List<TutorialAdvisorData>       _advisorData                        = null;
    [SerializeField]
    private GameObject                      _textBackground                     = null;
    [SerializeField]
    private Text                            _textReference                      = null;
    [SerializeField]
    private Text                            _tabToContinueReference             = null;
    [SerializeField]
    private Text                            _headerNameText                     = null;
    [SerializeField]
    private string                          _headerNameLocaKey                  = null;
    [SerializeField]
    private Text                            _descriptionText                    = null;
    [SerializeField]
    private string                          _descriptionLocaKey                 = null;
    [SerializeField]
    private GameObject                      _overlay                            = null;
    [SerializeField]
    private GameObject                      _circle                             = null;

    [SerializeField]
    private Image                           _resourceIcon                       = null;
    [SerializeField]
    private GameObject                      _craftingParticle                   = null;
    [SerializeField]
    private ParticleSpawner                 _particleSpawner                    = null;

    [SerializeField]
    private Text                            _countText                          = null;

    /// <summary>
    /// Index into _advisorData, read by ActivateAdvisor; Craft moves it on once, so the list needs
    /// at least two entries by then.
    /// </summary>
    private int                             _contentIndex                       = 0;
    private GameObject                      _localParticle                      = null;
    [SerializeField]
    private TutorialArrow                   _arrowRef                           = null;
    [SerializeField]
    private List<CraftingIngredient>        _ingredients                        = null;
    [SerializeField]
    private Button                          _backButton                         = null;
    [SerializeField]
    private Sprite                          _uncheck                            = null;

    #region TUTORIAL BASE POPUP IMPLEMENTATION

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        // Protects the first lookup when the list is empty.
        if (_contentIndex < _advisorData.Count)
        {
            ActivateAdvisor(false);
        }

        _descriptionText.text               = Localization.Get(_descriptionLocaKey);
        _headerNameText.text                = Localization.Get(_headerNameLocaKey);
        // The icon stays black until Craft turns it white 0.3 s into the animation.
        _resourceIcon.material.SetColor("_Color", Color.black);
        _particleSpawner.SpawnParticle();
    }

    public void CraftResource()
    {
        DisableAdvisor();
        _particleSpawner.DeleteAllParticle();
        // The count shows 1 right away, before the animation plays.
        _countText.text = "1";
        StartCoroutine(Craft());
    }

    private void ImageSwap()
    {
        // Every ingredient check mark returns to the unchecked sprite.
        for (int i = 0; i < _ingredients.Count; i++)
        {
            CraftingIngredient ingredient = _ingredients[i];
            ingredient.check.sprite = _uncheck;
        }
    }

    IEnumerator Craft()
    {
        AudioManager.PlayAudio(SFXFILES.CRAFTINGSUMMONBUTTONCRAFTINGSUCCESS, false);

        float waitTime = 0f;
        GetComponent<Animation>().PlayQueued("TutorialCraftingCreatureCrafting");
        yield return new WaitForSeconds(waitTime);

        // Kept in _localParticle so NextState can destroy it.
        _localParticle                      = GameObject.Instantiate(_craftingParticle);
        _localParticle.transform.position   = _resourceIcon.transform.position;
        _localParticle.transform.localScale = Vector3.one;
        _localParticle.GetComponent<ParticleSystem>().Play(true);

        yield return new WaitForSeconds(0.3f);
        _resourceIcon.material.SetColor("_Color", Color.white);

        // 4.8 s after the crafting animation was queued (0.3 s plus 4.5 s), the next advisor
        // bubble appears.
        yield return new WaitForSeconds(4.5f);

        _contentIndex++;
        // The click overlay stays off, and the back button becomes interactable only at this
        // point.
        ActivateAdvisor(false);
        _backButton.interactable = true;
    }

    private void DisableAdvisor()
    {
        ImageSwap();

        _overlay.SetActive(false);
        _textBackground.gameObject.SetActive(false);
    }


    /// <summary>
    /// Positions and fills the bubble for entry _contentIndex and toggles the tap-to-continue
    /// label. A cut-out entry also optionally aims the arrow, fits the circle's anchors, size and
    /// position to the target, and turns on the overlay. The bubble is shown last.
    /// </summary>
    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(activateClickOverlay);

        _textBackground.gameObject.transform.localPosition          = _advisorData[_contentIndex].position;
        _textReference.text                                         = Localization.Get(_advisorData[_contentIndex].locaKey);
        _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].tabToContinueActive);

        if (_advisorData[_contentIndex].cutOutTargetActive)
        {
            if (_advisorData[_contentIndex].showArrow)
            {
                _arrowRef.SelectedLocation                              = _advisorData[_contentIndex].arrowLocation;
                _arrowRef.gameObject.SetActive(true);
            }

            _circle.transform.GetComponent<RectTransform>().anchorMin       = _advisorData[_contentIndex].min;
            _circle.transform.GetComponent<RectTransform>().anchorMax       = _advisorData[_contentIndex].max;
            _circle.transform.GetComponent<RectTransform>().sizeDelta       = _advisorData[_contentIndex].circleDimensions;
            _circle.transform.GetComponent<RectTransform>().anchoredPosition = _advisorData[_contentIndex].circlePosition;
            _overlay.SetActive(true);
        }
        _textBackground.gameObject.SetActive(true);
    }
    public override void NextState()
    {
        // Clears the crafting particle before raising the state change.
        Destroy(_localParticle);
        _localParticle            = null;
        ChangeTutorialState();
    }

    #endregion

}
