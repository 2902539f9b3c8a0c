// Stand-in for the engine (UnityEngine.EventSystems): pointer event types and ExecuteEvents; a raycast hits the UI graphics
// whose rectangle holds the point, and the pointer (which only the typed commands move) is over none.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;
        // Never null: without one in the scene a detached instance answers.
        public static EventSystem current => s_current ??= new EventSystem();
        void OnEnable() => s_current = this;
        void OnDisable() { if (s_current == this) s_current = null; }
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
        // Every active graphic that takes raycasts and whose rectangle, centred on its place on the screen, holds the point.
        public void RaycastAll(PointerEventData eventDataCurrent, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            if (Camera.main == null) return;
            foreach (var g in Engine.SceneObjects().Reverse())
            {
                var graphic = g.GetComponent<Graphic>();
                if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget) continue;
                Vector3 at = Camera.main.WorldToScreenPoint(g.transform.position);
                Vector2 size = ((RectTransform)g.transform).sizeDelta;
                if (Mathf.Abs(eventDataCurrent.position.x - at.x) <= size.x / 2f && Mathf.Abs(eventDataCurrent.position.y - at.y) <= size.y / 2f)
                    raycastResults.Add(new RaycastResult { gameObject = g });
            }
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

        // Calls the handler on each component of the object that implements T and is active (a Behaviour must be enabled).
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool any = false;
            foreach (var h in target.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                functor(h, eventData);
                any = true;
            }
            return any;
        }
    }
}
