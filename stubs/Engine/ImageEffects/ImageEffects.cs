// Stand-in for the standard assets' camera image effects (UnityStandardAssets.ImageEffects): they keep enabled and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour { }

    public class ColorCorrectionCurves : MonoBehaviour { }
}
