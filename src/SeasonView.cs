/*
 * Builds the season leaderboard list by loading a row prefab from an asset bundle and creating one
 * SeasonItem per stored entry, then scrolls to the top. Init stores the data and builds right away
 * only if the object is active in the hierarchy. OnEnable rebuilds from the stored data, so
 * entries given while the view is hidden appear once it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonView : MonoBehaviour {
	[SerializeField]
	private VerticalLayoutGroup _itemList;
	[SerializeField]
	private ScrollRect			_scrollRect;
	[SerializeField]
	private Text 				_durationUntilSeasonEnds;
	[SerializeField]
	private Text				_seasonSwitchButtonText;

	private List<GameObject>	_gameObjectItemList = new List<GameObject>();
	private List<RPC_DATA_Leaderboard_Element> _storedEntries;
	private uint 				_storedOwnPosition;
	private bool				_isCurrentList;

	public string durationUntilSeasonEnds {
		set { _durationUntilSeasonEnds.text = value; }
	}

	public bool IsCurrentList {
		set {_isCurrentList = value;}
	}

	public void Init(List<RPC_DATA_Leaderboard_Element> entries, uint ownPosition, bool isCurrentList) {
		_isCurrentList = isCurrentList;
		_storedEntries = entries;
		_storedOwnPosition = ownPosition;
		if (gameObject.activeInHierarchy) {
			StartCoroutine(InitSeasonItems(_storedEntries, _storedOwnPosition));
		}
	}

	void OnEnable() {
		if (_storedEntries != null) {
			// Stops any build already running so this rebuild does not interleave with an earlier
			// one.
			StopAllCoroutines();
			StartCoroutine(InitSeasonItems(_storedEntries, _storedOwnPosition));
		}
	}

	void OnDisable() {
		// Stopping here interrupts a half-built list; OnEnable rebuilds it from scratch.
		StopAllCoroutines();
	}

	private void CleanUpGameObjectList() {
		foreach(GameObject item in _gameObjectItemList) {
			Destroy(item);
		}
		_gameObjectItemList.Clear();
	}

	private IEnumerator InitSeasonItems(List<RPC_DATA_Leaderboard_Element> entries, uint ownPosition) {
		// Destroying the previous rows first keeps a rebuild from duplicating them.
		CleanUpGameObjectList();

		_seasonSwitchButtonText.text = Localization.Get("LEADERBOARD_CURRENT_SEASON_BNT");

		GameObject go = null;
		// Waits for the bundle load, and the callback hands the prefab back through go.
		yield return StartCoroutine (AssetBundleDownloader.GetObject<GameObject> ("deckselection.core", "SeasonItem.prefab", 
			value => { go = value; }, false)
		);

		if(entries != null) {
			for (int i = 0; i < entries.Count; i++) {
				GameObject seasonItem = Instantiate(go) as GameObject;
				seasonItem.transform.SetParent(_itemList.transform);
				seasonItem.transform.localScale = Vector3.one;
				seasonItem.transform.localPosition = Vector3.zero;

				_gameObjectItemList.Add(seasonItem);
				seasonItem.GetComponent<SeasonItem>().Init(entries[i], ownPosition);
			}
		}
		// Waiting one frame lets the layout group place the new rows before the scroll is reset. A
		// normalized position of 1 is the top.
		yield return null;
		_scrollRect.verticalNormalizedPosition = 1;
		_scrollRect.content.anchoredPosition = new Vector2(_scrollRect.content.anchoredPosition.x, 0);
	}
}
