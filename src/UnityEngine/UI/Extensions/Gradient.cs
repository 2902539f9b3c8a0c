/*
 * UI mesh effect that colors each vertex by its height, blending from bottomColor at the lowest
 * vertex to topColor at the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class Gradient : BaseMeshEffect
    {
        public Color32 topColor = Color.white;
        public Color32 bottomColor = Color.black;
        [SerializeField]
        public int alpha { get; set; }

        public override void ModifyMesh(VertexHelper helper)
        {
            if (!IsActive() || helper.currentVertCount == 0)
                return;

            var vertexts = new List<UIVertex>();
            helper.GetUIVertexStream(vertexts);

            var bottomY = vertexts[0].position.y;
            var topY = vertexts[0].position.y;

            // One pass finds the vertical extent; both bounds start at the first vertex, so each
            // value can only widen one side.
            for (var i = 1; i < vertexts.Count; i++)
            {
                var y = vertexts[i].position.y;
                if (y > topY)
                    topY = y;
                else if (y < bottomY)
                    bottomY = y;
            }

            var height = topY - bottomY;
            var vertex = new UIVertex();
            for (var i = 0; i < helper.currentVertCount; i++)
            {
                helper.PopulateUIVertex(ref vertex, i);
                // Height is normalized to 0..1. For example, with bottom 0 and top 100, a vertex
                // at 25 gets a color a quarter of the way from bottomColor to topColor.
                vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY)/height);
                helper.SetUIVertex(vertex, i);
            }
        }
    }
}
