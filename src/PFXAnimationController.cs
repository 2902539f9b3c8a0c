/*
 * Restarts the listed particle systems from time zero on enable, and stops and clears them on
 * disable, in edit mode too.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
[ExecuteInEditMode]
public class PFXAnimationController : MonoBehaviour
{
	public ParticleSystem[] ParticleSystems;

	private void OnEnable()
	{
		for (var index = 0; index < ParticleSystems.Length; index++)
		{
			var ps = ParticleSystems[index];

			// Unity's object truth test skips null or destroyed entries.
			if (ps)
			{
				ps.time = 0;
				ps.Play();
			}
		}
	}

	private void OnDisable()
	{
		for (var index = 0; index < ParticleSystems.Length; index++)
		{
			var ps = ParticleSystems[index];

			if (ps)
			{
				ps.Stop();
				ps.time = 0;
				ps.Clear();
			}
		}
	}
}
