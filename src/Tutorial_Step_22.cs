/*
 * Walks advisor bubbles for a booster step in groups. _contentIndex picks a group in _advisorData
 * and stays 0 in this class, while _subContentIndex walks that group's entries. Each IncreaseIndex
 * shows the next entry, until passing the end resets the sub index and turns the click overlay
 * off. Execute hands rewards to the rewards page and shows the XP to gain, and
 * OnMinigameEnterFinished starts the bubbles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_22 : TutorialBasePopUp
{

    [Space(10)]
    [Header("Context Sensitiver Booster")]
    [SerializeField]
    private List<TutorialLocaData>          _tutorialLocaData                   = null;
    [SerializeField]
    private List<TutorialAdvisorDataList>   _advisorData                        = null;
    [SerializeField]
    private List<TutorialRewardData>        _rewards                            = null;
    [SerializeField]
    private TutorialRewardsPage             _rewardsPage                        = null;
    [SerializeField]
    protected GameObject                    _textBackground                     = null;
    [SerializeField]
    private Text                            _textReference                      = null;
    [SerializeField]
    protected Text                          _tabToContinueReference             = null;
    [SerializeField]
    private TutorialArrow                   _arrowRef                           = null;
    [SerializeField]
    private ARROW_LOCATION                  _arrowLocation;
    [SerializeField]
    protected GameObject                    _overlay                            = null;
    [SerializeField]
    private GameObject                      _circle                             = null;

    [SerializeField]
    private Text                            _xpText                             = null;
    [SerializeField]
    private uint                            _xpMultiplier                       = 0;

    private int                             _contentIndex                       = 0;
    /// <summary>
    /// Position within the current group; it resets to 0 once it passes the last entry.
    /// </summary>
    private int                             _subContentIndex                    = 0;

    #region TUTORIAL BASE POPUP IMPLEMENTATION

    public override void Execute()
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        _rewardsPage.RewardData                                     = _rewards;

        // E.g. 50 source XP with _xpMultiplier 150 gives ceil(50 × 150 / 100) = 75, shown as "+
        // 75".
        uint xp = (uint)Mathf.CeilToInt(XpManager.GetXpFromSource(EXP_SOURCES.MINIGAME_FINISHED) * _xpMultiplier / 100f);
        _xpText.text                                                = "+ " + xp;
    }

    public void OnMinigameEnterFinished()
    {
        // The click overlay starts on only when the group has more than one entry.
        ActivateAdvisor(_advisorData[_contentIndex].advisorData.Count > 1);
    }

    public void ActivateAdvisor(bool activateClickOverlay = true)
    {
        SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(activateClickOverlay);

        int localSubIndexMaxLength                  = _advisorData[_contentIndex].advisorData.Count;
        // An empty group shows nothing.
        if (localSubIndexMaxLength > 0)
        {
            UpdateAdvisor();
        }
    }

    private void UpdateAdvisor()
    {
        int localSubIndexMaxLength                  = _advisorData[_contentIndex].advisorData.Count;
        if (_subContentIndex < localSubIndexMaxLength)
        {
            // Each entry's tap-to-continue flag drives both the click overlay and the label.
            SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(_advisorData[_contentIndex].advisorData[_subContentIndex].tabToContinueActive);
            _tabToContinueReference.gameObject.SetActive(_advisorData[_contentIndex].advisorData[_subContentIndex].tabToContinueActive);
            _textBackground.gameObject.transform.localPosition          = _advisorData[_contentIndex].advisorData[_subContentIndex].position;
            _textReference.text                                         = Localization.Get(_advisorData[_contentIndex].advisorData[_subContentIndex].locaKey);

            if (_advisorData[_contentIndex].advisorData[_subContentIndex].cutOutTargetActive)
            {
                // Arrow settings come from the group's first entry, whatever the sub index.
                if(_advisorData[_contentIndex].advisorData[0].showArrow)
                { 
                    _arrowRef.SelectedLocation                              = _advisorData[_contentIndex].advisorData[0].arrowLocation;
                    _arrowRef.gameObject.SetActive(true);
                }
                
                _overlay.SetActive(true);
            }
            _textBackground.gameObject.SetActive(true);
        }
        else
        {
            // E.g. with three entries, the third IncreaseIndex moves the index to 3, which resets
            // it to 0 and turns the click overlay off; the bubble is left as it was.
            _subContentIndex = 0;
            SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);
        }


    }

    public override void NextState()
    {
        ChangeTutorialState();
    }

    public void IncreaseIndex()
    {
        _subContentIndex += 1;
        UpdateAdvisor();
    }
  

    #endregion
}
