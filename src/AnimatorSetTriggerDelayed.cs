using UnityEngine;

public class AnimatorSetTriggerDelayed : StateMachineBehaviour
{
    [SerializeField] private string _trigger;
    [SerializeField] private float _minWait;
    [SerializeField] private float _maxWait;

    private float _waitTime;

    // OnStateEnter is called before OnStateEnter is called on any state machine connections in that order.
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The float overload includes both ends, so the wait falls between _minWait and _maxWait.
        // It is picked again on every state entry.
        _waitTime = UnityEngine.Random.Range(_minWait, _maxWait);
    }

    // OnStateUpdate is called before OnStateUpdate is called on any state machine connections in that order.
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Once the wait has expired it is never reset, so the trigger is set again on every update
        // until the state exits.
        _waitTime -= Time.deltaTime;
        if (_waitTime <= 0f)
        {
            animator.SetTrigger(_trigger);
        }
    }

    // OnStateExit is called before OnStateExit is called on any state machine connections in that order.
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
