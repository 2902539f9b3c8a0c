/*
 * Supplies empty Init and CleanUp hooks for derived singletons to override.
 */
using UnityEngine;

public class SingletonMonobehaviourBase : MonoBehaviour
{
    protected virtual void Init()
    {
    }

    protected virtual void CleanUp()
    {
    }
}
