/*
 * Slides a UI Text once from a start point to a border, then waits three seconds and raises
 * EventAnimationReady. Before the slide it can pull both borders inward by half the text width
 * plus a 20-unit padding. For opponents, the text setter resizes the rect to the text's preferred
 * size, and DetermineEndOfAnimation uses that width, so text must be set before Animate(true).
 * EloRankIcon shows or hides a rank icon.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;



public class MM_TextAnimation : MonoBehaviour
{

    public event AnimationReady EventAnimationReady = delegate { };

    [SerializeField] private Text _text;

    [SerializeField] private AnimationCurve _animationCurve;
    [SerializeField] private float _animationDurationInit;
    [SerializeField] private float _animationDuration;
    [SerializeField] private Transform _animationStart;
    [SerializeField] private Transform _animationBorderStart;
    [SerializeField] private Transform _animationBorderEnd;
    [SerializeField] private MM_ANIMATION_DIRECTION _animationDirection;

    [SerializeField] private Image _icon;
    [SerializeField] private bool _isOpponent;



    /// <summary>
    /// Extra gap kept between the text's edge and each border.
    /// </summary>
    private const float _padding = 20f;


    public Sprite EloRankIcon
    {
        // A null sprite hides the icon; any other sprite shows the icon with that sprite.
        set
        {
            if (value == null)
            {
                _icon.gameObject.SetActive(false);
            }
            else
            {
                _icon.gameObject.SetActive(true);
                _icon.sprite = value;
            }
        }
    }


    public string text
    {
        set
        {
            _text.text = value;

            // Only opponents get their rect fitted to the text; otherwise the rect keeps its
            // existing size.
            if (_isOpponent)
            {
                _text.GetComponent<RectTransform>().sizeDelta = new Vector2(_text.preferredWidth, _text.preferredHeight);
            }
        }
    }

    public int maxTextSize
    {
        set
        {
            _text.resizeTextMaxSize = value;
        }
    }


    private void SwitchBorders()
    {
        Transform tmpStart = _animationBorderStart;
        Transform tmpEnd = _animationBorderEnd;

        _animationBorderStart = tmpEnd;
        _animationBorderEnd = tmpStart;
    }

    /// <summary>
    /// Shifts each border inward by width/2 plus _padding. For a 300-wide text with LEFT_TO_RIGHT,
    /// an end border at x 500 moves to 330 and a start border at x -500 moves to -330. Positions
    /// change in place and accumulate over repeated calls.
    /// </summary>
    private void DetermineEndOfAnimation()
    {
        switch (_animationDirection)
        {
            case MM_ANIMATION_DIRECTION.LEFT_TO_RIGHT:
                Vector3 tmpLocalPositionEndLeftToRight = _animationBorderEnd.localPosition;
                _animationBorderEnd.localPosition = new Vector3(tmpLocalPositionEndLeftToRight.x - (_text.rectTransform.sizeDelta.x / 2) - _padding, tmpLocalPositionEndLeftToRight.y, 0);

                Vector3 tmpLocalPositionStartLeftToRight = _animationBorderStart.localPosition;
                _animationBorderStart.localPosition = new Vector3(tmpLocalPositionStartLeftToRight.x + (_text.rectTransform.sizeDelta.x / 2) + _padding, tmpLocalPositionStartLeftToRight.y, 0);
                break;

            case MM_ANIMATION_DIRECTION.RIGHT_TO_LEFT:
                Vector3 tmpLocalPositionEndRightToLeft = _animationBorderEnd.localPosition;
                _animationBorderEnd.localPosition = new Vector3(tmpLocalPositionEndRightToLeft.x + (_text.rectTransform.sizeDelta.x / 2) + _padding, tmpLocalPositionEndRightToLeft.y, 0);

                Vector3 tmpLocalPositionStartRightToLeft = _animationBorderStart.localPosition;
                _animationBorderStart.localPosition = new Vector3(tmpLocalPositionStartRightToLeft.x - (_text.rectTransform.sizeDelta.x / 2) - _padding, tmpLocalPositionStartRightToLeft.y, 0);
                break;
        }
    }

    public IEnumerator Animate(bool isInitial = false)
    {
        float localAnimationTime = 0;

        if (isInitial)
        {
            DetermineEndOfAnimation();

            while (localAnimationTime <= _animationDurationInit)
            {
                _text.rectTransform.localPosition = Vector3.Lerp(_animationStart.localPosition, _animationBorderEnd.localPosition, _animationCurve.Evaluate(localAnimationTime / _animationDurationInit));
                localAnimationTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            _text.rectTransform.localPosition = _animationBorderEnd.localPosition;

        }

        // Reached with or without the initial slide, so the event always fires at least three
        // seconds after the coroutine starts.
        yield return new WaitForSeconds(3.0f);
        EventAnimationReady();
    }


}
