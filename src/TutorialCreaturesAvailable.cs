/*
 * Shows one creature's fusion progress in a tutorial panel: its level, the duplicates it has
 * against the duplicates it needs, a fill bar and an arrow that marks a possible fusion.
 * InitFusionData stores the data and redraws at once through SetFusionData, which also turns the
 * panel on. DisableRaycast stops every graphic here from catching pointer hits.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCreaturesAvailable : MonoBehaviour
{
	// Fields
	[SerializeField]
	private CreatureFusionData _fusionData;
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

	// Methods
	public void InitFusionData(CreatureFusionData fusionData)
	{
		this._fusionData = fusionData;
		this.SetFusionData();
	}

	private void SetFusionData()
	{
		// A level of zero or below shows as blank text.
		this._levelText.text = ((this._fusionData.Level <= 0) ? string.Empty : this._fusionData.Level.ToString());
		// A maxed creature shows "MAX"; any other status shows a count such as "3 / 5".
		this._availableText.text = ((this._fusionData.fusionStatus != CREATURE_FUSION_STATUS.MAXED) ? (this._fusionData.DuplicatesAvailable + " / " + this._fusionData.DuplicatesNeeded) : "MAX");
		// This ratio drives both the fill and the branch below. For example, 3 of 5 gives 0.6.
		// Float division by a zero need gives infinity when some duplicates exist, which passes
		// the check below.
		float num = (float)this._fusionData.DuplicatesAvailable / (float)this._fusionData.DuplicatesNeeded;
		this._dublicatesBackground.GetComponent<Image>().sprite = this.fusionNormalBackground;
		this._dublicatesBackground.GetComponent<Image>().color = Color.white;
		this._dublicatesNeededProgressBar.gameObject.SetActive(true);
		this._dublicatesNeededProgressBar.fillAmount = num;
		// The copied material lets SetColor tint only this bar, not other graphics that share the
		// source material.
		this._dublicatesNeededProgressBar.material = new Material(this._dublicatesNeededProgressBar.material);
		// A full bar gets the glow sprite and the first colour. The arrow appears only when the
		// status is FUSABLE, so a full bar on a maxed creature shows no arrow.
		if (num >= 1f)
		{
			this._dublicatesBackground.GetComponent<Image>().sprite = this.fusionGlowBackground;
			this._fusionPossibleArrow.gameObject.SetActive((this._fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE) ? true : false);
			this._dublicatesNeededProgressBar.material.SetColor("_Color", SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[0]);
		}
		else
		{
			this._dublicatesBackground.GetComponent<Image>().sprite = this.fusionNormalBackground;
			this._fusionPossibleArrow.gameObject.SetActive(false);
			this._dublicatesNeededProgressBar.material.SetColor("_Color", SingletonMonobehaviour<Utility>.Instance.FusionProgressColorTypes[1]);
		}
		// The panel is turned on only after every field has been filled.
		base.gameObject.SetActive(true);
	}

	public void DisableRaycast()
	{
		_dublicatesBackground.GetComponent<Image>().raycastTarget = false;
		_dublicatesNeededProgressBar.raycastTarget = false;
		_levelText.raycastTarget = false;
		_availableText.raycastTarget = false;
		_fusionPossibleArrow.raycastTarget = false;
	}

	public void OnFusionClicked()
	{
	}

	private void OnFusionSuccess(CreatureFusionData fusionData)
	{
	}
}
