/*
 * Menu page base whose Init swaps its background for a Resources sprite named by the active
 * crafting color's numeric value.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftingPageBase<T> : BaseMenuPage<T>  where T : CraftingPageBase<T> {
	//BACKGROUND

	[SerializeField]
	public Image _background;

	//BASE CLASS METHODS

	protected override void Init() {
		int colorId = (int)DeckCustomizationPage.activeCraftingColor;

		_background.sprite = Resources.Load<Sprite>("FL_Background_"+colorId);
	}
}
