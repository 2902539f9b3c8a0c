/*
 * Applies an inspector-set colour to one image, once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HardCurrencyViewRecolorElement : MonoBehaviour {
	[SerializeField]
	private Color _color;
	[SerializeField]
	private Image _image;
	
	// Use this for initialization
	void Start () {
		_image.color = _color;
	}
}
