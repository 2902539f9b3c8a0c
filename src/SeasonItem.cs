/*
 * Fills one leaderboard row from a server entry: rank, level, name and Elo. The row gets a
 * highlighted background with black text when it is the player's own position, and a crown icon
 * chosen by the entry's highlight type.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class SeasonItem : MonoBehaviour {
	[SerializeField]
	private Text					_listRank;
	[SerializeField]
	private Text 					_listLevel;
	[SerializeField]
	private Image					_crownIcon;
	[SerializeField]
	private Text					_listPlayerName;
	[SerializeField]
	private Text 					_listEffort;
	[SerializeField] 
	private Image					_backgroundReference;
	[SerializeField]
	private Sprite					_ownHighlightedBackground;
	[SerializeField]
	private List<Crown>				_crowns;

	public void Init(RPC_DATA_Leaderboard_Element item, uint ownPosition) {
		if(item.mPosition == ownPosition) {
			_backgroundReference.sprite = _ownHighlightedBackground;
			_listRank.color = Color.black;
			_listLevel.color = Color.black;
			_listPlayerName.color = Color.black;
			_listEffort.color = Color.black;
		}

		_listRank.text = item.mPosition.ToString();
		_listLevel.text = item.mLevel.ToString();
		_listPlayerName.text = item.mName.ToString();
		_listEffort.text= item.mElo.ToString();

		UpdateCrowns(item.mHightlight);
	}

	private void UpdateCrowns(LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT type) {
		// NONE and the COUNT value hide the crown. Any other type shows it at 64x64 with its
		// rotation reset.
		if(type == LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT.HIGHTLIGHT_NONE || type == LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT.COUNT) {
			_crownIcon.gameObject.SetActive(false);
		} else {
			_crownIcon.sprite = GetCrownIcon(type);
			_crownIcon.rectTransform.sizeDelta = new Vector2(64,64);
			_crownIcon.rectTransform.localEulerAngles = Vector3.zero;
			_crownIcon.gameObject.SetActive(true);
		}
	}

	private Sprite GetCrownIcon(LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT type) {
		// The first crown with a matching type wins. With no match, the sprite becomes null while
		// the icon stays visible.
		foreach(Crown crown in _crowns) {
			if(crown.type == type) {
				return crown.sprite;
			}
		}
		return null;
	}
}
