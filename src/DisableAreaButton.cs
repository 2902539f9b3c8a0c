/*
 * On Awake, greys out an area. It disables this component, gives the child button's image and the
 * background image their own material copies tinted a dim, semi-transparent grey, and makes the
 * child button non-interactable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class DisableAreaButton : MonoBehaviour {
	public Image bgIMG;

	private void Awake() {
		enabled = false;
		var img = GetComponentInChildren<Button>().GetComponent<Image>();
		img.material = new Material(img.material);

		img.material.SetColor("_Color", new Color(0.3f, 0.3f, 0.3f, 0.7f));
		bgIMG.material = new Material(bgIMG.material);
		bgIMG.material.SetColor("_Color", new Color(0.3f, 0.3f, 0.3f, 0.7f));
		GetComponentInChildren<Button>().interactable = false;
	 }
}
