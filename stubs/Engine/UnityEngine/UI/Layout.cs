// Stand-in for the engine (UnityEngine.UI): layout components, canvas scaler and raycaster; they keep their values and lay nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left { get; set; }
    }
}

namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty in this stub; Unity lays out the tree under layoutRoot at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        public virtual void CalculateLayoutInputVertical() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childForceExpandHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1;
        public float preferredHeight { get; set; } = -1;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScreenMatchMode screenMatchMode { get; set; }
    }

    public class GraphicRaycaster : BaseRaycaster { }
}
