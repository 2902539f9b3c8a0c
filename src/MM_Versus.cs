/*
 * Drives the versus screen. AnimateText grows the versus image and its god-ray backdrop from zero
 * to full scale together on one curve, then raises EventAnimationReady. Update spins the god ray
 * every frame, independently of any coroutine. AnimateSwords moves the left and right sword images
 * from their own start points to one shared end point and raises no event, so callers can only
 * tell it has finished by the coroutine itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;



public class MM_Versus : MonoBehaviour
{

    public event AnimationReady EventAnimationReady = delegate { };



    [SerializeField] private Image _versusImage;
    [SerializeField] private RawImage _godRayImage;
    [SerializeField] private AnimationCurve _versusAnimationCurve;
    [SerializeField] private float _versusAnimationDuration;
    /// <summary>
    /// Multiplied by frame time and applied as the god-ray rotation in Update.
    /// </summary>
    [SerializeField] private float _godRayAnimationSpeed;

    [SerializeField] private Image _leftSwordImage;
    [SerializeField] private Transform _leftSwordAnimationStart;
    [SerializeField] private Image _rightSwordImage;
    [SerializeField] private Transform _rightSwordAnimationStart;
    [SerializeField] private Transform _swordAnimationEnd;
    [SerializeField] private AnimationCurve _swordsAnimationCurve;
    [SerializeField] private float _swordAnimationDuration;



    public IEnumerator AnimateText()
    {
        float localAnimationTime = 0;

        while (localAnimationTime <= _versusAnimationDuration)
        {
            // Both images use the same curve value, so they stay at the same scale throughout.
            _versusImage.rectTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _versusAnimationCurve.Evaluate(localAnimationTime / _versusAnimationDuration));

            _godRayImage.rectTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, _versusAnimationCurve.Evaluate(localAnimationTime / _versusAnimationDuration));

            localAnimationTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        _versusImage.rectTransform.localScale = Vector3.one;
        _godRayImage.rectTransform.localScale = Vector3.one;
        EventAnimationReady();
    }

    private void Update()
    {
        // Rotating by Vector3.back turns the rays about the negative z axis. Scaling by
        // Time.deltaTime keeps the turning rate independent of frame rate.
        _godRayImage.rectTransform.Rotate(Vector3.back * Time.deltaTime * _godRayAnimationSpeed);
    }

    public IEnumerator AnimateSwords()
    {
        float localAnimationTime = 0;

        while (localAnimationTime <= _swordAnimationDuration)
        {
            _leftSwordImage.rectTransform.localPosition = Vector3.Lerp(_leftSwordAnimationStart.localPosition, _swordAnimationEnd.localPosition, _swordsAnimationCurve.Evaluate(localAnimationTime / _swordAnimationDuration));

            _rightSwordImage.rectTransform.localPosition = Vector3.Lerp(_rightSwordAnimationStart.localPosition, _swordAnimationEnd.localPosition, _swordsAnimationCurve.Evaluate(localAnimationTime / _swordAnimationDuration));

            localAnimationTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // Both swords end on the same point after the loop, whatever the last curve value was.
        _leftSwordImage.rectTransform.localPosition = _swordAnimationEnd.localPosition;
        _rightSwordImage.rectTransform.localPosition = _swordAnimationEnd.localPosition;
    }
}
