/*
 * Shows an advisor message in an optional Text and hides its whole GameObject while the message is
 * null or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardAdvisorView : MonoBehaviour
{
    [SerializeField]
    private Text _advisorText;
    private string _text;

    private Text AdvisorText { get { return _advisorText; } set { _advisorText = value; } }

    public string Text
    {
        get { return _text; }
        set
        {
            _text = value;

            if (AdvisorText != null)
            {
                AdvisorText.text = _text;
            }

            // An empty value deactivates this object, so it only reappears once a non-empty string
            // is assigned.
            gameObject.SetActive(!string.IsNullOrEmpty(_text));
        }
    }
}
