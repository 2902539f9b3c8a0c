/*
 * Lets a UI window be dragged by adding each event's pointer delta to its position. It also sets
 * the _Size float on its Image material.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIWindowBase : MonoBehaviour, IDragHandler {



    RectTransform m_transform;

    void Start() {
        m_transform = GetComponent<RectTransform>();
    }

    public void OnDrag(PointerEventData eventData) {
        m_transform.position += new Vector3(eventData.delta.x , eventData.delta.y);
    }

    public void ChangeStrength(float value)
    {
        GetComponent<Image>().material.SetFloat("_Size", value);
    }
}
