/*
 * Disables the clicked reward's own Button so it can't be pressed again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialShopReward : MonoBehaviour
{
    public void OnRewardClicked()
    {
        GetComponent<Button>().interactable = false;
    }
}
