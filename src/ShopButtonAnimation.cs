/*
 * Pulses a UI graphic's color between white and destinationColor, looping every animationDuration
 * seconds along a curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButtonAnimation : MonoBehaviour
{
    public Graphic destination;
    public AnimationCurve colorAnimationCurve;
    public Color destinationColor;
    public float animationDuration;

    private float localAnimationTime;
    private Color tmp;

    private void Update()
    {
        // The time wraps to 0 once it reaches animationDuration, which restarts the loop.
        localAnimationTime += Time.deltaTime;
        if (localAnimationTime >= animationDuration)
        {
            localAnimationTime = 0.0f;
        }
        destination.color = CalculateColor();
    }

    private Color CalculateColor()
    {
        // Blends by the curve value c as destinationColor*c + white*(1-c), so c = 0 gives white
        // and c = 1 gives destinationColor.
        tmp = (destinationColor * colorAnimationCurve.Evaluate(localAnimationTime / animationDuration));
        tmp += (Color.white * (1.0f - colorAnimationCurve.Evaluate(localAnimationTime / animationDuration)));
        return tmp;
    }
}
