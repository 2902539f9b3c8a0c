/*
 * Evaluates quadratic and cubic Bézier curves and their first derivatives in Bernstein form,
 * clamping t to 0..1 in three of the four methods.
 */
using UnityEngine;

public static class Bezier
{
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        t = Mathf.Clamp01(t);
        float t2 = 1 - t;
        // Example: t = 0.5 gives weights 0.25, 0.5 and 0.25 for p0, p1 and p2.
        return t2 * t2 * p0 + 2f * t2 * t * p1 + t * t * p2;
    }

    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return 2f * (1f - t) * (p1 - p0) + 2f * t * (p2 - p1);
    }

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);
        float t2 = 1 - t;
        // Example: t = 0.5 gives weights 0.125, 0.375, 0.375 and 0.125.
        return t2 * t2 * t2 * p0 + 3f * t2 * t2 * t * p1 + 3f * t2 * t * t * p2 + t * t * t * p3;
    }

    public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp01(t);
        float t2 = 1 - t;
        return 3f * t2 * t2 * (p1 - p0) + 6f * t2 * t * (p2 - p1) + 3f * t * t * (p3 - p2);
    }
}
