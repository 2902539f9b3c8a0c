/*
 * Writes the wins, the max Elo rounded up (1499.2 shows 1500) and the minigame count into three
 * text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsView : MonoBehaviour {
	[SerializeField]
	private Text	_valueWins, _valueMaxElo, _valueMinigame;

	public void Init(uint winsValue, float maxEloValue, uint minigamesValue) {
		_valueWins.text = winsValue.ToString();
		_valueMaxElo.text = Mathf.CeilToInt(maxEloValue).ToString();
		_valueMinigame.text = minigamesValue.ToString();
	}
}
