/*
 * Base for state machine behaviours that run one action, Execute, at chosen points of an animator
 * state: on enter, on every update, once when a non-looping state's playback finishes, and on
 * exit, each turned on by its own serialized flag. Subclasses only implement Execute.
 */
using UnityEngine;

/// <summary>
/// An extension to the Unity Animator Controller that allows you to use event functions for each state.
/// </summary>
public abstract class AnimatorStateEventBase : StateMachineBehaviour
{
    [SerializeField] private bool _onStateEnter;
    [SerializeField] private bool _onStateUpdate;
    [SerializeField] private bool _onAnimationFinished;
    [SerializeField] private bool _onStateExit;

    private bool _animationFinished;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        // Reset so the finished check can fire again on each new entry into the state.
        _animationFinished = false;

        if (_onStateEnter)
        {
            Execute(animator, stateInfo, layerIndex);
        }
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (_onStateUpdate)
        {
            Execute(animator, stateInfo, layerIndex);
        }

        // Looping states never count as finished; the flag limits the finished call to once per
        // visit.
        if (!_animationFinished && stateInfo.loop == false)
        {
            // Forward playback finishes at normalizedTime 1 or more; reversed playback, with
            // negative speed, finishes at 0 or below.
            if ((stateInfo.normalizedTime >= 1) || (stateInfo.normalizedTime <= 0 && stateInfo.speed < 0))
            {
                _animationFinished = true;
                if (_onAnimationFinished)
                {
                    Execute(animator, stateInfo, layerIndex);
                }
            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        // Marks the visit finished so no finished call can follow the exit.
        _animationFinished = true;

        if (_onStateExit)
        {
            Execute(animator, stateInfo, layerIndex);
        }
    }

    protected abstract void Execute(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);
}
