/*
 * Keeps the BaseRaycaster of each enabled Raycaster in step with one static Enabled flag. Setting
 * the flag from anywhere raises a static event that every subscribed instance handles.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Raycaster : MonoBehaviour
{
    #region serialized private fields
    [SerializeField]
    private BaseRaycaster _raycaster;
    #endregion


    #region private fields
    private static System.Action<bool> EventEnabledChanged = (a) => { };
    private static bool _enabled = true;
    #endregion


    #region public properties
    public static bool Enabled
    {
        get { return _enabled; }
        // The new value is stored first and then passed to all subscribed instances.
        set { EventEnabledChanged(_enabled = value); }
    }
    #endregion


    #region public methods
    private void OnEnable()
    {
        EventEnabledChanged += OnEnabledChanged;
        // Refresh applies any change made while this instance was disabled and therefore not
        // subscribed.
        Refresh();
    }
    private void OnDisable()
    {
        EventEnabledChanged -= OnEnabledChanged;
    }

    public void SetEnabled(bool enabled)
    {
        Enabled = enabled;
    }

    private void OnEnabledChanged(bool enabled)
    {
        if (_raycaster != null)
            _raycaster.enabled = enabled;
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        OnEnabledChanged(Enabled);
    }
    #endregion
}
