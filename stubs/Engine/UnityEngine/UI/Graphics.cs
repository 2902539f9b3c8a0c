// Stand-in for the engine (UnityEngine.UI): graphics (Graphic, Image, RawImage, Text) and mesh types; they keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_default;
        Material m_material;
        static Material defaultGraphicMaterial => s_default ??= new Material { name = "Default UI Material" };
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get => m_material ?? defaultGraphicMaterial; set => m_material = value; }
        public virtual bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Empty here; Unity marks the graphic for a canvas rebuild.
        /// </summary>
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        /// <summary>
        /// This stub only clears the mesh; Unity fills a quad over the rect in the graphic's
        /// colour.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1f;
        public int resizeTextMaxSize { get; set; } = 40;
        public TextAnchor alignment { get; set; }
        // No font metrics here: about half the font size per character on one line, or the lines wrapped at the rect's width.
        public float preferredWidth => m_text.Length * fontSize * 0.5f;
        /// <summary>
        /// Unity measures with font metrics. Here, 30 characters at size 14 give width 210, a
        /// 100-wide rect gives ceil(2.1) = 3 lines, and the height is 3 × 14 × 1 × 1.15 = 48.3.
        /// </summary>
        public float preferredHeight
        {
            get
            {
                float w = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = m_text.Split('\n').Length;
                if (w > 0) lines = Mathf.Max(lines, Mathf.CeilToInt(preferredWidth / w));
                return lines * fontSize * lineSpacing * 1.15f;
            }
        }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();
        public int currentVertCount => verts.Count;
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
