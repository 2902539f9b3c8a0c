/*
 * Shows a quest's info panel once the pointer has been held on this element for
 * minPointerHoldDuration while IsActive is true. A static field tracks the single panel shown
 * across all activators, so opening one hides the previous one. Releasing the pointer resets the
 * hold timer and hides this activator's panel one second later.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class QuestInfoActivator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private static QuestInfo _currentActiveInfo;
    private float minPointerHoldDuration;
    private float localHoldDuration;
    private bool isHolding;
    [SerializeField] private QuestInfo _questInfo;

    public bool IsActive { get; set; }

    void Update()
    {
        if (IsActive && isHolding)
        {
            localHoldDuration += Time.deltaTime;
            if (localHoldDuration >= minPointerHoldDuration)
            {
                // Cleared so the panel opens only once per press.
                isHolding = false;
                if (_currentActiveInfo != null)
                {
                    _currentActiveInfo.gameObject.SetActive(false);
                    _currentActiveInfo = null;
                }
                _currentActiveInfo = _questInfo;
                _currentActiveInfo.gameObject.SetActive(true);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isHolding = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHolding = false;
        localHoldDuration = 0;
        Invoke("DisableInfo",1.0f);
    }

    private void DisableInfo()
    {
        _questInfo.gameObject.SetActive(false);
    }
}
