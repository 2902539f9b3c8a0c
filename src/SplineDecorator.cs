/*
 * In Awake, places frequency copies of the item list evenly along a spline, parents them to this
 * object, and can turn each one to face along the curve.
 */
using UnityEngine;

public class SplineDecorator : MonoBehaviour
{
    public BezierSpline spline;

    public int frequency;

    public bool lookForward;

    public Transform[] items;

    private void Awake()
    {
        if (frequency <= 0 || items == null || items.Length == 0)
        {
            return;
        }

        // The total count n is frequency times the number of items. A looping spline, or n = 1,
        // uses steps of 1/n, so no copy lands at t = 1 on top of the first. Otherwise steps are
        // 1/(n - 1), so copies land at both ends. Example: frequency 2 with 3 items on an open
        // spline gives t = 0, 0.2, 0.4, 0.6, 0.8 and 1.0.
        float stepSize = frequency * items.Length;

        if (spline.Loop || stepSize == 1)
        {
            stepSize = 1f / stepSize;
        }
        else
        {
            stepSize = 1f / (stepSize - 1);
        }

        int placedSegments = 0;
        for (int p = 0; p < frequency; p++)
        {
            for (int j = 0; j < items.Length; j++, placedSegments++)
            {
                Transform item = Instantiate(items[j]);

                Vector3 position = spline.GetPoint(placedSegments * stepSize);
                // The new item has no parent yet, so this sets its world position. Assigning the
                // parent afterwards keeps that world pose.
                item.transform.localPosition = position;
                if (lookForward)
                {
                    item.transform.LookAt(position + spline.GetDirection(placedSegments * stepSize));
                }

                item.transform.parent = transform;
            }
        }
    }
}
