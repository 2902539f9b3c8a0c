//Mono used to refer back to the main unity thread

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs queued callbacks on the Unity main thread from Update, so other threads can hand work over
/// through ScheduleCallback.
/// </summary>
public class AsyncComponent : MonoBehaviour
{
    //callbacks to be dispatched
    private List<Anonymous> callbacks = new List<Anonymous>();

    public delegate void Anonymous();

    public virtual void Update()
    {
        // Unlocked early exit; a callback added right after this check runs on the next frame.
        if (callbacks.Count == 0)
            return;

        Anonymous[] array;
        lock (this)
        {
            // Copies and clears under the lock, then runs outside it, so callbacks may schedule
            // more callbacks without deadlocking; those run next frame.
            array = callbacks.ToArray();
            callbacks.Clear();
        }
        foreach (var callback in array)
            callback();
    }

    public void ScheduleCallback(Anonymous fn)
    {
        lock (this)
        {
            callbacks.Add(fn);
        }
    }
}
