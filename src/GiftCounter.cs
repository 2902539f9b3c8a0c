/*
 * Shows a "current/max" count in a UI Text, and setting either property redraws the label at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftCounter : MonoBehaviour {
    [SerializeField]
    private Text _counter;

    private int _current;
    private int _max;

    public int Current
    {
        get
        {
            return _current;
        }

        set 
        {
            _current = value;
            Refresh();
        }
    }

    public int Max
    {
        get
        {
            return _max;
        }
        set 
        {
            _max = value;
            Refresh();
        }
    }

    private void Refresh()
    {
        // With Current 3 and Max 10 this shows "3/10"; the label is untouched until a property is
        // first set.
        _counter.text = Current + "/" + Max;
    }
}
