/*
 * Switches a button between two serialized sprite pairs. Setting IsSelected stores the flag and
 * applies the selected or normal pair to the button and icon images, even when the value is
 * unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{
	[SerializeField]
	private Image _buttonImage, _iconImage;

	[SerializeField]
	private ButtonData _selected, _normal;

	private bool     _isSelected;
	public bool IsSelected
	{
		get { return _isSelected; }
		set
		{
			_isSelected = value;
			if(value)
			{
				_buttonImage.sprite = _selected.ButtonSprite;
				_iconImage.sprite = _selected.IconSprite;
			}
			else
			{
				_buttonImage.sprite = _normal.ButtonSprite;
				_iconImage.sprite = _normal.IconSprite;
			}
		}
	}

	[Serializable]
	public struct ButtonData
	{
		public Sprite ButtonSprite;
		public Sprite IconSprite;
	}
}
