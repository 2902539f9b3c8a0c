using UnityEngine;

namespace Literal
{
    /// <summary>
    /// Screen density of the device relative to the 160 dpi the layouts are made for, e.g. 2 on a
    /// 320 dpi screen. A device that reports no dpi counts as 1.
    /// </summary>
    public static class DeviceDisplay
    {
        private const float ReferenceDpi = 160f;

        public static float scaleFactor
        {
            get { return Screen.dpi > 0f ? Screen.dpi / ReferenceDpi : 1f; }
        }
    }
}
