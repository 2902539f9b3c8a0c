/*
 * Shows an XP amount in a text label. When OnFinishAnimation is called, it raises the static
 * OnFinishEvent and deactivates its own GameObject.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FlyingXp : MonoBehaviour {

    /// <summary>
    /// Starts with an empty handler, so raising it needs no subscriber.
    /// </summary>
    public static event OnFinish OnFinishEvent = () => { };

    [SerializeField]
    private Text _text;

    public uint value {
        set { _text.text = value.ToString(); }
    }

    public RPC_DATA_XP data { get; set; }

    public void OnFinishAnimation() {
        OnFinishEvent();
        this.gameObject.SetActive(false);
    }
}
