/*
 * Fills one reward row from a MinigameRewardData: the localized name, the percentage with a "%"
 * suffix, and the icon sprite, which is forced to 210 by 210.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameRewardItem : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _percentage;
    [SerializeField]
    private Image _icon;

    public void Init(MinigameRewardData data)
    {
        _name.text = Localization.Get(data.locaKey);
        _percentage.text = data.percentage + "%";
        _icon.sprite = data.icon;
        _icon.GetComponent<RectTransform>().sizeDelta = new Vector2(210, 210);
    }
}
