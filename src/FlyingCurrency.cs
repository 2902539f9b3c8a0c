/*
 * Shows a number as a row of tinted digit images plus a currency icon, and destroys itself once
 * each of those images reports its fade finished. Setting Count builds the row and links each
 * image back through Digit.Parent. Digit forwards its fade end to OnFinishFade, which counts calls
 * against _numDigits. Sprites and Color must be set before Count, because the setter reads both.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Digit : MonoBehaviour
{
	public FlyingCurrency Parent
	{
		get; set;
	}

	public void OnFinishFade()
	{
		Parent.OnFinishFade();
	}
}

public class FlyingCurrency : MonoBehaviour
{
	[SerializeField]
	private GameObject _digitPrefab;

	[SerializeField]
	private HorizontalLayoutGroup _group;

	public Sprite[] Sprites
	{
		get; set;
	}

	public SET_COLOR Color
	{
		private get; set;
	}

	private int _numDigits;
	public int Count
	{
		set
		{
			GameObject go = null;
			// Subtracting 48 from the character codes gives digit values. For 305, the codes
			// 51,48,53 are reversed to 53,48,51, which gives 5,0,3. The lowest digit therefore
			// enters the group first.
			int[] digits = Convert.ToString(value).Select((char c) => { return Convert.ToInt32(c); }).ToArray();
			Array.Reverse(digits);

			_numDigits = digits.Length;

			for (int i = 0; i < digits.Length; i++)
			{
				digits[i] = digits[i] - 48;

				go = Instantiate(_digitPrefab) as GameObject;
				go.transform.SetParent(_group.transform);
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;

				go.GetComponent<Image>().sprite = Sprites[digits[i]];
				go.GetComponent<Image>().color = SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[(int)Color];

				go.GetComponent<Digit>().Parent = this;
			}

			// Add Coin Icon
			_numDigits ++;
			go = Instantiate(_digitPrefab) as GameObject;
			go.transform.SetParent(_group.transform);
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			go.GetComponent<Image>().sprite = Sprites[11];
			go.GetComponent<Image>().color = SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[(int)Color];

			go.GetComponent<Digit>().Parent = this;

			gameObject.SetActive(true);
		}
	}

	private int _digitsFadeFinished;
	public void OnFinishFade()
	{
		_digitsFadeFinished++;
		if(_digitsFadeFinished == _numDigits)
		{
			Destroy(gameObject);
		}
	}
}
