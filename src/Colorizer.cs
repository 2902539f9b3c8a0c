/*
 * Copies TintColor into the _TintColor shader property of renderer materials on this object and
 * its children, and into the first Light found, in edit mode as well as play mode. Update
 * reapplies it only on frames where the color has changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Colorizer : MonoBehaviour {

	public Color TintColor;
	private Color oldColor;

	public bool UseInstanceWhenNotEditorMode =  true;

	void Start () {
	
	}
	
	void Update () {	
		if (this.oldColor!=this.TintColor)
			ChangeColor(this.gameObject, this.TintColor);

		this.oldColor = this.TintColor;
	}

	void ChangeColor(GameObject effect, Color color)
	{
		Renderer[] rens = effect.GetComponentsInChildren<Renderer>();

		foreach (Renderer ren in rens)
		{
			Material mat = null;

			// In play mode each renderer gets its own material instance; otherwise the shared
			// material asset is edited directly.
			if (this.UseInstanceWhenNotEditorMode && Application.isPlaying)
			{
				mat = ren.material;
			}
			else
			{
				mat = ren.sharedMaterial;
			}

			if (mat == null || !mat.HasProperty("_TintColor"))
				continue;

			// The material's existing alpha is kept, so only RGB is tinted.
			color.a = mat.GetColor("_TintColor").a;
			mat.SetColor("_TintColor", color);
		}

		Light light = effect.GetComponentInChildren<Light>();
		if (light != null)
			light.color = color;
	}
}
