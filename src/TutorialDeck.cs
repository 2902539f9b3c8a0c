/*
 * A selectable tutorial deck card whose localized name comes from its id. Setting selected shows
 * or hides a check mark and border at once, then scales the card over 0.15 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialDeck : MonoBehaviour
{
	[SerializeField] private Text _nameText;
	[SerializeField] private RawImage _check;
	[SerializeField] private RawImage _selectionBorder;
	
	public int id;
	public int deckColor = 0;
    private bool _selected = false;

#pragma warning disable
	private const float _selectionAnimationDuration = .15f;
	private const float _selectionSizeGain = .1f;

    void Awake()
    {
        _nameText.text = Localization.Get("SetName" + id);
    }
	
	public bool selected
	{
		get
	    {
		    return _selected;
	    }
		
		set
		{
			// Each assignment starts a new animation coroutine, even when the value does not
			// change.
			_selected = value;
			StartCoroutine(SelectAnimation(_selected));
		}
	}
	
	private IEnumerator SelectAnimation(bool isSelected)
	{
		float localAnimationTime = 0.0f;
		Vector3 currentScale = gameObject.GetComponent<RectTransform>().localScale;
		// Selecting grows the card from its current scale by 0.1 per axis, so a scale of 1 becomes
		// 1.1; deselecting always returns it to 1.
		Vector3 newScale = isSelected ? new Vector3( currentScale.x + _selectionSizeGain, currentScale.y + _selectionSizeGain, currentScale.z + _selectionSizeGain) : Vector3.one;
		_check.gameObject.SetActive(isSelected); 	
		_selectionBorder.gameObject.SetActive(isSelected);
		
		
		while (localAnimationTime <= _selectionAnimationDuration )
		{
			gameObject.GetComponent<RectTransform>().localScale = Vector3.Lerp( currentScale, newScale, localAnimationTime / _selectionAnimationDuration);
			localAnimationTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}	
	}
	
	/// <summary>
	/// A shallow field copy; the faction popup uses it to keep the chosen id, color and selection
	/// state.
	/// </summary>
	public TutorialDeck Clone()
	{
		return (TutorialDeck)MemberwiseClone();
	}
}
