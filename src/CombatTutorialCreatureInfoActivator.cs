using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The combat tutorial's counterpart of CreatureInfoActivator: while the pointer holds the card,
/// the tutorial info pop-up shows the creature's name, its ability text and its picture from data;
/// releasing closes it.
/// </summary>
public class CombatTutorialCreatureInfoActivator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public CreatureData data;

    bool isHolding;
    CombatTutorialInfoManager popup;

    void Update()
    {
        if (isHolding)
        {
            // Cleared first so the pop-up opens once per press.
            isHolding = false;
            CombatTutorialInfoManager.ShowPopUp(data.creatureNameLocaKey, data.positiveAbilityLocaKey, data.texture as Texture2D);
            // ShowPopUp puts the new pop-up last under the canvas.
            Transform canvas = GameObject.Find("Canvas").transform;
            popup = canvas.GetChild(canvas.childCount - 1).GetComponent<CombatTutorialInfoManager>();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isHolding = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHolding = false;
        ClosePopup();
    }

    void OnDestroy()
    {
        ClosePopup();
    }

    void ClosePopup()
    {
        if (popup != null)
        {
            popup.ClosePopupBox();
            popup = null;
        }
    }
}
