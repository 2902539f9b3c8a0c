/*
 * Fronts one player's matchmaking banner: setters fill in the name, set, Elo, rank crown, level
 * and champion, and isDetected drives the detection sequence. Setting isDetected to false hides
 * the champion, shows a placeholder in the detection animation and starts its looping scroll. When
 * that animation later reports its end, the banner raises EventDetectionAnimationReady, starts the
 * champion slide and raises EventTextAnimationReady. Handlers unsubscribe themselves, so each
 * fires once per subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MatchMakingPlayerBanner : MonoBehaviour
{

    public event AnimationReady EventDetectionAnimationReady = delegate { };

    public event AnimationReady EventTextAnimationReady = delegate { };



    [SerializeField] private MM_ImageAnimation _bannerAnimation;
    [SerializeField] private MM_ImageAnimation _championAnimation;
    [SerializeField] private MM_ChampionAnimation _championAnimationPending;
    [SerializeField] private MM_TextAnimation _playerNameAnimation;
    [SerializeField] private MM_DetectionAnimation _playerDetectionAnimation;
    [SerializeField] private MM_TextAnimation _setNameAnimation;
    [SerializeField] private Image _championImage;
    private bool _isDetected;

    [SerializeField] private List<Crown> _crowns;

    [SerializeField] private Text _playerName;
    [SerializeField] private Text _setName;

    [SerializeField] private RectTransform _eloHolderTransform;
    [SerializeField] private GameObject _eloIcon;
    [SerializeField] private Text _eloValueText;
    [SerializeField] private Image _setIcon;

    [SerializeField] private Image _icon;

    [SerializeField] private Image _levelBadge;
    [SerializeField] private Text _levelText;


    private void Start()
    {

        _championAnimation.EventAnimationReady += OnChampionAnimationReady;
        _championAnimationPending.EventAnimationReady += OnChampionAnimationPendingReady;
    }

    private void OnBannerAnimationReady()
    {
        _bannerAnimation.EventAnimationReady -= OnBannerAnimationReady;

    }

    /// <summary>
    /// Only detaches itself, so the champion animation's event reaches this handler once after
    /// Start.
    /// </summary>
    private void OnChampionAnimationReady()
    {
        _championAnimation.EventAnimationReady -= OnChampionAnimationReady;
    }

    private void OnChampionAnimationPendingReady()
    {
        _championAnimationPending.EventAnimationReady -= OnChampionAnimationPendingReady;
    }

    /// <summary>
    /// Detaches before raising EventDetectionAnimationReady, so the next detection cycle, which
    /// subscribes again, gets a single call. StartCoroutines then runs with its default of true.
    /// </summary>
    private void OnDetectionAnimationEndReady()
    {
        _playerDetectionAnimation.EventAnimationReady -= OnDetectionAnimationEndReady;
        EventDetectionAnimationReady();
        StartCoroutines();
    }

    /// <summary>
    /// Both branches start the champion slide on this component. Only the default opponent branch
    /// also raises EventTextAnimationReady, immediately and without waiting for the slide to
    /// finish.
    /// </summary>
    public void StartCoroutines(bool isOpponent = true)
    {
        if (isOpponent)
        {
            StartCoroutine(_championAnimation.Animate());
            EventTextAnimationReady();
        }
        else
        {
            StartCoroutine(_championAnimation.Animate());
        }
    }

    private void OnPlayerNameAnimationReady()
    {
        _playerNameAnimation.EventAnimationReady -= OnPlayerNameAnimationReady;
        EventTextAnimationReady();
    }


    public bool isDetected
    {
        set
        {
            _isDetected = value;

            // True skips the detection animation and raises EventDetectionAnimationReady at once,
            // without starting the champion slide.
            if (_isDetected)
            {
                EventDetectionAnimationReady();
            }
            else
            {
                _championImage.transform.gameObject.SetActive(false);

                // The text setter of MM_DetectionAnimation sets the maximum size to 150 again
                // right after this.
                _playerDetectionAnimation.maxTextSize = 150;
                _playerDetectionAnimation.text = "???";
                SetName = string.Empty;

                // Removing before adding keeps a single subscription when isDetected is set to
                // false repeatedly.
                _playerDetectionAnimation.EventAnimationReady -= OnDetectionAnimationEndReady;
                _playerDetectionAnimation.EventAnimationReady += OnDetectionAnimationEndReady;
                // The scroll loops until AnimateEnd is run on the detection animation; only then
                // does OnDetectionAnimationEndReady run.
                StartCoroutine(_playerDetectionAnimation.AnimateInit(isInitial: true));
                
            }
        }
    }

    /// <summary>
    /// Returns the sprite of the first crown whose type matches, or null when none does.
    /// </summary>
    private Sprite GetCrownIcon(LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT type)
    {
        foreach (Crown crown in _crowns)
        {
            if (crown.type == type)
            {
                return crown.sprite;
            }
        }

        return null;
    }

    public Sprite championSprite
    {
        set
        {
            _championImage.sprite = value;
            // Resizes the image to the sprite's own pixel size before showing it.
            _championImage.SetNativeSize();
            _championImage.transform.gameObject.SetActive(true);
        }
    }


    public string PlayerName
    {
        set
        {
            _playerName.text = value;
        }
    }

    public string SetName
    {

        set
        {
            _setName.text = value;
        }
    }

    public int EloValue
    {

        set
        {
            _eloValueText.text = value.ToString();
            _eloIcon.SetActive(true);
        }
    }

    public Sprite SetIcon
    {
        set
        {
            _setIcon.sprite = value;
            _setIcon.gameObject.SetActive(true);
        }
    }

    public LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT EloIconType
    {
        set
        {
            EloRankIcon = GetCrownIcon(value);
        }
    }

    public Sprite EloRankIcon
    {
        set
        {
            // Null leaves the icon as it was, so a previously shown crown stays visible when
            // EloIconType finds no match.
            if (value != null)
            {
                _icon.gameObject.SetActive(true);
                _icon.sprite = value;
            }
        }
    }

    public Sprite LevelBadge
    {
        set
        {
            _levelBadge.sprite = value;
            _levelBadge.gameObject.SetActive(true);
        }
    }

    public int Level
    {
        set
        {
            _levelText.text = value.ToString();
        }
    }

    /// <summary>
    /// Forces the Elo holder's layout to recalculate now rather than at the next layout pass. For
    /// example, after setting EloValue, sizes then reflect the new text in the same frame.
    /// </summary>
    public void Rebuild()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(_eloHolderTransform);
    }
}
