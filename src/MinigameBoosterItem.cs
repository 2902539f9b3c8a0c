/*
 * Fills one booster tile in the minigame list. The name and icon depend on whether the reward is a
 * creature set or a currency, and the chance shows as a percentage. A 0% tile is greyed, and odd
 * rows hide the back background.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinigameBoosterItem : MonoBehaviour
{
    [SerializeField]
    private Image _backBackground;

    [SerializeField]
    private Image _background;

    [SerializeField]
    private Text _name;

    [SerializeField]
    private Text _percentage;

    [SerializeField]
    private Image _icon;

    public RPC_DATA_Minigame_Booster Data { get; private set; }

    public int Percentage { get; private set; }


    public void Init(RPC_DATA_Minigame_Booster data, int percentage, SpriteHolder reatureSprites, Sprite[] currencySprites, int index)
    {
        Data = data;
        Percentage = percentage;

        switch (data.mIdReward)
        {
            case REWARD_TYPE.REWARD_TYPE_CREATURE:
                // Creatures are shown by their set: the set ID picks both the localised "SetName"
                // text and the sprite.
                int setID = RPC_LS_ClientDatabaseInit.instance.GetColorAndSetIDForCreature(data.mRewardTypeValue).Value;
                _name.text = Localization.Get("SetName" + setID).ToUpper();
                _icon.sprite = reatureSprites.GetSpriteWithID(setID);
                _icon.SetNativeSize();
                break;

            case REWARD_TYPE.REWARD_TYPE_CURRENCY:
                _name.text = Localization.Get("CURRENCY_HEADER_" + data.mRewardTypeValue);
                _icon.sprite = GetFirstSpriteById(currencySprites, data.mRewardTypeValue);
                // Currency icons get a fixed size of 210 instead of the sprite's own size.
                _icon.GetComponent<RectTransform>().sizeDelta = new Vector2(210, 210);
                break;

            default:
                // Other reward types log an error and leave the name and icon as they were.
                Debug.LogError("The following reward type is not handled: " + data.mIdReward);
                break;
        }

        _percentage.text = percentage + "%";

        // The grey colours are not reset here. Minigame destroys and recreates the tiles on each
        // rebuild.
        if (percentage == 0)
        {
            _icon.color = Color.gray;
            _background.color = Color.gray;
        }

        if (index%2 == 1)
        {
            _backBackground.gameObject.SetActive(false);
        }

    }

    private Sprite GetFirstSpriteById(Sprite[] currencySprites, int id)
    {
        // Returns the first sprite, in array order, whose name contains "icon_" followed by the
        // ID, or null if none does.
        foreach (Sprite sprite in currencySprites)
        {
            if (sprite.name.Contains("icon_" + id))
            {
                return sprite;
            }
        }

        return null;
    }
}
