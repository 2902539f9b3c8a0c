/*
 * Scrolls a UI Text back and forth between two border transforms and, when asked, returns it to a
 * start point and raises EventAnimationReady. AnimateInit can first pull the borders inward by
 * half the text width and slide the text from the start point to one border. It then hands over to
 * Animate, which sweeps between the borders, swaps them and restarts itself, storing each new
 * coroutine in _animationCoroutine. AnimateEnd stops that stored coroutine, moves the text home,
 * and is the only place the event is raised.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;



public class MM_DetectionAnimation : MonoBehaviour
{

    /// <summary>
    /// Raised after AnimateEnd has put the text back at _animationStart. It starts with an empty
    /// delegate, so invoking it needs no null check.
    /// </summary>
    public event AnimationReady EventAnimationReady = delegate { };


    [SerializeField] private Text _text;

    [SerializeField] private AnimationCurve _animationCurve;
    [SerializeField] private float _animationDurationInit;
    [SerializeField] private float _animationDuration;
    [SerializeField] private float _animationDurationEnd;
    [SerializeField] private Transform _animationStart;
    [SerializeField] private Transform _animationBorderStart;
    [SerializeField] private Transform _animationBorderEnd;
    [SerializeField] private MM_ANIMATION_DIRECTION _animationDirection;

    /// <summary>
    /// Holds the most recent Animate coroutine. Each sweep replaces it with the next one, and this
    /// is the handle AnimateEnd must stop.
    /// </summary>
    private Coroutine _animationCoroutine;

    public string text
    {
        // Resets the maximum font size to 150 and forces a 400 by 200 rect with local y of 0, so a
        // maxTextSize set before this is overwritten. DetermineEndOfAnimation later reads this 400
        // width.
        set
        {
            _text.resizeTextMaxSize = 150;
            _text.text = value;

            _text.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 200);
            _text.GetComponent<RectTransform>().localPosition = new Vector2(_text.GetComponent<RectTransform>().localPosition.x, 0f);
        }
    }

    public int maxTextSize
    {
        set
        {
            _text.resizeTextMaxSize = value;
        }
    }



    /// <summary>
    /// Exchanges the two border references so the next Animate pass runs in the opposite direction.
    /// </summary>
    private void SwitchBorders()
    {
        Transform tmpStart = _animationBorderStart;
        Transform tmpEnd = _animationBorderEnd;

        _animationBorderStart = tmpEnd;
        _animationBorderEnd = tmpStart;
    }

    /// <summary>
    /// Moves each border inward by half the text width, so the text's centre stops where its edge
    /// would meet the border. With LEFT_TO_RIGHT and the 400-wide rect, an end border at x 500
    /// moves to 300 and a start border at x -500 moves to -300. The transforms are moved in place,
    /// so every call adds another half width. Directions other than these two cases leave the
    /// borders unchanged.
    /// </summary>
    private void DetermineEndOfAnimation()
    {
        switch (_animationDirection)
        {
            case MM_ANIMATION_DIRECTION.LEFT_TO_RIGHT:
                Vector3 tmpLocalPositionEndLeftToRight = _animationBorderEnd.localPosition;
                _animationBorderEnd.localPosition = new Vector3(tmpLocalPositionEndLeftToRight.x - (_text.rectTransform.sizeDelta.x / 2), tmpLocalPositionEndLeftToRight.y, 0);

                Vector3 tmpLocalPositionStartLeftToRight = _animationBorderStart.localPosition;
                _animationBorderStart.localPosition = new Vector3(tmpLocalPositionStartLeftToRight.x + (_text.rectTransform.sizeDelta.x / 2), tmpLocalPositionStartLeftToRight.y, 0);
                break;

            case MM_ANIMATION_DIRECTION.RIGHT_TO_LEFT:
                Vector3 tmpLocalPositionEndRightToLeft = _animationBorderEnd.localPosition;
                _animationBorderEnd.localPosition = new Vector3(tmpLocalPositionEndRightToLeft.x + (_text.rectTransform.sizeDelta.x / 2), tmpLocalPositionEndRightToLeft.y, 0);

                Vector3 tmpLocalPositionStartRightToLeft = _animationBorderStart.localPosition;
                _animationBorderStart.localPosition = new Vector3(tmpLocalPositionStartRightToLeft.x - (_text.rectTransform.sizeDelta.x / 2), tmpLocalPositionStartRightToLeft.y, 0);
                break;
        }
    }

    public IEnumerator AnimateInit(bool isInitial = false)
    {
        float localAnimationTime = 0;

        if (isInitial)
        {
            DetermineEndOfAnimation();

            // Runs one step per frame. Elapsed time over the duration gives 0 to 1, which the
            // curve reshapes before the lerp. The position is snapped afterwards because the last
            // frame usually stops short of 1.
            while (localAnimationTime <= _animationDurationInit)
            {
                _text.rectTransform.localPosition = Vector3.Lerp(_animationStart.localPosition, _animationBorderEnd.localPosition, _animationCurve.Evaluate(localAnimationTime / _animationDurationInit));
                localAnimationTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            _text.rectTransform.localPosition = _animationBorderEnd.localPosition;

        }

        // Starts the loop on this component even when isInitial is false. In that case the text
        // jumps to the end border's position and sweeps from there.
        _animationCoroutine = StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        float localAnimationTime = 0f;



        while (localAnimationTime <= _animationDuration)
        {
            _text.rectTransform.localPosition = Vector3.Lerp(_animationBorderEnd.localPosition, _animationBorderStart.localPosition, _animationCurve.Evaluate(localAnimationTime / _animationDuration));
            localAnimationTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        _text.rectTransform.localPosition = _animationBorderStart.localPosition;
        // After the swap, the next Animate call lerps from the border just reached back to the
        // other one, so the text bounces until AnimateEnd stops it.
        SwitchBorders();

        _animationCoroutine = StartCoroutine(Animate());
    }

    public IEnumerator AnimateEnd()
    {
        if (_animationCoroutine != null)
            StopCoroutine(_animationCoroutine);

        float localAnimationTime = 0f;
        // The return trip starts from wherever the sweep was stopped, not from a border.
        Vector3 _currentPosition = _text.rectTransform.localPosition;

        // The result is written back into _animationDurationEnd, so a halved value becomes the
        // base for the next call.
        _animationDurationEnd = EvaluateAnimationDuration();

        while (localAnimationTime <= _animationDurationEnd)
        {
            _text.rectTransform.localPosition = Vector3.Lerp(_currentPosition, _animationStart.localPosition, _animationCurve.Evaluate(localAnimationTime / _animationDurationEnd));
            localAnimationTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        _text.rectTransform.localPosition = _animationStart.localPosition;
        EventAnimationReady();
    }


    /// <summary>
    /// Halves the return time when the text sits left of centre (negative local x). For example,
    /// with 1 second configured and the text at x -120 the return takes 0.5 seconds; at x 80 it
    /// takes the full second.
    /// </summary>
    private float EvaluateAnimationDuration()
    {
        float xAxisPositionOfText = _text.rectTransform.localPosition.x;

        if (xAxisPositionOfText < 0)
        {
            return _animationDurationEnd * 0.5f;
        }

        return _animationDurationEnd;
    }
}
