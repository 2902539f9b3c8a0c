/*
 * Shows the minigame reward screen. Init stores the boosters and the special-event header from the
 * server response. Enabling the object downloads the sprites, then builds one tile per booster
 * showing its chance. Picking a colour on the rainbow token holder rebuilds the tiles so that only
 * boosters of that colour, plus rainbow ones, keep a non-zero chance. Opening draws a booster by
 * weight, hands it to RewardsPage and, once any page transition ends, switches to the rewards
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class Minigame : MonoBehaviour
{
    [SerializeField] private GameObject _minigameBoosterItem;


    [SerializeField]
    private GameObject _arrow;

    [SerializeField]
    private VerticalLayoutGroup _itemList;

    [SerializeField]
    private ScrollRect _scrollRect;

    private SpriteHolder _creatureBoosterSprites;

    private Sprite[] _currencySprites;
    
    [SerializeField]
    private MinigameRainbowTokenHolder _rainbowTokenHolder;

    [SerializeField]
    private GameObject _header;
    [SerializeField]
    private Text _headerText;

    /// <summary>
    /// Copied into the animator's EventReward flag on each enable. Init therefore has to run before
    /// the object is enabled for the flag to match.
    /// </summary>
    private bool _eventReward;

    [SerializeField]
    private Image _rainbowTokenIcon;

    [SerializeField]
    private Text _openPortalText;

    private bool EventReward
    {
        get { return _animator.GetBool("EventReward"); }
        set { _animator.SetBool("EventReward", value); }
    }

    [SerializeField]
    private Animator  _animator;
    [SerializeField]
    private Button _enterMinigameButton;

    /// <summary>
    /// True while a token colour is selected. OnClickOpen then spends one food token.
    /// </summary>
    private bool _useToken;

    [SerializeField]
    private RectTransform _closeButtonTransform;

    [SerializeField]
    private HorizontalLayoutGroup _openButtonLayout;
    List<RPC_DATA_Minigame_Booster> _availableBoosters = new List<RPC_DATA_Minigame_Booster>();
    /// <summary>
    /// Colour filter used by GetBooster. SET_COLOR_INVALIDE means no filter.
    /// </summary>
    private SET_COLOR _selectedColor;
    List<MinigameBoosterItem> _boosterPreviewTiles = new List<MinigameBoosterItem>();
    private List<SET_COLOR> _availableColors = new List<SET_COLOR>();
    public void Init(RPC_WS_Minigame_Response data)
    {
        _availableBoosters = data.AvailableBooster;

        if (data.mSpecialEventOnCell != RADAR_SPECIAL_EVENT.INVALIDE)
        {
            _headerText.text = Localization.Get("SPECIAL_POI_" + (int) data.mSpecialEventOnCell);
        }

        _eventReward = data.mSpecialEventOnCell != RADAR_SPECIAL_EVENT.INVALIDE;
        _header.SetActive(_eventReward);
    }



    public void OnClose()
    {
        MainMenuHolder.Instance.SetHolderActive(true);
    }

    private void OnDisable()
    {
        // Resets the token display and selection, so the next opening starts with no colour
        // chosen.
        _rainbowTokenIcon.gameObject.SetActive(false);
        _openButtonLayout.childAlignment = TextAnchor.MiddleCenter;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_openButtonLayout.GetComponent<RectTransform>());
        _useToken = false;

        MinigameRainbowTokenHolder.EventChangeSelection -= OnChangeSelection;
    }

    private void OnChangeSelection(SET_COLOR color)
    {
        // SET_COLOR_INVALIDE means the selection was cleared: the token icon hides and the open
        // button content recentres.
        if (color == SET_COLOR.SET_COLOR_INVALIDE)
        {
            _rainbowTokenIcon.gameObject.SetActive(false);
            _openButtonLayout.childAlignment = TextAnchor.MiddleCenter;
            LayoutRebuilder.ForceRebuildLayoutImmediate(_openButtonLayout.GetComponent<RectTransform>());

            _useToken = false;
        }
        else
        {
            _rainbowTokenIcon.gameObject.SetActive(true);
            // While the token icon is shown, the button content aligns left. The rebuild applies
            // the new alignment at once.
            _openButtonLayout.childAlignment = TextAnchor.MiddleLeft;
            LayoutRebuilder.ForceRebuildLayoutImmediate(_openButtonLayout.GetComponent<RectTransform>());

            _useToken = true;
        }

        // create is false, so the token holder is not initialised again and its colour list stays
        // as it was built on enable.
        CreateBoosters(color, false);
    }

    private void OnEnable()
    {
        MinigameRainbowTokenHolder.EventChangeSelection += OnChangeSelection;
        EventReward =  _eventReward;
        StartCoroutine(InitSprites());
    }

    private IEnumerator InitSprites()
    {
        // Loads the creature sprite holder and then the currency sprites, one after the other.
        // Tiles are built only after both callbacks have run.
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("minigameboostercreaturesprites.core", "MinigameBoosterCreatureSprites", (result) =>
        {
            _creatureBoosterSprites = result.GetComponent<SpriteHolder>();
        },true));

        yield return StartCoroutine(AssetBundleDownloader.GetAllAssetsFromBundle<Sprite>("inventoryassets.core", result =>
        {
            _currencySprites = result;
        }, false));

        CreateBoosters();
        // The main menu bar slides out only once the tiles exist. OnClose slides it back.
        MainMenuHolder.Instance.SetHolderActive(false);
    }

    private void CreateBoosters(SET_COLOR color = SET_COLOR.SET_COLOR_INVALIDE, bool create = true)
    {
        CleanUpGameObjectList();
        _availableColors.Clear();

        
        // With no boosters, the token holder gets an empty list, the scroll arrow hides and
        // entering is disabled.
        if (_availableBoosters.Count <= 0)
        {
            _rainbowTokenHolder.Init(new List<SET_COLOR>(), true);
            _arrow.SetActive(false);
            _enterMinigameButton.interactable = false;
            return;
        }
        

        _enterMinigameButton.interactable = true;
        // Stored so that GetBooster draws with the same filter the tiles show.
        _selectedColor = color;
        int completeIndex = 0;
        for (int i = 0; i < _availableBoosters.Count; i++)
        {
            SET_COLOR colorOfBooster = _availableBoosters[i].mColor;

            // A booster counts when its colour matches, when no colour is selected, or when it is
            // rainbow. Its weight then joins the total.
            if (colorOfBooster ==  color || 
                color == SET_COLOR.SET_COLOR_INVALIDE || 
                colorOfBooster == SET_COLOR.SET_COLOR_RAINBOW
               )
            {
                completeIndex += _availableBoosters[i].mLocationWeight;
            }
        }

        int completePercentage= 100;
        int index = 0;
        foreach (RPC_DATA_Minigame_Booster booster in _availableBoosters)
        {
            SET_COLOR colorOfBooster = booster.mColor;

            GameObject gObject = Instantiate(_minigameBoosterItem);

            gObject.transform.SetParent(_itemList.transform);
            gObject.transform.localScale = Vector3.one;
            gObject.transform.localPosition = Vector3.zero;
            _boosterPreviewTiles.Add(gObject.GetComponent<MinigameBoosterItem>());

            if (colorOfBooster == color || color == SET_COLOR.SET_COLOR_INVALIDE || colorOfBooster == SET_COLOR.SET_COLOR_RAINBOW)
            {
                // Each matching share is rounded up and subtracted from a running 100, and the
                // share that overdraws it is cut back. For example, weights 1, 1, 1 give a total
                // of 3 and ceil(33.3) = 34 each. The remainder goes 66, 32, -2, so the third tile
                // shows 32 and the three values sum to 100.
                int tempPercentage = Mathf.CeilToInt((float) (100*booster.mLocationWeight)/(float) completeIndex);
                completePercentage -= tempPercentage;

                if (completePercentage < 0)
                {
                    tempPercentage += completePercentage;
                }

                gObject.GetComponent<MinigameBoosterItem>().Init(booster, tempPercentage, _creatureBoosterSprites, _currencySprites, index);
            }

            else
            {
                // Non-matching boosters still get a tile, at 0%, which MinigameBoosterItem greys
                // out.
                gObject.GetComponent<MinigameBoosterItem>().Init(booster, 0, _creatureBoosterSprites, _currencySprites, index);
            }

            // Each colour is collected once, in first-seen order, for the token holder.
            if (!_availableColors.Contains(colorOfBooster))
            {
                _availableColors.Add(colorOfBooster);
            }

            index++;
        }

        if (create)
        {
            _rainbowTokenHolder.Init(_availableColors, false);
        }

        // The arrow shows only when there are more than four boosters.
        _arrow.SetActive(_availableBoosters.Count > 4);

        // Scrolls back to the top, so a rebuilt list starts at its first tile.
        _scrollRect.verticalNormalizedPosition = 1.0f;
        _scrollRect.content.anchoredPosition = new Vector2(_scrollRect.content.anchoredPosition.x, 0);

        LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);
    }

    private void CleanUpGameObjectList()
    {
        foreach (MinigameBoosterItem booster in _boosterPreviewTiles)
        {
            Destroy(booster.gameObject);
        }

        _boosterPreviewTiles.Clear();
    }

    public void OnClickOpen()
    {
        // Sends RPC_WS_Efficency_Use for the player over the WS connection first.
        LIVE_TCP_Connection_WS.instance.SendToWS(new RPC_WS_Efficency_Use(RPC_LS_ClientDatabaseInit.instance.playerData.playerId),false);
       
        RewardsPage.IsMinigame = true;
        // GetBooster draws the reward booster here, once per open, using the current colour
        // filter.
        RewardsPage.SetRewardByBooster(GetBooster(), _useToken);
        RewardsPage.LocaKey = null;
        if (_useToken)
        {
            RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID((int)CURRENCY_LIST.CL_FOODTOKEN).AddCount(-1, false);
        }
        StartCoroutine(DeferredPageTransition());
    }

    private RPC_DATA_Minigame_Booster GetBooster()
    {
        // Drawing also ends the radar button's glow.
        MainMenuManager.EndGlowing(MAINMENUBUTTONGLOW.RADAR);
        int index = 0;
        List<RPC_DATA_Minigame_Booster> boosters = new List<RPC_DATA_Minigame_Booster>();
        for (int i = 0; i < _availableBoosters.Count; i++)
        {
            SET_COLOR colorOfBooster = _availableBoosters[i].mColor;

            if (colorOfBooster == _selectedColor || 
                _selectedColor == SET_COLOR.SET_COLOR_INVALIDE || 
                colorOfBooster == SET_COLOR.SET_COLOR_RAINBOW)
            {
                index += _availableBoosters[i].mLocationWeight;
                boosters.Add(_availableBoosters[i]);
            }
        }



        // Random.Range with ints excludes the upper bound, so random falls in 1 to total. For
        // example, weights 5, 3, 2 give a total of 10: 1–5 picks the first, 6–8 the second and
        // 9–10 the third. With no matching booster the list is empty and null is returned.
        int random = UnityEngine.Random.Range(1, index + 1);
        random = random > index ? index : random;
        int addIndex = 0;
        foreach (RPC_DATA_Minigame_Booster booster in boosters)
        {
            addIndex += booster.mLocationWeight;
            if (random <= addIndex)
            {
                return booster;
            }
        }

        return null;
    }

    private static IEnumerator DeferredPageTransition()
    {
        // Checks at the end of each frame until PageLoader reports no active transition, then
        // switches to the rewards state.
        while (PageLoader.ActiveTransition)
        {
            yield return new WaitForEndOfFrame();
        }

        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
    }

}
