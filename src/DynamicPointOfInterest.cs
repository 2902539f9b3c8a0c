/*
 * Shows a radar event as a clickable marker that fills up over the event's lifetime and destroys
 * itself once the event has ended. Init must run before Update: it stores the event, creates the
 * property block, and places a copy of the ground plane on the event's radar cell as a child of
 * the marker. Appear and Disappear play the same animator state on the marker and on that cell
 * copy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[SelectionBase]
public class DynamicPointOfInterest : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private MeshRenderer _renderer;

    [SerializeField]
    private GameObject _activeHighlight;

    [SerializeField]
    private PopUpPOI _popupPOI;

    [SerializeField]
    private GameObject _groundPlane;

    [SerializeField]
    private float _activeRange = 20f;

    private PointsOfInterestManager.RadarEvent _eventData;
    private MaterialPropertyBlock _renderProps;

    private GameObject _cellHightlight;

    public void Init(PointsOfInterestManager.RadarEvent eventData)
    {
        _eventData = eventData;
        _renderProps = new MaterialPropertyBlock();
        _cellHightlight = Instantiate(_groundPlane);
        _cellHightlight.transform.SetParent(transform, false);
        _cellHightlight.transform.position = SingletonMonobehaviour<RadarView>.Instance.GetCellPositionForCoordinates(_eventData.Position);
        // Translate moves along the copy's current up axis, and this happens before its rotation
        // is reset to identity.
        _cellHightlight.transform.Translate(0f, 1f, 0f);
        _cellHightlight.transform.rotation = Quaternion.identity;
    }

    public void Appear()
    {
        GetComponent<Animator>().Play("Appear");
        _cellHightlight.GetComponent<Animator>().Play("Appear");
    }

    public void Disappear()
    {
        GetComponent<Animator>().Play("Disappear");
        _cellHightlight.GetComponent<Animator>().Play("Disappear");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PopUpPOI popupPOI = Instantiate(_popupPOI, SingletonMonobehaviour<PopUpCanvas>.Instance.transform);
        popupPOI.Init(_eventData);
    }

    private void OnEnable()
    {
        ValidateTime();
    }

    private void OnDisable()
    {
        ValidateTime();
    }

    private void ValidateTime()
    {
        // Expiry is checked whenever the marker is enabled or disabled. Before Init the event is
        // null, so nothing happens.
        if (_eventData != null)
        {
            if (_eventData.EndTimeUtc < SingletonMonobehaviour<PointsOfInterestManager>.Instance.CurrentTime.TotalSeconds)
            {
                Destroy(gameObject);
            }
        }
    }

    private void Update()
    {
        if (_renderer.isVisible)
        {
            uint timeSpan = _eventData.EndTimeUtc - _eventData.StartTimeUtc;
            // Example: with start 100, end 200 and current time 150, the remaining 50 over a 100
            // span gives 0.5, so the fill is 0.5. Before the start the ratio is above 1 and clamps
            // to a fill of 0.
            float distanceFillAmount = 1f - Mathf.Clamp01((float)(_eventData.EndTimeUtc - SingletonMonobehaviour<PointsOfInterestManager>.Instance.CurrentTime.TotalSeconds) / (float)timeSpan);
            _renderProps.SetFloat("_Progress", distanceFillAmount);
            _renderer.SetPropertyBlock(_renderProps);

            // Update highlight
            if (transform.position.sqrMagnitude <= _activeRange * _activeRange)
            {
                // The squared distance from the world origin is compared with the squared range. A
                // marker at (12, 0, 16) has a squared distance of exactly 400 and stays
                // highlighted with the default range of 20.
                _activeHighlight.SetActive(true);
            }
            else
            {
                _activeHighlight.SetActive(false);
            }
        }
    }
}
