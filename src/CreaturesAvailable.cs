/*
 * Shows one creature's fusion progress in a UI tile. InitFusionData stores the recipe, fetches the
 * fusion data for the recipe's result id, and SetFusionData renders level, duplicate counts, a
 * fill bar, a background sprite and an arrow. A click subscribes to the fuse-success event before
 * calling Fuse, and the handler unsubscribes itself and re-renders with the data it receives. The
 * recipe must be set before SetFusionData runs, because the collected-creature check reads its
 * result id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreaturesAvailable : MonoBehaviour {
	[SerializeField]
	private CreatureFusionData _fusionData;

	// Private SerializeField
	[SerializeField]
	private Text _levelText;
	[SerializeField]
	private Text _availableText;
	[SerializeField]
	private Image _dublicatesNeededProgressBar;
	[SerializeField]
	private GameObject _dublicatesBackground;
	[SerializeField]
	private Image _fusionPossibleArrow;
	public Sprite fusionNoCreatureBackground;
	public Sprite fusionNormalBackground;
	public Sprite fusionGlowBackground;

	// Private
	private Recipe _recipe;

	public void InitFusionData(Recipe r)
	{
		_recipe = r;
		_fusionData = FusionMaster.GetCreatureFusionData(r.mResult.mIdResult);
		SetFusionData();
	}

	private void SetFusionData()
	{
		// A level of 0 or below shows no text rather than "0".
		_levelText.text = _fusionData.Level > 0 ? _fusionData.Level.ToString() : string.Empty;
		// MAXED replaces the counts with "MAX"; otherwise the label reads e.g. "3 / 4".
		_availableText.text = _fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED ? "MAX" : _fusionData.DuplicatesAvailable.ToString() + " / " + _fusionData.DuplicatesNeeded.ToString();

		// Ratio of available to needed duplicates, e.g. 3 of 4 gives 0.75; a ratio of 1.0 or more
		// takes the glow branch below.
		float progress = (float)_fusionData.DuplicatesAvailable / (float)_fusionData.DuplicatesNeeded;

		if (RPC_LS_ClientDatabaseInit.instance.hasCollectedCreature(_recipe.mResult.mIdResult))
		{
			_dublicatesBackground.GetComponent<Image>().sprite = fusionNormalBackground;
			_dublicatesBackground.GetComponent<Image>().color = Color.white;
			_dublicatesNeededProgressBar.gameObject.SetActive(true);
			_dublicatesNeededProgressBar.fillAmount = progress;
			// Copies the material so the colour set below tints only this bar and not other images
			// that share the material.
			_dublicatesNeededProgressBar.material = new Material(_dublicatesNeededProgressBar.material);

			if (progress >= 1.0f)
			{
				//glow + optional pfeil
				_dublicatesBackground.GetComponent<Image>().sprite = fusionGlowBackground;
				// The arrow appears only for FUSABLE, so a full bar with another status, such as
				// MAXED, glows without the arrow.
				_fusionPossibleArrow.gameObject.SetActive(_fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE);
				// Colour index 0 marks a full bar, and index 1 in the else branch marks a partial
				// one.
				_dublicatesNeededProgressBar.material.SetColor("_Color", SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[0]);
			}
			else
			{
				_dublicatesBackground.GetComponent<Image>().sprite = fusionNormalBackground;
				_fusionPossibleArrow.gameObject.SetActive(false);
				_dublicatesNeededProgressBar.material.SetColor("_Color", SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[1]);
			}
		}
		else
		{
			// A creature that has not been collected gets no bar and no arrow, only the
			// no-creature background.
			_dublicatesNeededProgressBar.gameObject.SetActive(false);
			_fusionPossibleArrow.gameObject.SetActive(false);
			_dublicatesBackground.GetComponent<Image>().sprite = fusionNoCreatureBackground;
			_dublicatesBackground.GetComponent<Image>().color = Color.white;
		}

		// The tile is activated only after all of its content is set.
		gameObject.SetActive(true);
	}

	public void OnFusionClicked()
	{
		FusionMaster.eventFuseSuccess += OnFusionSuccess;
		FusionMaster.Fuse(_fusionData);
	}

	private void OnFusionSuccess(CreatureFusionData fusionData)
	{
		// Removed before re-rendering, so that a later success event does not update this tile
		// again.
		FusionMaster.eventFuseSuccess -= OnFusionSuccess;

		_fusionData = fusionData;
		SetFusionData();
	}
}
