/*
 * Sets the configured bool parameter to a fixed serialized value whenever the base class runs an
 * enabled state event.
 */
using UnityEngine;

public class AnimatorSetBool : AnimatorSetParameter
{
    [SerializeField] private bool _parameterState;
    
    protected override void SetParameter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, string parameter)
    {
        animator.SetBool(parameter, _parameterState);
    }
}
