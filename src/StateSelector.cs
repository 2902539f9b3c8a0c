/*
 * Shows the child objects whose name equals the current state and hides all the others. The start
 * state is applied on Awake, and again on each enable when reset is set.
 */
using UnityEngine;

public class StateSelector : MonoBehaviour
{
    [SerializeField]
    private string _startState;
    [SerializeField]
    private bool _resetStateOnEnable = false;
    
    private string _state;

    private string StartState
    {
        get { return _startState; }
        set { _startState = value; }
    }
    private bool ResetStateOnEnable
    {
        get { return _resetStateOnEnable; }
        set { _resetStateOnEnable = value; }
    }

    public string State
    {
        get { return _state; }
        set
        {
            _state = value;

            for (int i = 0; i < transform.childCount; i++)
            {
                // Children are matched by exact name. Several children with the same name are all
                // shown, and a state with no match hides every child.
                transform.GetChild(i).gameObject.SetActive(transform.GetChild(i).name == value);
            }
        }
    }

    void Awake()
    {
        State = StartState;
    }

    void OnEnable()
    {
        if (ResetStateOnEnable)
        {
            State = StartState;
        }
    }
}
