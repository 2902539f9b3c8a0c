/*
 * Keeps a slider position from 0 to 1, with the elements in sliderAnimations spread evenly so that
 * element i sits at i/(Count-1). Dragging shifts the position relative to where the drag began.
 * Releasing, or calling ChangeActiveSlider, animates to an element over 0.7 seconds along
 * animCurve. Every move raises EventSliderValueChange, which tiles such as CraftingRecipe use to
 * sample their animations. sliderAnimations is static and shared, and CleanUp destroys its
 * elements and empties it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderManager : SingletonMonobehaviour<SliderManager>, IBeginDragHandler, IEndDragHandler
{
    public GameObject backLineHolder;
    public GameObject frontLineHolder;
    public AnimationCurve animCurve;
    private float sliderValue;
    private float sliderBeginValue;
    private float externSliderBeginValue;
    private bool isSliding;
    private float sliderRange;

    public static event SliderValueChange EventSliderValueChange = delegate (float f) { };
    public static List<SliderElement> sliderAnimations = new List<SliderElement>();

    public void MoveSlider(float f)
    {
        if (f < 0)
            f = 0;
        else if (f > 1)
            f = 1;
        sliderValue = f;
        // Grows by 0.15 per gap between elements and is capped at 1, so 4 elements give 0.45 and 9
        // or more give 1.
        sliderRange = (sliderAnimations.Count - 1) * 0.15f;
        if (sliderRange > 1)
        {
            sliderRange = 1; // Avoid that light spot will fade in outside screen
        }
        // With one element there is no segment to move through, so the value is stored but no
        // event is raised.
        if (sliderAnimations.Count == 1)
        {
            return;
        }
        EventSliderValueChange(f);
    }

    /// <summary>
    /// Adds the drag offset to the value at drag start: a drag that began at slider 0.4 with the
    /// control at 0.2, and now has the control at 0.35, gives 0.55.
    /// </summary>
    public void CalculateMovement(float f)
    {
        if (isSliding)
            MoveSlider(f - externSliderBeginValue + sliderBeginValue);
    }

    /// <summary>
    /// Targets changeCount elements away from the current position: with 5 elements and changeCount
    /// 1 from 0.25, the target is 0.5, snapped to the nearest element on that side. A count of 0 or
    /// less searches elements at or left of the current value.
    /// </summary>
    public IEnumerator ChangeActiveSlider(int changeCount)
    {
        float calculatedEndValue = sliderValue + (changeCount / ((float)sliderAnimations.Count - 1));
        float nearestEndValue = GetNearestSliderValue(calculatedEndValue, changeCount);
        float startPosValue = sliderValue;
        float localTime = 0.0f;
        while (localTime < 0.7f)
        {
            MoveSlider(Mathf.Lerp(startPosValue, nearestEndValue, animCurve.Evaluate(localTime / 0.7f)));
            localTime += Time.deltaTime;
            // Waits one frame per step and advances by Time.deltaTime; the final MoveSlider lands
            // exactly on the target.
            yield return new WaitForEndOfFrame();
        }
        MoveSlider(nearestEndValue);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isSliding = true;
        sliderBeginValue = sliderValue;
        externSliderBeginValue = GetComponent<Slider>().value;
        // Stops any running snap or step animation so that it does not fight the drag.
        StopAllCoroutines();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isSliding = false;
        StartCoroutine(SnapRect(eventData));
    }

    private IEnumerator SnapRect(PointerEventData eventData)
    {
        // Turns the last pointer delta into slider units per second. -rect.x is the width times
        // the pivot's x, which is half the width for a centred pivot.
        float valuePerSec = eventData.delta.x / Time.deltaTime / -GetComponent<RectTransform>().rect.x;
        float frictionPerSec = 10;
        // A friction of 10 keeps a tenth of a second's worth of speed. The speed is subtracted, so
        // a leftward drag (negative delta) raises the value.
        float calculatedEndValue = sliderValue - (valuePerSec / frictionPerSec);
        // Snaps only to a point on the side the drag was heading; if there is none the slider
        // stays where it is.
        float nearestEndValue = GetNearestSliderValue(calculatedEndValue, -eventData.delta.x);
        float startPosValue = sliderValue;
        float localTime = 0.0f;
        while (localTime < 0.7f)
        {
            MoveSlider(Mathf.Lerp(startPosValue, nearestEndValue, animCurve.Evaluate(localTime / 0.7f)));
            localTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        MoveSlider(nearestEndValue);
    }

    /// <summary>
    /// Returns the element value closest to f among elements on the movement side: strictly above
    /// the current value when delta is positive, otherwise at or below it. For example, with
    /// elements at 0, 0.5 and 1, value 0.3, moving right and f 0.9, it picks 1. If no element is on
    /// that side, the current value is returned.
    /// </summary>
    private float GetNearestSliderValue(float f, float delta)
    {
        bool movingRight = delta > 0;
        float minDist = 2;
        int nearestSlider = -1;
        for (int i = 0; i < sliderAnimations.Count; i++)
        {
            bool diffIsRight = GetValueForID(i) > sliderValue;
            if (diffIsRight == movingRight && Mathf.Abs(GetValueForID(i) - f) < minDist)
            {
                nearestSlider = i;
                minDist = Mathf.Abs(GetValueForID(i) - f);
            }
        }

        if (nearestSlider == -1)
            return sliderValue;
        return GetValueForID(nearestSlider);
    }

    /// <summary>
    /// Spaces the elements evenly: with 5 elements, id 3 maps to 0.75.
    /// </summary>
    private static float GetValueForID(int i)
    {
        return i * (1f / (sliderAnimations.Count - 1f));
    }
    /// <summary>
    /// Destroys from the last index down, then clears the shared list so that a later slider starts
    /// empty.
    /// </summary>
    protected override void CleanUp()
    {
        for (int i = sliderAnimations.Count - 1; i >= 0; i--)
        {
            Destroy(sliderAnimations[i].gameObject);
        }
        sliderAnimations.Clear();
    }
    /// <summary>
    /// Runs CleanUp on the singleton instance, which may be a different object from this one.
    /// </summary>
    public void ForcedCleanUp()
    {
        Instance.CleanUp();
    }
}
