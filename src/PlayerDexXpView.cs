/*
 * Fills a profile header in one call from a name and XP data: the level, badge, "EXP current /
 * needed" text, progress fill, and the total XP multiplier as a percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDexXpView : MonoBehaviour
{

    [SerializeField]
    private Text _playerNameText;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Image _levelRing;
    [SerializeField]
    private Text _xpText;
    [SerializeField]
    private Image _progressBar;
    [SerializeField]
    private Text _xpMultiplier;

    public void Init(string playerName, RPC_DATA_XP xpData)
    {
        _playerNameText.text = playerName;
        _levelText.text = (xpData.mCurrentLevel).ToString();
        _levelRing.sprite = SingletonMonobehaviour<XpManager>.Instance.GetBadgeSpriteForLevel(xpData.mCurrentLevel, IMAGE_SIZE.BIG);
        _xpText.text = "EXP  " + xpData.mCurrentXP.ToString() + " / " + xpData.mNeededXpToLevelUp.ToString();
        _progressBar.fillAmount = (float)xpData.mCurrentXP / (float)xpData.mNeededXpToLevelUp;
        // The multiplier is scaled by 100 and cast to uint, which truncates rather than rounds.
        // For example, 1.5 becomes "x 150%".
        _xpMultiplier.text = "x " + (((uint)(RPC_LS_ClientDatabaseInit.instance.getXpMultiplyerTotalCreatureLevel() * 100f))).ToString() + "%";
    }
}
