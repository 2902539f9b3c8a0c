using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The experience gained in the match, e.g. "+25".
/// </summary>
public class XpBadge : MonoBehaviour
{
    [SerializeField]
    private Text _valueText;

    public int value
    {
        set { _valueText.text = "+" + value; }
    }
}
