/*
 * Slides an Image from one transform's local position to another's along a curve over a fixed
 * duration, then snaps it to the end and raises EventAnimationReady.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;



public class MM_ImageAnimation : MonoBehaviour
{
    public event AnimationReady EventAnimationReady = delegate { };


    [SerializeField] private Image _image;
    [SerializeField] private AnimationCurve _animationCurve;
    [SerializeField] private float _animationDuration;
    [SerializeField] private Transform _animationStart;
    [SerializeField] private Transform _animationEnd;



    public IEnumerator Animate()
    {
        float localAnimationTime = 0;

        // Time advances by Time.deltaTime each frame, and the final assignment covers the frame
        // that overshoots the duration.
        while (localAnimationTime <= _animationDuration)
        {
            _image.rectTransform.localPosition = Vector3.Lerp(_animationStart.localPosition, _animationEnd.localPosition, _animationCurve.Evaluate(localAnimationTime / _animationDuration));
            localAnimationTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        _image.rectTransform.localPosition = _animationEnd.localPosition;
        EventAnimationReady();
    }


}
