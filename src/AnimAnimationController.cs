/*
 * Ties a set of legacy Animation components to this component's enabled state: enabling switches
 * each one to the clip named ClipName and plays it, disabling stops them all, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimAnimationController : MonoBehaviour
{
    public string ClipName;
    public Animation[] Animations;

    void OnEnable()
    {
        for (int i = 0; i < Animations.Length; ++i)
        {
            Animation animation = Animations[i];
            // Null or destroyed entries are skipped.
            if (animation)
            {
                animation.clip = animation.GetClip(ClipName);
                animation.Play();
            }
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < Animations.Length; ++i)
        {
            Animation animation = Animations[i];
            if (animation)
            {
                animation.Stop();
            }
        }
    }
}
