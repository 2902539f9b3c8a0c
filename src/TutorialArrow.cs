/*
 * Positions and animates a tutorial arrow for a chosen location. SelectedLocation is set first;
 * UpdateVisuals then copies the anchors of each matching _arrowData entry onto the RectTransform
 * and fires that direction's animator trigger. Enabling the object calls UpdateVisuals, so the
 * location must be set before activation. Disabling resets it to NONE and fires Idle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialArrow : MonoBehaviour {
    #region private member
    [SerializeField]
    private Animator _animator;

    [Header("Arrow related Data")]
    [SerializeField]
    private List<ArrowData> _arrowData;

    private ARROW_LOCATION _selectedLocation;
    #endregion

    /// <summary>
    /// Inspector entry pairing a location with the anchor rectangle used for it.
    /// </summary>
    [Serializable]
    public struct ArrowData {
        public ARROW_LOCATION location;
        public AnimationClip animationClip;
        public float rotationDegress;
        [Header("Anchors")]
        public Vector2 min;
        public Vector2 max;
    }

    #region property
    public ARROW_LOCATION SelectedLocation {
        set { _selectedLocation = value; }
    }
    #endregion

    #region public methods
    public void UpdateVisuals() {
        // Logs an error and changes nothing when no location is chosen, which is the state after
        // every disable.
        if (_selectedLocation == ARROW_LOCATION.ARROW_LOCATION_NONE) {
            Debug.LogError("Arrow Location not setted!");
            return;
        }

        SetAnchorsByLocation(_selectedLocation);
        SetAnimationByLocation(_selectedLocation);
    }
    #endregion

    #region Unity methods
    private void OnDisable() {
        this._selectedLocation = ARROW_LOCATION.ARROW_LOCATION_NONE;
        this._animator.SetTrigger("Idle");
    }
    #endregion

    #region MonoBehaviours
    private void OnEnable() {
        UpdateVisuals();
    }
    #endregion

    #region private methods
    private void SetAnimationByLocation(ARROW_LOCATION value) {
        switch (value) {
            case ARROW_LOCATION.ARROW_LOCATION_TOP:
                _animator.SetTrigger("Top");
                break;
            case ARROW_LOCATION.ARROW_LOCATION_BOTTOM:
                _animator.SetTrigger("Bottom");
                break;
            case ARROW_LOCATION.ARROW_LOCATION_LEFT:
                _animator.SetTrigger("Left");
                break;
            case ARROW_LOCATION.ARROW_LOCATION_RIGHT:
                _animator.SetTrigger("Right");
                break;
            // Any location without its own case falls back to the Idle trigger.
            default:
                _animator.SetTrigger("Idle");
                break;
        }
    }

    private void SetAnchorsByLocation(ARROW_LOCATION value) {
        // Each matching entry is applied in list order, so with duplicates the last one wins. With
        // no match, the anchors stay as they were.
        foreach (ArrowData arrowData in _arrowData) {
            if (arrowData.location == value) {
                this.GetComponent<RectTransform>().anchorMin = arrowData.min;
                this.GetComponent<RectTransform>().anchorMax = arrowData.max;
            }
        }
    }
    #endregion
}
