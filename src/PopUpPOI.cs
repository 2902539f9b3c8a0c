/*
 * Shows a point-of-interest popup in one of two layouts, either a plain one from a PoiConfig or a
 * timed one from a radar event. Each Init first switches the layout with SetType, then fills every
 * icon and the localized header and description. The timed Init also starts a coroutine that
 * redraws the countdown text and ring each frame from
 * PointsOfInterestManager.Instance.CurrentTime, and calls Hide once the time runs out.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUpPOI : PopUpBase
{
    [Serializable]
    public struct GameObjectType
    {
        public PopUpPOI.POIType poiType;
        public GameObject gameObject;
    }

    public enum POIType
    {
        Default = 0,
        Timed = 1
    }

    [SerializeField]
    private Text _headerText;

    [SerializeField]
    private Text _timeLeftText;

    [SerializeField]
    private Image _timeLeftCircle;

    [SerializeField]
    private Text _descriptionText;

    [SerializeField]
    private Image[] _icons;

    [SerializeField]
    private PopUpPOI.GameObjectType[] _typeExclusiveElements;

    public void Init(PoiConfig config)
    {
        // Turns off every element tagged Timed, so the countdown left from an earlier timed use is
        // hidden.
        SetType(PopUpPOI.POIType.Default);
        var icon = config.Icon;
        for (int i = 0; i < this._icons.Length; i++)
        {
            this._icons[i].sprite = icon;
        }

        SetText(config.NameKey, config.DescriptionKey);
    }

    public void Init(PointsOfInterestManager.RadarEvent eventData)
    {
        SetType(PopUpPOI.POIType.Timed);
        for (int i = 0; i < this._icons.Length; i++)
        {
            this._icons[i].sprite = eventData.EventConfig.Sprite;
        }

        SetText(eventData.EventConfig.NameKey, eventData.EventConfig.DescriptionKey);
        // The coroutine belongs to this MonoBehaviour, so it stops if the popup's GameObject is
        // disabled or destroyed.
        StartCoroutine(UpdateTimer(eventData));
    }

    private void SetText(string headerKey, string descriptionKey1)
    {
        this._headerText.text = Localization.Get(headerKey);
        this._descriptionText.text = Localization.Get(descriptionKey1);
    }

    private void SetType(PopUpPOI.POIType type)
    {
        for (int i = 0; i < this._typeExclusiveElements.Length; i++)
        {
            // Elements whose tag matches the requested type are turned on, and all others are
            // turned off.
            this._typeExclusiveElements[i].gameObject.SetActive(this._typeExclusiveElements[i].poiType == type);
        }
    }

    private IEnumerator UpdateTimer(PointsOfInterestManager.RadarEvent eventData)
    {
        // Total event length in seconds, used as the divisor for the ring's fill ratio.
        uint length = eventData.EndTimeUtc - eventData.StartTimeUtc;
        // EndTimeUtc is read as seconds, so it can be compared with CurrentTime, which is also a
        // TimeSpan.
        TimeSpan endTime = TimeSpan.FromSeconds(eventData.EndTimeUtc);
        while (true)
        {
            TimeSpan timeLeft = endTime - PointsOfInterestManager.Instance.CurrentTime;
            if (timeLeft.TotalMilliseconds > 0)
            {
                // Hours come from TotalHours, so they are not wrapped at 24: 26h 5m 3s left is
                // shown as "26:05:03".
                this._timeLeftText.text = string.Format("{0:00}:{1:00}:{2:00}", (int) timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
                // Example: start 1000, end 1600 (length 600), now 1150 gives a ratio of 0.25 and a
                // fill of 0.75, so the ring empties as time passes.
                float ratio = (float) (PointsOfInterestManager.Instance.CurrentTime.TotalSeconds - eventData.StartTimeUtc) / length;
                this._timeLeftCircle.fillAmount = 1 - ratio;
            }
            else
            {
                this._timeLeftText.text = string.Format("{0:00}:{1:00}:{2:00}", 0, 0, 0);
                this._timeLeftCircle.fillAmount = 0;
                // The text and ring are set to zero before hiding.
                Hide();
            }

            // Waits one frame before the next redraw.
            yield return null;
        }
    }

    [ContextMenu("Default")]
    // ReSharper disable once UnusedMember.Local
    private void Default()
    {
        SetType(PopUpPOI.POIType.Default);
    }

    [ContextMenu("Timed")]
    // ReSharper disable once UnusedMember.Local
    private void Timed()
    {
        SetType(PopUpPOI.POIType.Timed);
    }
}
