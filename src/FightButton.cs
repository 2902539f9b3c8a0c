using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The deck selection page's button that starts matchmaking. SetActive keeps it shown and only
/// allows or blocks pressing it.
/// </summary>
[RequireComponent(typeof(Button))]
public class FightButton : MonoBehaviour
{
    public void SetActive(bool active)
    {
        GetComponent<Button>().interactable = active;
    }
}
