using System.Collections;
using UnityEngine;

/// <summary>
/// Ends an effect gently: its particle systems stop emitting, and the GameObject is destroyed once
/// the particles already in flight have died out.
/// </summary>
public class ParticleSystemDestroyer : MonoBehaviour
{
    public void Destroy()
    {
        StartCoroutine(DestroyWhenDone());
    }

    private IEnumerator DestroyWhenDone()
    {
        ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems)
        {
            system.Stop();
        }

        while (System.Array.Exists(systems, system => system.IsAlive()))
        {
            yield return null;
        }

        Destroy(gameObject);
    }
}
