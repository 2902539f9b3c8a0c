/*
 * Shows localized speech text in a bubble. Setting Type picks the SpeechData entry for that type
 * and shows one of its localization keys at random. Tutorial quests instead build the key from the
 * quest id and whether the quest is done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SpeechData
{
    public QUEST_SPEECH_TYPE Type;
    public List<string> LocaKeys;
}

public class QuestSpeechBubble : MonoBehaviour
{
    [SerializeField] private Text _speechTextField;
    [SerializeField] private List<SpeechData> _speechData = new List<SpeechData>();

    public QUEST_SPEECH_TYPE Type
    {
        set
        {
            // A type with no entry leaves the current text unchanged.
            var data = GetSpeechDataByType(value);
            if (data != null)
            {
                // The int overload of Range excludes the upper bound, so index runs from 0 to
                // Count - 1.
                int index = UnityEngine.Random.Range(0, data.LocaKeys.Count);
                SetSpeechTextByIndex(data, index);
            }
        }
    }

    public void SetTutorialSpeechTextByQuestId(uint questId,bool questDone)
    {
        // For quest 3 the key is QUEST_TUTORIAL_DONE_3 or QUEST_TUTORIAL_INTRO_3.
        if (questDone)
            _speechTextField.text = Localization.Get("QUEST_TUTORIAL_DONE_" + questId); 
        else
            _speechTextField.text = Localization.Get("QUEST_TUTORIAL_INTRO_" + questId);
    }

    private void SetSpeechTextByIndex(SpeechData data, int index)
    {
        string locaKey = data.LocaKeys[index];
        _speechTextField.text = Localization.Get(locaKey);
    }

    private SpeechData GetSpeechDataByType(QUEST_SPEECH_TYPE type)
    {
        // When types repeat, the first matching entry wins.
        foreach (var data in _speechData)
        {
            if (data.Type == type)
            {
                return data;
            }
        }
        return null;
    }
}
