/*
 * Fills a quest info panel with a localized difficulty header, localized quest text and a star
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestInfo : MonoBehaviour
{
    [SerializeField] private Text _difficultyHeader;
    [SerializeField] private Text _infoText;
    [SerializeField] private Image _stars;

    public void Init(QUEST_DIFFICULTY difficulty,int questId, Sprite stars)
    {
        // The key uses the enum's numeric value, so a difficulty of 2 looks up QUEST_DIFFICULTY_2.
        _difficultyHeader.text = Localization.Get("QUEST_DIFFICULTY_" + ((int)difficulty));
        _infoText.text = Localization.Get("QUEST_INFO_" + questId);
        _stars.sprite = stars;
    }
}
