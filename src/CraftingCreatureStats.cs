/*
 * Fills a creature's stat panel on the crafting screen: health, the two champion multipliers, the
 * XP multiplier and the ability description. InitStats stores the fusion data and must run before
 * isUpcomingActive is set, since every update reads _fusionData. Setting isUpcomingActive to true
 * shows current values plus next-level gains; false restores the plain view. Minions and monsters
 * hide both multiplier containers and champions show them. Minions and champions share one ability
 * text, while monsters get a player and rival pair.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CraftingCreatureStats : MonoBehaviour
{
    [SerializeField]
    private StatsContainer _healthContainer;
    [SerializeField]
    private GameObject _healthContainerBackground;
    [SerializeField]
    private StatsContainer _healthModifierContainer;
    [SerializeField]
    private StatsContainer _damageModifierContainer;
    [SerializeField]
    private StatsContainer _xpMultiplierContainer;
    [SerializeField]
    private Text _abilityText;
    [SerializeField]
    private GameObject _abilityBorder;
    [SerializeField]
    private Text _abilityPosText;
    [SerializeField]
    private Text _abilityNegText;

    /// <summary>
    /// Set by InitStats; every update method dereferences it, so none may run before InitStats.
    /// </summary>
    private CreatureFusionData _fusionData;

    public void InitStats(CreatureFusionData fusionData)
    {
        _fusionData = fusionData;

        UpdateNormalStats();
        UpdateAbilityText();
    }

    private void UpdateNormalStats()
    {
        // Only UpdateUpcomingDiff turns this highlight back on, when a champion multiplier
        // changes, so each plain refresh clears it first.
        _healthContainerBackground.SetActive(false);

        // Creature types other than these three leave the health and multiplier containers
        // untouched.
        switch(_fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                _healthModifierContainer.gameObject.SetActive(false);
                _damageModifierContainer.gameObject.SetActive(false);

                // HP is cast to uint; isMultiplier false gives a leading space instead of "x ".
                _healthContainer.UpdateNormal((uint)_fusionData.HP, false);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                _healthModifierContainer.gameObject.SetActive(true);
                _damageModifierContainer.gameObject.SetActive(true);
                _healthContainer.UpdateNormal((uint)_fusionData.HP, false);
                _healthModifierContainer.UpdateNormal(_fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP));
                _damageModifierContainer.UpdateNormal(_fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG));
                break;
        }

        // The XP factor is shown as a whole percentage: 1.25 becomes (uint)125 and reads "x 125%";
        // the cast drops fractions of a percent.
        _xpMultiplierContainer.UpdateNormal((uint)(RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel() * 100), true, "%");

    }

    /// <summary>
    /// Same layout as UpdateNormalStats but through UpdateCurrent, and it serves as the base that
    /// UpdateUpcomingDiff overwrites. Its champion branch leaves the multiplier containers' active
    /// state as it was.
    /// </summary>
    private void UpdateStats()
    {
        _healthContainerBackground.SetActive(false);

        switch (_fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                _healthModifierContainer.gameObject.SetActive(false);
                _damageModifierContainer.gameObject.SetActive(false);

                _healthContainer.UpdateCurrent((uint)_fusionData.HP, false);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                _healthContainer.UpdateCurrent((uint)_fusionData.HP, false);
                _healthModifierContainer.UpdateCurrent(_fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP));
                _damageModifierContainer.UpdateCurrent(_fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG));
                break;
        }

        _xpMultiplierContainer.UpdateCurrent((uint)(RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel() * 100), true, "%");
    }

    /// <summary>
    /// Write-only switch: true shows next-level gains, false redraws the plain values.
    /// </summary>
    public bool isUpcomingActive { set { if (value) UpdateUpcomingDiff(); else UpdateNormalStats(); } }

    private void UpdateUpcomingDiff()
    {
        UpdateStats();

        // Gain to the next level. For example, HP 120 and HPNextLevel 150 give 30, so the panel
        // shows " 120" from UpdateStats plus "(+30)". A gain of 0 redraws the plain value instead.
        int hpGain = (_fusionData.HPNextLevel - _fusionData.HP);

        switch(_fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                _healthModifierContainer.gameObject.SetActive(false);
                _damageModifierContainer.gameObject.SetActive(false);

                if (hpGain == 0)
                    _healthContainer.UpdateNormal((uint)_fusionData.HP, false);
                else
                    _healthContainer.UpdateUpcoming((uint)hpGain);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:

                if (hpGain == 0)
                    _healthContainer.UpdateNormal((uint)_fusionData.HP, false);
                else
                    _healthContainer.UpdateUpcoming((uint)hpGain);

                // The gain is rounded to two decimals before the zero test, so a tiny float
                // difference such as 0.001 counts as no change and keeps the plain "x 1.50" text.
                float hpMultiplierGain = (_fusionData.GETPassiveNext(CREATURE_PASSIVE_BONUS.CREATURE_HP) - _fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP));
                hpMultiplierGain = (float)Math.Round(hpMultiplierGain, 2);
                if (hpMultiplierGain == 0)
                    _healthModifierContainer.UpdateNormal(_fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.CREATURE_HP));
                else
                {
                    // The shared highlight marks that at least one champion multiplier grows at
                    // the next level.
                    _healthContainerBackground.SetActive(true);
                    _healthModifierContainer.UpdateUpcoming((float)Math.Round(hpMultiplierGain, 2));
                }

                float damageMultiplierGain = (_fusionData.GETPassiveNext(CREATURE_PASSIVE_BONUS.ABILITY_DMG) - _fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG));
                damageMultiplierGain = (float)Math.Round(damageMultiplierGain, 2);
                if (damageMultiplierGain == 0)
                    _damageModifierContainer.UpdateNormal(_fusionData.GETPassiveCurrent(CREATURE_PASSIVE_BONUS.ABILITY_DMG));
                else
                {
                    _healthContainerBackground.SetActive(true);
                    _damageModifierContainer.UpdateUpcoming(damageMultiplierGain);
                }

                break;
        }

        // In upcoming mode the XP row always shows "(+1%)", whatever the creature.
        _xpMultiplierContainer.UpdateUpcoming(1u, "%");
    }

    /// <summary>
    /// Each ability text is built by FusionMaster.FormatLoca from the ability's set id and whether
    /// the creature is currently fusable.
    /// </summary>
    private void UpdateAbilityText()
    {
        switch(_fusionData.creature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
                _abilityBorder.SetActive(false);
                _abilityText.text = FusionMaster.FormatLoca(_fusionData, (int)_fusionData.creature.abilityPos.setId, _fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE, false);
                break;
            // Monsters show two texts inside the visible border: the player-side effect from
            // abilityPos and the rival-side effect from abilityNeg, each under its localized
            // heading.
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                _abilityBorder.SetActive(true);
                _abilityPosText.text = Localization.Get("CREATURE_INFO_PLAYER") + "\n";
                _abilityPosText.text += FusionMaster.FormatLoca(_fusionData, (int)_fusionData.creature.abilityPos.setId, _fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE, false);

                _abilityNegText.text = Localization.Get("CREATURE_INFO_RIVAL") + "\n";
                _abilityNegText.text += FusionMaster.FormatLoca(_fusionData, (int)_fusionData.creature.abilityNeg.setId, _fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE, false);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                _abilityBorder.SetActive(false);
                _abilityText.text = FusionMaster.FormatLoca(_fusionData, (int)_fusionData.creature.abilityPos.setId, _fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE, false);
                break;
        }
    }
}
