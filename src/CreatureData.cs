using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public struct CreatureData
{
    public Texture texture;
    public Texture coloredBackground;
    public int CreatureID;
    public string creatureNameLocaKey;
    public CreatureType creatureType;
    public SET_COLOR setColor;
    public bool isEnemyCreature;
    public string positiveAbilityLocaKey;
    public string negativeAbilityLocaKey;

    public List<TutorialAbility> tutorialAbilitiesPositive;
    public List<TutorialAbility> tutorialAbilitiesNegative;

    /// <summary>
    /// Once set, this data should not be shown again by a later popup.
    /// </summary>
    public bool dataIsUsed; // this can only be used once, as the data in the popup will be deleted after the popup has been removed, therefore E.G. on SwitchTextures only use the second switchtextures if it has been set to used

    public void SetUsage()
    {
        dataIsUsed = true;
    }
}
