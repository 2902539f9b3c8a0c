/*
 * Shows a champion's deck health and its creature-HP and ability-damage passive multipliers, and
 * swaps the background sprite between an available and an unavailable look. Assigning fusionData
 * refreshes all three texts at once, while setEnabled only changes the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampionStatsView : MonoBehaviour
{
    [SerializeField]
    private Text _lifeValue;
    [SerializeField]
    private Text _healthMultiplierValue;
    [SerializeField]
    private Text _damageMultiplierValue;
    [SerializeField]
    private Sprite _championAvailabelBackground;
    [SerializeField]
    private Sprite _championNotAvailableBackground;
    private CreatureFusionData _fusionData;

    public CreatureFusionData fusionData { set { _fusionData = value; UpdateView(); } }

    /// <summary>
    /// Looks up the Image on this object on each set; false selects the not-available sprite.
    /// </summary>
    public bool setEnabled { set { if (value) { GetComponent<Image>().sprite = _championAvailabelBackground; } else { GetComponent<Image>().sprite = _championNotAvailableBackground;} } }

    private void UpdateView()
    {
        // Health comes from FusionMaster.GetDeckHP, not from the fusion data's own HP value.
        _lifeValue.text = FusionMaster.GetDeckHP(_fusionData).ToString();
        _healthMultiplierValue.text = "x " + _fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP);
        _damageMultiplierValue.text = "x " + _fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG);
    }
}
