using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Makes its object follow the pointer while dragged. Both events pass the object's world
/// position; the creatures add and remove this component while they may be played.
/// </summary>
public class DragHandler : MonoBehaviour, IDragHandler, IEndDragHandler
{
    public event OnDragDelegate OnDragEvent = delegate { };
    public event OnEndDragDelegate OnEndDragEvent = delegate { };

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 0));
        // Keeps the object's own depth so it stays on its canvas plane.
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        OnDragEvent(transform.position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragEvent(transform.position);
    }
}
