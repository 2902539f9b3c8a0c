using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A filled bar with a label, e.g. the loading page's total and asset bundle progress.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image _bar;
    [SerializeField]
    private Text _text;

    /// <summary>
    /// 0 is empty and 1 is full.
    /// </summary>
    public float Progress
    {
        set { _bar.fillAmount = Mathf.Clamp01(value); }
    }

    public string Text
    {
        set { _text.text = value; }
    }
}
