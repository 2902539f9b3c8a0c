using UnityEngine;

/// <summary>
/// An extension to the Unity Animator Controller that allows you to use event functions for each state.
/// </summary>
public abstract class AnimatorSetParameter : AnimatorStateEventBase
{
    [SerializeField] private string _parameterName;

    protected abstract void SetParameter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, string parameter);

    /// <summary>
    /// Which state callbacks reach SetParameter depends on the flags set in AnimatorStateEventBase.
    /// </summary>
    protected override void Execute(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        SetParameter(animator, stateInfo, layerIndex, _parameterName);
    }
}
