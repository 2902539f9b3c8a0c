/*
 * Drives a float animator parameter from the current state's progress, offset, scaled and
 * optionally clamped.
 */
using UnityEngine;

public class AnimatorSetAnimationTime : AnimatorSetParameter
{
    [SerializeField] private float _cycleOffset;
    [SerializeField] private float _min;
    [SerializeField] private float _speed = 1;
    [SerializeField] private bool _clamp = true;
    [SerializeField] private float _max = 1;

    protected override void SetParameter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, string parameter)
    {
        // Example: offset 0.5, speed 2, normalizedTime 0.3 gives 1.1, which clamping with min 0
        // and max 1 turns into 1.
        float time = _cycleOffset + stateInfo.normalizedTime * _speed;

        animator.SetFloat(parameter, _clamp ? Mathf.Clamp(time, _min, _max) : time);
    }
}
