using UnityEngine;

/// <summary>
/// A chain of cubic Bézier curves in local space: curve i uses points 3i to 3i + 3, so neighbours
/// share an end point and there are (points.Length - 1) / 3 curves. modes holds one
/// BezierControlPointMode per shared point. With loop set the last point is the first one again.
/// </summary>
public class BezierSpline : MonoBehaviour
{
    [SerializeField]
    private Vector3[] points;

    [SerializeField]
    private BezierControlPointMode[] modes;

    [SerializeField]
    private bool loop;

    public bool Loop
    {
        get { return loop; }
    }

    private int CurveCount
    {
        get { return (points.Length - 1) / 3; }
    }

    /// <summary>
    /// t runs from 0 to 1 over the whole spline, each curve taking an equal share.
    /// </summary>
    public Vector3 GetPoint(float t)
    {
        int i = GetCurveStart(ref t);
        return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
    }

    private Vector3 GetVelocity(float t)
    {
        int i = GetCurveStart(ref t);
        return transform.TransformPoint(Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)) -
               transform.position;
    }

    public Vector3 GetDirection(float t)
    {
        return GetVelocity(t).normalized;
    }

    /// <summary>
    /// Index of the first point of the curve that t falls on; t becomes the position on that curve.
    /// </summary>
    private int GetCurveStart(ref float t)
    {
        if (t >= 1f)
        {
            t = 1f;
            return points.Length - 4;
        }

        t = Mathf.Clamp01(t) * CurveCount;
        int curve = (int)t;
        t -= curve;
        return curve * 3;
    }

    /// <summary>
    /// One straight curve along the local x axis, like BezierCurve's default.
    /// </summary>
    public void Reset()
    {
        points = new Vector3[]
        {
            new Vector3(1f, 0f, 0f),
            new Vector3(2f, 0f, 0f),
            new Vector3(3f, 0f, 0f),
            new Vector3(4f, 0f, 0f)
        };
        modes = new BezierControlPointMode[]
        {
            BezierControlPointMode.Free,
            BezierControlPointMode.Free
        };
    }
}
