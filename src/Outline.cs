using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Outline for creature and ability images.
/// </summary>
public class Outline : MonoBehaviour
{
    /// <summary>
    /// Raw Image of the outline.
    /// </summary>
    private RawImage outline;

    /// <summary>
    /// Graphic of the parent object.
    /// </summary>
    private Graphic parentGraphic;

	/// <summary>
	/// At awake, getting all neccessary components.
	/// </summary>
    private void Awake()
    {
        outline = GetComponent<RawImage>();
        // Per-instance material, so changing one outline's material does not affect the others.
        outline.material = new Material(outline.material);
    }

	/// <summary>
	/// At start, setting the texture to the correct size and position.
	/// </summary>
	private void Start()
    {
        parentGraphic = transform.parent.GetComponent<Graphic>();
        if (parentGraphic == null)
        {
            return;
        }

        // Exact type match, so a subclass of Image or RawImage gets no texture.
        if (parentGraphic.GetType() == typeof(Image))
        {
            outline.texture = ((Image)parentGraphic).sprite.texture;
        }
        else if (parentGraphic.GetType() == typeof(RawImage))
        {
            outline.texture = ((RawImage)parentGraphic).texture;
        }

        outline.rectTransform.anchorMax = transform.parent.GetComponent<RectTransform>().anchorMax;
        outline.rectTransform.anchorMin = transform.parent.GetComponent<RectTransform>().anchorMin;
        outline.rectTransform.sizeDelta = transform.parent.GetComponent<RectTransform>().sizeDelta;
        transform.localScale = Vector3.one * 1.2f;
    }
}
