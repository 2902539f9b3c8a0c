/*
 * Makes its button non-interactable once the reward is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopReward : MonoBehaviour
{
    public void OnRewardClicked()
    {
        GetComponent<Button>().interactable = false;
    }
}
