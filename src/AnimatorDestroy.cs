/*
 * On its configured state event, removes the animated object, letting a ParticleSystemDestroyer on
 * it do the removal when present, else destroying the GameObject.
 */
using UnityEngine;

public class AnimatorDestroy : AnimatorStateEventBase
{
    protected override void Execute(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ParticleSystemDestroyer destroyer = animator.GetComponent<ParticleSystemDestroyer>();
        if (destroyer)
        {
            destroyer.Destroy();
        }
        else
        {
            Destroy(animator.gameObject);
        }
    }
}
