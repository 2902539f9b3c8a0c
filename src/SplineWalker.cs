/*
 * Each frame, moves this object along a spline by a progress value in 0..1 that advances by
 * deltaTime / duration. The mode decides what happens at the end: stop, wrap around or bounce
 * back.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour
{
    public BezierSpline spline;

    public bool lookForward;

    public float duration;

    public SplineWalkerMode mode;

    private bool goingForward = true;

    private float progress;

    private void Update()
    {
        if (goingForward)
        {
            progress += Time.deltaTime / duration;
            if (progress > 1f)
            {
                if (mode == SplineWalkerMode.Once)
                {
                    // Once: stays at the end of the spline.
                    progress = 1f;
                }
                else if (mode == SplineWalkerMode.Loop)
                {
                    // Loop: wraps past 1 back to the start, keeping the overshoot.
                    progress -= 1f;
                }
                else
                {
                    // Any other mode bounces: an overshoot is reflected back, so 1.05 becomes
                    // 0.95, and the walker then moves backward.
                    progress = 2f - progress;
                    goingForward = false;
                }
            }
        }
        else
        {
            progress -= Time.deltaTime / duration;
            if (progress < 0f)
            {
                // Reflects off the start the same way and resumes moving forward.
                progress = -progress;
                goingForward = true;
            }
        }

        Vector3 position = spline.GetPoint(progress);
        transform.localPosition = position;
        if (lookForward)
        {
            // Facing the point one direction step ahead aligns the object with the curve's
            // tangent.
            transform.LookAt(position + spline.GetDirection(progress));
        }
    }
}
