using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rating change of the match with its sign, e.g. "+12" or "-8".
/// </summary>
public class EloBadge : MonoBehaviour
{
    [SerializeField]
    private Text _valueText;

    public int value
    {
        set { _valueText.text = (value > 0 ? "+" : string.Empty) + value; }
    }
}
