/*
 * Shows one stat as a normal text plus an optional "(+...)" text for the upcoming gain. The
 * UpdateNormal and UpdateCurrent methods set the normal text and hide the upcoming one.
 * UpdateUpcoming touches only the upcoming text, so calling it after one of them shows both. Every
 * call rebuilds the layout at once so that sizes follow the new text.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsContainer : MonoBehaviour
{
    [SerializeField]
    private Text _normalText;
    [SerializeField]
    private Text _upcomingText;

    private void SwitchActiveStates(bool normal, bool upcoming)
    {
        _normalText.gameObject.SetActive(normal);
        _upcomingText.gameObject.SetActive(upcoming);
    }

    public void UpdateNormal(float value, bool isMultiplier = true, string additional = "")
    {
        SwitchActiveStates(true, false);
        // Floats always show two decimals: 1.5 gives "x 1.50" as a multiplier and " 1.50"
        // otherwise, with additional appended after, for example "%".
        _normalText.text = isMultiplier ? "x " + value.ToString("0.00") : " " + value.ToString("0.00");
        _normalText.text += additional;

        // Rebuilds immediately so that layout groups resize to the new text in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    public void UpdateNormal(uint value, bool isMultiplier = true, string additional = "")
    {
        SwitchActiveStates(true, false);
        _normalText.text = isMultiplier ? "x " + value.ToString() : " " + value.ToString();
        _normalText.text += additional;

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    /// <summary>
    /// Gives the same text and visibility as UpdateNormal with the same arguments.
    /// </summary>
    public void UpdateCurrent(float value, bool isMultiplier = true, string additional = "")
    {
        SwitchActiveStates(true, false);
        _normalText.text = isMultiplier ? "x " + value.ToString("0.00") : " " + value.ToString("0.00");
        _normalText.text += additional;

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    public void UpdateCurrent(uint value, bool isMultiplier = true, string additional = "")
    {
        SwitchActiveStates(true, false);
        _normalText.text = isMultiplier ? "x " + value.ToString() : " " + value.ToString();
        _normalText.text += additional;

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    /// <summary>
    /// Only positive gains are shown, so 0.25 with "%" gives "(+0.25%)"; zero or a negative value
    /// hides the text.
    /// </summary>
    public void UpdateUpcoming(float value, string additional = "")
    {
        if (value > 0)
        {
            _upcomingText.gameObject.SetActive(true);
            _upcomingText.text = "(+" + value.ToString("0.00") + additional + ")";
        }
        else
        {
            _upcomingText.gameObject.SetActive(false);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    /// <summary>
    /// For uint values only 0 hides the text; 30 gives "(+30)".
    /// </summary>
    public void UpdateUpcoming(uint value, string additional = "")
    {
        if (value > 0)
        {
            _upcomingText.gameObject.SetActive(true);
            _upcomingText.text = "(+" + value.ToString() + additional + ")";
        }
        else
        {
            _upcomingText.gameObject.SetActive(false);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }
}
