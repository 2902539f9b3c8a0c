using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns a copy of the particle prefab at each spawn point (as its child) and removes all copies
/// again, e.g. to highlight a tutorial step while it is shown.
/// </summary>
public class ParticleSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject _particle;
    [SerializeField]
    private List<Transform> _spawnPoints = new List<Transform>();

    private List<GameObject> _spawnedParticles = new List<GameObject>();

    public void SpawnParticle()
    {
        foreach (Transform spawnPoint in _spawnPoints)
        {
            GameObject particle = Instantiate(_particle);
            particle.transform.SetParent(spawnPoint);
            particle.transform.localPosition = Vector3.zero;
            particle.transform.localScale = Vector3.one;
            _spawnedParticles.Add(particle);
        }
    }

    public void DeleteAllParticle()
    {
        foreach (GameObject particle in _spawnedParticles)
        {
            if (particle != null)
            {
                Destroy(particle);
            }
        }
        _spawnedParticles.Clear();
    }
}
