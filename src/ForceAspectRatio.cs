/*
 * Fits a canvas to a fixed _x:_y aspect ratio. Force compares the screen's width-to-height ratio
 * with that target and, depending on the chosen condition, either switches scaling to Expand and
 * turns on an AspectRatioFitter, or calls Reset to go back to MatchWidthOrHeight with the fitter
 * disabled. It runs on Start and again on a pause event once the screen size differs from the last
 * one recorded.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class ForceAspectRatio : MonoBehaviour
{
    public enum Condition
    {
        /// <summary>
        /// Force in all cases
        /// </summary>
        Always,
        /// <summary>
        /// Only force when the screen is smaller than aspect ratio
        /// </summary>
        Smaller,
        /// <summary>
        /// Only force when the screen is greater than aspect ratio
        /// </summary>
        Greater
    }

    private CanvasScaler _scaler;
    private CanvasScaler Scaler
    {
        // Reuses a component already on the object or adds one on first access; RatioFitter below
        // works the same way.
        get { return _scaler ?? (_scaler = GetComponent<CanvasScaler>() ?? gameObject.AddComponent<CanvasScaler>()); }
    }

    private AspectRatioFitter _ratioFitter;
    private AspectRatioFitter RatioFitter
    {
        get { return _ratioFitter ?? (_ratioFitter = GetComponent<AspectRatioFitter>() ?? gameObject.AddComponent<AspectRatioFitter>()); }
    }

    [SerializeField]
    private int _x = 9, _y = 16;

    [SerializeField]
    private Condition _condition = Condition.Smaller;

    private Vector2I _currentScreenSize;

    void Start()
    {
        Force();
    }

    void OnApplicationPause(bool pause)
    {
        Vector2I size = new Vector2I(Screen.width, Screen.height);
        // Start never records the size, so the first pause event compares against the field's
        // default value.
        if (_currentScreenSize != size)
        {
            Force();
            _currentScreenSize = size;
        }
    }

    public void Force()
    {
        // Width over height, so a 1080x1920 screen gives 0.5625, equal to the default 9/16. Under
        // Smaller that screen is not narrower than the target, and Reset runs.
        float inverseAspectRatio = (float)Screen.width / Screen.height;
        float forcedAspectRatio = (float)_x / _y;

        switch (_condition)
        {
            case Condition.Always:
                break;
            case Condition.Smaller:
                if (inverseAspectRatio >= forcedAspectRatio)
                {
                    Reset();
                    return;
                }
                break;
            case Condition.Greater:
                if (inverseAspectRatio <= forcedAspectRatio)
                {
                    Reset();
                    return;
                }
                break;
        }

        Scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        RatioFitter.enabled = true;
        // Screens narrower than the target let width drive height, and wider ones let height drive
        // width. For example, 0.46 against 0.5625 picks WidthControlsHeight.
        RatioFitter.aspectMode = inverseAspectRatio < forcedAspectRatio ? AspectRatioFitter.AspectMode.WidthControlsHeight : AspectRatioFitter.AspectMode.HeightControlsWidth;
        RatioFitter.aspectRatio = forcedAspectRatio;
    }

    public void Reset()
    {
        Scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        RatioFitter.enabled = false;
    }
}
