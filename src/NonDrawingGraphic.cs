using UnityEngine.UI;

/// <summary>
/// This class is a simple implementation of a Graphic interface. It will not create any visible vertices.
/// </summary>
public class NonDrawingGraphic : Graphic
{
	/// <summary>
	/// Empty overrides stop the graphic from ever rebuilding; it still takes part in raycasts while
	/// drawing nothing.
	/// </summary>
	public override void SetMaterialDirty() { }
	public override void SetVerticesDirty() { }

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}
