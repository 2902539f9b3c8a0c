using UnityEngine;
using UnityEngine.UI;

public class RewardPrefabValueHandler : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    /// <summary>
    /// Set the text according to the value
    /// </summary>
    public int value
    {
        set
        {
            // A negative value shows as "+ -5".
            _text.text = "+ " + value.ToString();
        }
    }
}
